/*
 * A WinForms panel that shows one Dashboard and keeps one NookView child per Nook, following the
 * dashboard's NookAdded and NookRemoved events. Placement works in normalized coordinates: points
 * and sizes are mapped into 0..1 fractions of SnapRectangle before they become Nook bounds. The
 * right-click menu stores the click point in _menuLocation, and the New Nook and Paste actions
 * later read that point. Dropping a "UniformResourceLocator" link builds a nook that wires an RSS
 * reader to a table view. Lock state lives on the dashboard, and IsLocked raises LockedChanged
 * only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
	public class DashboardView : Panel
	{
		private IContainer components = null;

		private Dashboard _dashboard = null;

		/// <summary>
		/// _menuLocation holds the client point of the last right-click. New Nook and Paste use it
		/// to place what they create.
		/// </summary>
		private ContextMenu _menu = null;
		private Point _menuLocation = new Point();
		private MenuItem _lockMenuItem = null;
		private MenuItem _unlockMenuItem = null;
		private MenuItem _pasteMenuItem = null;

		public event EventHandler LockedChanged;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DashboardView
			// 
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.ResumeLayout(false);

		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Dashboard Dashboard
		{
			get { return _dashboard; }
			// Replacing the dashboard first detaches the handlers from the old one and disposes
			// every child view. It then builds a NookView for each nook of the new dashboard and
			// attaches the handlers. Assigning null therefore just empties the view.
			set
			{
				if (_dashboard != null)
				{
					_dashboard.NookAdded -= new EventHandler<NookEventArgs>(_dashboard_NookAdded);
					_dashboard.NookRemoved -= new EventHandler<NookEventArgs>(_dashboard_NookRemoved);
					_dashboard.Changed -= new EventHandler(_dashboard_Changed);

					// The loop walks a copy of Controls, so disposing children cannot change the
					// collection being iterated.
					foreach (Control c in new System.Collections.ArrayList(this.Controls))
						c.Dispose();

					this.Controls.Clear();
				}

				_dashboard = value;

				if (_dashboard != null)
				{
					foreach (Nook n in _dashboard.Nooks)
					{
						NookView nv = new NookView();
						nv.Nook = n;
						this.Controls.Add(nv);
					}

					_dashboard.NookAdded += new EventHandler<NookEventArgs>(_dashboard_NookAdded);
					_dashboard.NookRemoved += new EventHandler<NookEventArgs>(_dashboard_NookRemoved);
					_dashboard.Changed += new EventHandler(_dashboard_Changed);
					// This call comes only after the handlers are attached, so anything it raises
					// reaches this view.
					_dashboard.OnChanged(false);
				}
			}
		}

		public bool IsLocked
		{
			get { return _dashboard != null && _dashboard.IsLocked; }
			// Has no effect when there is no dashboard or the value is unchanged, so LockedChanged
			// fires only on a real change.
			set
			{
				if (_dashboard != null && _dashboard.IsLocked != value)
				{
					_dashboard.IsLocked = value;
					OnLockedChanged();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Rectangle SnapRectangle
		{
			// The snap area is the client area inset by 4 pixels on every side. Example: an
			// 808x608 panel gives a rectangle at (4,4) that is 800x600.
			get { return new Rectangle(4, 4, Width - 8, Height - 8); }
		}

		public DashboardView()
		{
			InitializeComponent();

			AllowDrop = true;

			_lockMenuItem = new MenuItem(Resources.DashboardMenuLock, lockMenuItem_Click);
			_unlockMenuItem = new MenuItem(Resources.DashboardMenuUnLock, unlockMenuItem_Click);
			_pasteMenuItem = new MenuItem(Resources.DashboardMenuPaste, pasteMenuItem_Click);

			_menu = new ContextMenu(new MenuItem[] {
				new MenuItem(Resources.DashboardMenuRefresh, refreshMenuItem_Click),
				_lockMenuItem,
				_unlockMenuItem,
				new MenuItem("-"),
				new MenuItem(Resources.DashboardMenuNewNook, newNookMenuItem_Click),
				_pasteMenuItem,
				new MenuItem("-"),
				new MenuItem(Resources.DashboardMenuThemes, themesMenuItem_Click),
				new MenuItem(Resources.DashboardMenuProperties, propertiesMenuItem_Click)
			});
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_menu.Dispose();
				if (_dashboard != null)
				{
					Dashboard = null;
				}
			}
			base.Dispose(disposing);
		}

		private void _dashboard_NookAdded(object sender, NookEventArgs e)
		{
			NookView nv = new NookView();
			nv.Nook = e.Nook;
			this.Controls.Add(nv);
			// The new view is brought to the front so a freshly added nook sits above the existing
			// ones.
			nv.BringToFront();
		}

		private void _dashboard_NookRemoved(object sender, NookEventArgs e)
		{
			// Finds the view whose Nook is the removed one. If several match, the last match in
			// Controls is the one removed.
			NookView nvToRemove = null;
			foreach (Control c in this.Controls)
			{
				if (c is NookView && ((NookView)c).Nook == e.Nook)
				{
					nvToRemove = (NookView)c;
				}
			}
			this.Controls.Remove(nvToRemove);
			nvToRemove.Dispose();
		}

		private void _dashboard_Changed(object sender, EventArgs e)
		{
			this.BackColor = _dashboard.BackgroundColor;
			this.BackgroundImage = _dashboard.BackgroundImage;

			// Only the three layouts listed are mapped. Any other value leaves the panel's current
			// layout unchanged.
			switch (_dashboard.BackgroundImageLayout)
			{
				case Dashboard.ImageLayout.none:
					BackgroundImageLayout = ImageLayout.None;
					break;

				case Dashboard.ImageLayout.Tile:
					BackgroundImageLayout = ImageLayout.Tile;
					break;

				case Dashboard.ImageLayout.Center:
					BackgroundImageLayout = ImageLayout.Center;
					break;
			}
		}

		protected void OnLockedChanged()
		{
			if (LockedChanged != null)
				LockedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Lazily yields the left and right edges of SnapRectangle, then those of each NookView's
		/// SnapBounds. GetYSnaps does the same with top and bottom edges. Controls is read during
		/// enumeration, so it should not change while a caller iterates.
		/// </summary>
		public IEnumerable<int> GetXSnaps()
		{
			yield return SnapRectangle.Left;
			yield return SnapRectangle.Right;

			foreach (Control v in Controls)
			{
				if (v is NookView)
				{
					yield return ((NookView)v).SnapBounds.Left;
					yield return ((NookView)v).SnapBounds.Right;
				}
			}

		}

		public IEnumerable<int> GetYSnaps()
		{
			yield return SnapRectangle.Top;
			yield return SnapRectangle.Bottom;

			foreach (Control v in Controls)
			{
				if (v is NookView)
				{
					yield return ((NookView)v).SnapBounds.Top;
					yield return ((NookView)v).SnapBounds.Bottom;
				}
			}
		}

		/// <summary>
		/// Maps a client point to fractions of SnapRectangle, clamped to 0..1. Example: with an
		/// 800-wide snap area starting at 4, x=404 gives (404-4)/800 = 0.5, and x=0 clamps to 0.
		/// </summary>
		public PointF NormalizePoint(Point p)
		{
			return new PointF(
				Math.Max(0.0f, Math.Min(1.0f, (float)(p.X - SnapRectangle.Left) / SnapRectangle.Width)),
				Math.Max(0.0f, Math.Min(1.0f, (float)(p.Y - SnapRectangle.Top) / SnapRectangle.Height))
			);
		}

		/// <summary>
		/// Example: 256 pixels in an 800-wide snap area gives 0.32. Sizes larger than the area
		/// clamp to 1.
		/// </summary>
		public SizeF NormalizeSize(Size s)
		{
			return new SizeF(
				Math.Max(0.0f, Math.Min(1.0f, (float)s.Width / SnapRectangle.Width)),
				Math.Max(0.0f, Math.Min(1.0f, (float)s.Height / SnapRectangle.Height))
			);
		}

		private void newNookMenuItem_Click(object sender, EventArgs e)
		{
			Nook n = new Nook();
			// The new 256x256-pixel nook is placed at the right-click point. If it would pass the
			// right or bottom edge, it is shifted back inside. Example: x fraction 0.875 with
			// width 0.32 ends at 1.195, so it moves left by 0.195 to start at 0.68.
			RectangleF bounds = new RectangleF(NormalizePoint(_menuLocation), NormalizeSize(new Size(256, 256)));
			if (bounds.Right > 1.0f)
				bounds.Offset(1.0f - bounds.Right, 0);
			if (bounds.Bottom > 1.0f)
				bounds.Offset(0, 1.0f - bounds.Bottom);
			n.Bounds = bounds;
			Dashboard.Nooks.Add(n);
		}

		private void lockMenuItem_Click(object sender, EventArgs e)
		{
			IsLocked = true;
		}

		private void unlockMenuItem_Click(object sender, EventArgs e)
		{
			IsLocked = false;
		}

		/// <summary>
		/// Clipboard text counts as a nook only when "&lt;Nook " appears after its first character.
		/// The pasted nook keeps its own size but its corner moves to the click point, and it is
		/// not shifted back inside the edges. Parse or add failures are reported through
		/// ShowErrorMessage.
		/// </summary>
		private void pasteMenuItem_Click(object sender, EventArgs e)
		{
			string s = Clipboard.GetText();
			bool bNook = (s.LastIndexOf("<Nook ") > 0);
			if (!bNook)
				return;
			try
			{
				Nook n = Nook.FromString(s);
				n.Bounds = new RectangleF(NormalizePoint(_menuLocation), n.Bounds.Size);
				Dashboard.Nooks.Add(n);
			}
			catch(Exception ex)
			{
				MivaniaUtils.ShowErrorMessage(GetType(), "pasteMenuItem_Click", ex);
			}
		}

		private void refreshMenuItem_Click(object sender, EventArgs e)
		{
			_dashboard.RefreshData();
		}

		private void publishMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void themesMenuItem_Click(object sender, EventArgs e)
		{
			using (ThemesForm form = new ThemesForm(_dashboard.ActiveThemeName))
			{
				if(form.ShowDialog() == DialogResult.OK)
				{
					if(form.SelectedThemeName != null)
						_dashboard.ActiveThemeName = form.SelectedThemeName;
				}
			}
		}

		private void propertiesMenuItem_Click(object sender, EventArgs e)
		{
			EditProperties();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Only a right click opens the menu. Lock and Unlock are swapped so that just the
			// applicable one is visible, and Paste is enabled by the same clipboard test as the
			// paste handler.
			if (e.Button != MouseButtons.Right)
				return;

			string s = Clipboard.GetText();
			bool bNook = (s.LastIndexOf("<Nook ") > 0);

			_menuLocation = e.Location;
			_unlockMenuItem.Visible = IsLocked;
			_lockMenuItem.Visible = !IsLocked;
			_pasteMenuItem.Enabled = bNook;
			_menu.Show(this, e.Location);
		}

		/// <summary>
		/// Builds a property object for each setting, holding its default and current value. Lock
		/// is shown as a Yes/No drop-down that defaults to No. Values are written back only when
		/// the dialog returns OK. Lock goes through IsLocked so LockedChanged is raised, and the
		/// form is disposed whichever way it closes.
		/// </summary>
		public void EditProperties()
		{
			ComponentTextProperty titleProperty = new ComponentTextProperty(Resources.DashboardPropertiesTitleLabel, Resources.DashboardPropertiesTitleToolTip, "", _dashboard.Title, Resources.DashboardPropertiesTitleRegex, Resources.DashboardPropertiesTitleRegexHelp);
			ComponentTextProperty descriptionProperty = new ComponentTextProperty(Resources.DashboardPropertiesDescriptionLabel, Resources.DashboardPropertiesDescriptionToolTip, "", _dashboard.Description, null, null);
			ComponentFontProperty fontProperty = new ComponentFontProperty(Resources.DashboardPropertiesFontLabel, Resources.DashboardPropertiesFontToolTip, _dashboard.DefaultFont, _dashboard.Font);
			ComponentColorProperty foregroundColorProperty = new ComponentColorProperty(Resources.DashboardPropertiesForegroundColorLabel, Resources.DashboardPropertiesForegroundColorToolTip, _dashboard.DefaultForegroundColor, _dashboard.ForegroundColor);
			ComponentColorProperty backgroundColorProperty = new ComponentColorProperty(Resources.DashboardPropertiesBackgroundColorLabel, Resources.DashboardPropertiesBackgroundColorToolTip, _dashboard.DefaultBackgroundColor, _dashboard.BackgroundColor);
			ComponentImageProperty backgroundImageProperty = new ComponentImageProperty(Resources.DashboardPropertiesBackgroundImageLabel, Resources.DashboardPropertiesBackgroundImageToolTip, _dashboard.DefaultBackgroundImage, _dashboard.BackgroundImageFileName);
			ComponentDropDownProperty backgroundImageLayoutProperty = new ComponentDropDownProperty(Resources.DashboardPropertiesBackgroundImageLayoutLabel, Resources.DashboardPropertiesBackgroundImageLayoutToolTip, _dashboard.ImageLayout2String(Dashboard.DefaultBackgroundImageLayout), _dashboard.ImageLayout2String(_dashboard.BackgroundImageLayout), _dashboard.BackgroundImageLayoutOptions);
			string locked_Yes = "Yes";
			string locked_No = "No";
			ComponentDropDownProperty lockedProperty = new ComponentDropDownProperty(Resources.DashboardPropertiesLockLabel, Resources.DashboardPropertiesLockToolTip, locked_No, _dashboard.IsLocked ? locked_Yes : locked_No, new string[] { locked_Yes, locked_No });

			ComponentPropertiesForm propertiesForm = new ComponentPropertiesForm(Resources.DashboardPropertiesFormTitle, titleProperty, descriptionProperty, new ComponentProperty[] { lockedProperty, fontProperty, foregroundColorProperty, backgroundColorProperty, backgroundImageProperty, backgroundImageLayoutProperty });

			if (propertiesForm.ShowDialog() == DialogResult.OK)
			{
				_dashboard.Title = titleProperty.Value;
				_dashboard.Description = descriptionProperty.Value;
				_dashboard.Font = fontProperty.Value;
				_dashboard.ForegroundColor = foregroundColorProperty.Value;
				_dashboard.BackgroundColor = backgroundColorProperty.Value;
				_dashboard.BackgroundImageFileName = backgroundImageProperty.Value;
				_dashboard.BackgroundImageLayout = _dashboard.String2ImageLayout(backgroundImageLayoutProperty.Value);
				IsLocked = (lockedProperty.Value == locked_Yes);
			}

			propertiesForm.Dispose();
			propertiesForm = null;
		}

		/// <summary>
		/// Only the "UniformResourceLocator" format is accepted, and it is shown as a link effect.
		/// Anything else is refused.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent("UniformResourceLocator"))
			{
				drgevent.Effect = DragDropEffects.Link;
			}
			else
			{
				drgevent.Effect = DragDropEffects.None;
			}
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			try
			{
				if (drgevent.Data.GetDataPresent("UniformResourceLocator"))
				{
					MemoryStream ms = (MemoryStream)drgevent.Data.GetData("UniformResourceLocator", true);
					// The link arrives as ASCII bytes. Nulls are removed, then the text is trimmed.
					// A bad link makes the Uri constructor throw, which is only traced, not shown.
					string url = Encoding.ASCII.GetString(ms.ToArray());
					if (url == null) url = "";
					else url = url.Replace("\0", "").Trim();

					// The drop point is in screen coordinates, so PointToClient converts it before
					// normalizing. Unlike New Nook, the 256x256 bounds are not shifted back inside
					// the edges.
					RectangleF bounds = new RectangleF(NormalizePoint(PointToClient(new Point(drgevent.X, drgevent.Y))), NormalizeSize(new Size(256, 256)));
					Nook n = BuildRssNook(new Uri(url), bounds);
					Dashboard.Nooks.Add(n);
				}
			}
			catch (Exception ex)
			{
				MivaniaTracer.WriteError(GetType(), "_textBox_DragDrop", "Exception {0}", new object[] { ex.ToString() });
			}
		}

		/// <summary>
		/// The feed types are found by simple type name; if a name occurs more than once, the last
		/// match is used. If either name is missing, Activator.CreateInstance gets null and throws,
		/// and OnDragDrop traces that exception. The view and reader get fixed positions inside the
		/// nook, and a connector links the reader's "Out" socket to the view's "In" socket.
		/// </summary>
		private Nook BuildRssNook(Uri uri, RectangleF bounds)
		{
			Nook n = new Nook();
			n.Title = "New Nook";

			n.Bounds = bounds;

			Type feedViewType = null;
			Type feedReaderType = null;
			foreach (Type t in FeedComponent.EnumerateFeedComponents())
			{
				if (t.Name == "RSSFeedReader")
					feedReaderType = t;

				if (t.Name == "TableFeedView")
					feedViewType = t;
			}

			FeedView fv = (FeedView)Activator.CreateInstance(feedViewType);
			fv.Location = new Point(192, 64);
			n.Components.Add(fv);

			FeedReader fr = (FeedReader)Activator.CreateInstance(feedReaderType);
			fr.Location = new Point(64, 320);
			fr.SetUrl(uri);
			n.Components.Add(fr);

			n.Connectors.Add(new Connector(new OutletSocketInfo(fr, "Out", null), new InletSocketInfo(fv, "In", null)));

			return n;
		}
	}
}
