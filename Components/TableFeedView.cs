/*
 * Renders a feed document as a details ListView with one column for each "header=field" pair, and
 * rebuilds both columns and rows whenever the base class asks for an update. The ordered column
 * list is the only state. It is filled either from the Columns string kept in nook files or from
 * the Settings list property edited in the properties dialog, and both paths clear it first. A
 * Settings write also passes the property array to the base class and calls RefreshView, so the
 * table shows the new columns at once. FieldText maps each column's field name to the matching
 * item member to produce the cell text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.Components
{
	/// <summary>
	/// Shows the items of the documents it receives as a table, one row per item, in the nook's
	/// body font and colours. Its setting is the list of columns.
	/// </summary>
	[Serialize]
	public class TableFeedView : FeedView
	{
		/// <summary>
		/// The choices in each column's Field drop-down; FieldText handles each of them, and any
		/// other name falls back to the title.
		/// </summary>
		private static readonly string[] FIELDS = { "title", "link", "description", "date", "source" };

		/// <summary>
		/// Header-to-field pairs in display order; this same order drives the table's columns and
		/// the Columns string, and duplicate headers or fields are allowed.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> _columns = new List<KeyValuePair<string, string>>();

		public TableFeedView()
		{
			// Default layout: a column headed Title showing the title and one headed Date showing
			// the date.
			Columns = "Title=title|Date=date";
		}

		/// <summary>
		/// The columns as kept in nook files: "header=field" pairs separated by '|'.
		/// </summary>
		[Serialize]
		public string Columns
		{
			get
			{
				List<string> pairs = new List<string>();
				foreach (KeyValuePair<string, string> column in _columns)
					pairs.Add(column.Key + "=" + column.Value);
				// For example, the pairs (Title, title) and (News, link) give
				// "Title=title|News=link".
				return string.Join("|", pairs.ToArray());
			}
			set
			{
				_columns.Clear();
				// Empty segments are dropped, so "Title=title||" gives one column and an empty
				// string gives none.
				foreach (string pair in value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// Splitting at the last '=' lets a header hold '=': "a=b=link" gives header
					// "a=b" and field "link". A segment with no '=' gives -1 here, and Substring
					// then throws ArgumentOutOfRangeException.
					int at = pair.LastIndexOf('=');
					_columns.Add(new KeyValuePair<string, string>(pair.Substring(0, at), pair.Substring(at + 1)));
				}
			}
		}

		/// <summary>
		/// One editable column: a header whose pattern rejects '|', because '|' separates the pairs
		/// in Columns, and a field chosen from FIELDS.
		/// </summary>
		private static ComponentProperty[] NewColumnItem(string header, string field)
		{
			return new ComponentProperty[] {
				new ComponentTextProperty("Header", "The column's header text.", "Title", header,
					@"^[^|]*$", "The column header cannot hold a |, which separates the columns in nook files."),
				new ComponentDropDownProperty("Field", "The item field the column shows.", "title", field, FIELDS)
			};
		}

		public override ComponentProperty[] Settings
		{
			get
			{
				List<ComponentProperty[]> items = new List<ComponentProperty[]>();
				foreach (KeyValuePair<string, string> column in _columns)
					items.Add(NewColumnItem(column.Key, column.Value));
				return new ComponentProperty[] {
					new ComponentListProperty("Columns", "The table's columns, each a header and the item field it shows.", "{0} columns",
						delegate { return NewColumnItem("Title", "title"); }, items)
				};
			}
			set
			{
				_columns.Clear();
				// Expects the list property first, as the getter builds it, with each item holding
				// the header and then the field, both read back through ToString.
				foreach (ComponentProperty[] item in ((ComponentListProperty)value[0]).Value)
					_columns.Add(new KeyValuePair<string, string>(item[0].ToString(), item[1].ToString()));
				base.Settings = value;
				RefreshView();
			}
		}

		protected override Control NewViewControl()
		{
			ListView table = new ListView();
			table.View = View.Details;
			table.FullRowSelect = true;
			table.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			table.BorderStyle = BorderStyle.None;
			return table;
		}

		protected override void UpdateViewControl(Control control)
		{
			ListView table = (ListView)control;
			if (Owner != null)
			{
				table.Font = Owner.BodyFont;
				table.ForeColor = Owner.BodyForegroundColor;
				table.BackColor = Owner.BodyBackgroundColor;
			}
			table.BeginUpdate();
			table.Items.Clear();
			table.Columns.Clear();
			foreach (KeyValuePair<string, string> column in _columns)
				table.Columns.Add(column.Key, column.Value == "title" || column.Value == "description" ? 200 : 100);
			if (LatestFeedDocument != null)
			{
				foreach (PffItem item in LatestFeedDocument.Items)
				{
					// One cell per column in list order; the ListViewItem constructor makes the
					// first cell the row text and the rest its subitems.
					string[] cells = new string[_columns.Count];
					for (int i = 0; i < cells.Length; i++)
						cells[i] = FieldText(item, _columns[i].Value);
					ListViewItem row = new ListViewItem(cells);
					row.Tag = item;
					table.Items.Add(row);
				}
			}
			table.EndUpdate();
		}

		private static string FieldText(PffItem item, string field)
		{
			switch (field)
			{
				case "link":
					return item.Link;
				case "description":
					return item.Description;
				case "date":
					// DateTime.MinValue marks an item with no date and shows as blank; any other
					// date is shown in local time in the current culture's short date and time
					// pattern "g".
					return item.Date == DateTime.MinValue ? "" : item.Date.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
				case "source":
					return item.Source;
				// Covers "title" and any field name not listed above.
				default:
					return item.Title;
			}
		}
	}
}
