/*
 * Exercises the feed components one at a time: the RSS reader on a local feed file, the table view
 * redrawing from its column setting, and the merge aggregator combining its inlets. TestHome
 * writes feed files into fresh folders and calls the components' non-public Receive method, so
 * each document arrives as it would from an upstream component.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Components;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The plug-in's feed components.
	/// </summary>
	public class ComponentsTests
	{
		[Fact]
		public void RssWithTwoItemsIsParsed()
		{
			string folder = TestHome.NewFolder();
			RSSFeedReader reader = new RSSFeedReader();
			// The feed is named news, which each item takes as its Source; the first item is dated
			// and the second has an empty date.
			reader.SetUrl(new Uri(TestHome.WriteFeed(folder, "news", "First", "Tue, 10 Jun 2003 04:00:00 +0000", "Second", "")));

			reader.RefreshData(false);

			PffDocument document = reader.LatestFeedDocument;
			Assert.Equal(2, document.Items.Count);
			Assert.Equal("First", document.Items[0].Title);
			Assert.Equal("news", document.Items[0].Source);
			// An RFC 822 date with +0000 comes back as that instant in UTC, while the undated item
			// keeps DateTime.MinValue.
			Assert.Equal(new DateTime(2003, 6, 10, 4, 0, 0, DateTimeKind.Utc), document.Items[0].Date);
			Assert.Equal(DateTime.MinValue, document.Items[1].Date);
			Assert.StartsWith("RSS", reader.Name);
		}

		[Fact]
		public void NonRssFileGivesAnError()
		{
			string path = Path.Combine(TestHome.NewFolder(), "page.xml");
			File.WriteAllText(path, "<html><body>not a feed</body></html>");
			RSSFeedReader reader = new RSSFeedReader();
			reader.SetUrl(new Uri(path));

			reader.RefreshData(false);

			// An HTML root gives no items and exactly one recorded error instead of an exception.
			Assert.Empty(reader.LatestFeedDocument.Items);
			Assert.Single(reader.LatestFeedDocument.Errors);
		}

		[Fact]
		public void TableShowsTitlesAndFollowsItsColumnSetting()
		{
			Nook nook = new Nook();
			TableFeedView view = new TableFeedView();
			nook.Components.Add(view);
			ListView table = (ListView)view.CreateViewControl();
			PffDocument document = new PffDocument();
			document.Items.Add(new PffItem { Title = "Hello", Link = "http://127.0.0.1/h" });
			// The view control shows the default columns before any document arrives.
			Assert.Equal(new[] { "Title", "Date" }, table.Columns.Cast<ColumnHeader>().Select(c => c.Text));

			ComponentProperty[] settings = view.Settings;
			ComponentListProperty columns = (ComponentListProperty)settings[0];
			// Removes the Date column, leaving only Title.
			columns.Value.RemoveAt(1);
			ComponentProperty[] added = columns.CreateNewItem();
			// A header containing '|' is rejected with an ArgumentException carrying the
			// property's message, and the value is not set.
			Assert.Equal("The column header cannot hold a |, which separates the columns in nook files.",
				Assert.Throws<ArgumentException>(() => ((ComponentTextProperty)added[0]).Value = "News|Title").Message);
			((ComponentTextProperty)added[0]).Value = "News";
			((ComponentDropDownProperty)added[1]).Value = "link";
			// Applying the settings rebuilds the columns; Receive with a null inlet then fills the
			// rows.
			view.Settings = settings;
			TestHome.Call(typeof(FeedComponent), view, "Receive", document, null);

			Assert.Equal(new[] { "Title", "News" }, table.Columns.Cast<ColumnHeader>().Select(c => c.Text));
			Assert.Equal("Hello", table.Items[0].SubItems[0].Text);
			Assert.Equal("http://127.0.0.1/h", table.Items[0].SubItems[1].Text);
			Assert.Equal("Title=title|News=link", view.Columns);
			// The setting survives a trip through the nook's string form.
			Assert.Equal(view.Columns, ((TableFeedView)Nook.FromString(nook.ToString()).ViewComponent).Columns);
			table.Dispose();
		}

		[Fact]
		public void AggregatorMergesNewestFirstWithErrors()
		{
			MergeFeedAggregator merger = new MergeFeedAggregator();
			int a = merger.AddInlet(), b = merger.AddInlet();
			PffDocument older = new PffDocument();
			// Items from both inlets merge newest first regardless of which inlet sent them: June
			// 2026, January 2026, then January 2025; the one error is carried along.
			older.Items.Add(new PffItem { Title = "old", Date = new DateTime(2026, 1, 1) });
			older.Errors.Add(new PffError("failed", "reader", "1"));
			PffDocument newer = new PffDocument();
			newer.Items.Add(new PffItem { Title = "new", Date = new DateTime(2026, 6, 1) });
			newer.Items.Add(new PffItem { Title = "oldest", Date = new DateTime(2025, 1, 1) });

			TestHome.Call(typeof(FeedComponent), merger, "Receive", older, a);
			TestHome.Call(typeof(FeedComponent), merger, "Receive", newer, b);

			Assert.Equal(new[] { "new", "old", "oldest" }, merger.LatestFeedDocument.Items.Select(i => i.Title));
			Assert.Single(merger.LatestFeedDocument.Errors);

			ComponentProperty[] settings = merger.Settings;
			((ComponentTextProperty)settings[0]).Value = "3";
			merger.Settings = settings;
			Assert.Equal(3, merger.EditPropertiesInSocketCount);
		}
	}
}
