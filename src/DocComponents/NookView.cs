/*
 * Displays one Nook as a movable, resizable tile on a DashboardView. The tile has a painted header
 * with the title, a menu icon and a status icon; a body panel that hosts the control made by the
 * nook's view component; and a footer with a resize grip. The nook stores its bounds as fractions
 * of the dashboard's SnapRectangle. AdjustBounds turns those fractions into pixels, and OnMouseUp
 * turns a finished drag back into fractions. Setting Nook subscribes to the nook's change and
 * refresh events so colors, status icon and hosted view follow the model. OnParentChanged hooks
 * the dashboard's size and lock events, and dragging works only while the dashboard is unlocked.
 */
using System;
using System.Drawing;
using DraveLin.Common;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
	public class NookView : Control
	{
		/// <summary>
		/// The header strip spans the full width at the top and is HEADER_HEIGHT pixels tall; the
		/// other header rectangles are derived from it.
		/// </summary>
		protected Rectangle HeaderRect {
			get {
				return new Rectangle(0, 0, Width, HEADER_HEIGHT);
			}
		}

		protected Rectangle HeaderTitleRect {
			get {
				var headerRect = HeaderRect;
				// The title sits between the two icons. For a view 200 pixels wide it starts at x
				// = 16 + 8 = 24 with width 200 - (4+16+4)*2 = 152, and at y = 4 with height 24 - 8
				// = 16.
				return new Rectangle(
					headerRect.Left + HEADER_ICON_WIDTH + HEADER_MARGIN * 2,
					headerRect.Top + HEADER_MARGIN,
					headerRect.Width - (HEADER_MARGIN + HEADER_ICON_WIDTH + HEADER_MARGIN) * 2,
					headerRect.Height - HEADER_MARGIN * 2);
			}
		}

		protected Rectangle HeaderNookIconRect {
			get {
				var headerRect = HeaderRect;
				return new Rectangle(
					headerRect.Left + HEADER_MARGIN,
					headerRect.Top + HEADER_MARGIN,
					HEADER_ICON_WIDTH, HEADER_ICON_HEIGHT);
			}
		}

		protected Rectangle HeaderLockIconRect {
			get {
				var headerRect = HeaderRect;
				// Mirrors the nook icon at the right edge: for a view 200 pixels wide it starts at
				// x = 200 - 16 - 4 = 180.
				return new Rectangle(
					headerRect.Width - HEADER_ICON_WIDTH - HEADER_MARGIN,
					headerRect.Top + HEADER_MARGIN,
					HEADER_ICON_WIDTH,
					HEADER_ICON_HEIGHT);
			}
		}

		protected Rectangle BodyRect {
			get {
				// The body is whatever lies between header and footer: a view 100 pixels tall
				// gives a body starting at y = 24 that is 100 - 24 - 12 = 64 pixels tall.
				return new Rectangle(0, HEADER_HEIGHT, Width, Height - HEADER_HEIGHT - FOOTER_HEIGHT);
			}
		}

		protected Rectangle FooterRect {
			get {
				return new Rectangle(0, Height - FOOTER_HEIGHT, Width, FOOTER_HEIGHT);
			}
		}

		protected Rectangle FooterSizerRect {
			get {
				// A square grip in the footer's right corner, as wide as the footer is tall and
				// one pixel in from the right edge. OnMouseDown tests it to choose resizing over
				// moving, OnMouseMove tests it to set the cursor, and OnPaint draws diagonal lines
				// in it.
				return new Rectangle(
					FooterRect.Right - FooterRect.Height - 1,
					FooterRect.Top,
					FooterRect.Height,
					FooterRect.Height);
			}
		}

		/// <summary>
		/// Bounds grown by SNAP_MARGIN on each side, which is the outer rectangle that the nook's
		/// fractional bounds describe. Its edges are passed to SnapTo as exclusions, so they are
		/// not snap candidates during a drag.
		/// </summary>
		public Rectangle SnapBounds {
			get {
				var bounds = Bounds;
				bounds.Inflate(SNAP_MARGIN, SNAP_MARGIN);
				return bounds;
			}
		}

		/// <summary>
		/// SNAP_MARGIN is the gap kept on each side between the visible tile and its outer
		/// rectangle. SNAP_RANGE is the distance, in pixels and exclusive, within which an edge
		/// jumps to a snap line.
		/// </summary>
		public const int SNAP_MARGIN = 4;
		public const int SNAP_RANGE = 32;

		private const int HEADER_MARGIN = 4;
		private const int HEADER_HEIGHT = 24;
		private const int FOOTER_HEIGHT = 12;
		private const int HEADER_ICON_WIDTH = 16;
		private const int HEADER_ICON_HEIGHT = 16;

		private Nook _nook;
		private Panel _container;
		private Panel _iconPanel, _statusIconPanel;
		private DashboardView _dashboardView;
		private FeedView _currentViewComponent;
		private ContextMenu _menu;
		private Cursor _originalCursor;
		/// <summary>
		/// Drag state set in OnMouseDown: the press point in parent coordinates, plus the location
		/// and size at press time. OnMouseMove reads it, and OnMouseUp clears the two flags.
		/// </summary>
		private bool _moving, _resizing;
		private Point _originalLocation;
		private Size _originalSize;
		private Point _dragFrom;

		/// <summary>
		/// Changing the nook moves every event subscription from the old nook to the new one.
		/// Assigning the same nook does nothing, and assigning null only unsubscribes, which
		/// Dispose uses. A non-null nook immediately gets its bounds, colors, status icon and
		/// hosted view applied.
		/// </summary>
		public Nook Nook {
			get { return _nook; }
			set
			{
				if (_nook != value) {
					if (_nook != null) {
						_nook.Changed -= _nook_Changed;
						_nook.ComponentAdded -= this._nook_ComponentAddedOrRemoved;
						_nook.ComponentRemoved -= this._nook_ComponentAddedOrRemoved;
						_nook.ComponentRefreshViewProcessingStarted -= this._nook_ComponentRefreshViewProcessingStarted;
						_nook.ComponentRefreshViewProcessingCompleted -= this._nook_ComponentRefreshViewProcessingCompleted;
						_nook.ComponentRefreshDataProcessingStarted -= this._nook_ComponentRefreshDataProcessingStarted;
						_nook.ComponentRefreshDataProcessingCompleted -= this._nook_ComponentRefreshDataProcessingCompleted;
					}
					_nook = value;
					if (_nook != null) {
						_nook.Changed += _nook_Changed;
						_nook.ComponentAdded += this._nook_ComponentAddedOrRemoved;
						_nook.ComponentRemoved += this._nook_ComponentAddedOrRemoved;
						_nook.ComponentRefreshViewProcessingStarted += this._nook_ComponentRefreshViewProcessingStarted;
						_nook.ComponentRefreshViewProcessingCompleted += this._nook_ComponentRefreshViewProcessingCompleted;
						_nook.ComponentRefreshDataProcessingStarted += this._nook_ComponentRefreshDataProcessingStarted;
						_nook.ComponentRefreshDataProcessingCompleted += this._nook_ComponentRefreshDataProcessingCompleted;
						AdjustBounds();
						SetupContainer();
						UpdateViewComponent();
					}
				}
			}
		}

		public NookView()
			: base()
		{
			// Header, footer and grip positions depend on Width and Height, so ResizeRedraw
			// repaints the whole control on every size change. Double buffering keeps repeated
			// repaints during a drag from flickering.
			InitializeComponent();
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			_menu = new ContextMenu(new MenuItem[] {
				new MenuItem(Resources.NookMenuRefresh, refreshMenuItem_Click),
				new MenuItem("-"),
				new MenuItem(Resources.NookMenuPublish),
				new MenuItem(Resources.NookMenuSaveAs, this.saveAsMenuItem_Click),
				new MenuItem(Resources.NookMenuClose, closeMenuItem_Click),
				new MenuItem("-"),
				new MenuItem(Resources.NookMenuCut, this.cutMenuItem_Click),
				new MenuItem(Resources.NookMenuCopy, this.copyMenuItem_Click),
				new MenuItem(Resources.NookMenuLookSame, this.lookSameMenuItem_Click),
				new MenuItem("-"),
				new MenuItem(Resources.NookMenuProperties, this.propertiesMenuItem_Click)});

			// The container hosts the view control; OnLayout places it in the band between header
			// and footer.
			_container = new Panel();
			Controls.Add(_container);

			_iconPanel = new Panel();
			_iconPanel.Location = HeaderNookIconRect.Location;
			_iconPanel.Size = HeaderNookIconRect.Size;
			_iconPanel.BackgroundImageLayout = ImageLayout.Center;
			_iconPanel.MouseDoubleClick += new MouseEventHandler(_iconPanel_MouseDoubleClick);
			_iconPanel.MouseClick += new MouseEventHandler(_iconPanel_MouseClick);
			_iconPanel.MouseEnter += new EventHandler(_iconPanel_MouseEnter);
			_iconPanel.MouseLeave += new EventHandler(_iconPanel_MouseLeave);
			Controls.Add(_iconPanel);

			_statusIconPanel = new Panel();
			// This panel's position is read from HeaderLockIconRect only here. The right anchor
			// then keeps it at the right edge when the view is resized.
			_statusIconPanel.Location = HeaderLockIconRect.Location;
			_statusIconPanel.Size = HeaderLockIconRect.Size;
			_statusIconPanel.BackgroundImageLayout = ImageLayout.Center;
			_statusIconPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_statusIconPanel.MouseDoubleClick += new MouseEventHandler(_lockErrorIconPanel_MouseDoubleClick);
			Controls.Add(_statusIconPanel);

			// A minimum height of 44 leaves 8 pixels of body between the 24-pixel header and the
			// 12-pixel footer.
			this.MinimumSize = new Size(48, 44);
		}

		/// <summary>
		/// The nook is detached first, whether or not disposing is true, so the nook's events no
		/// longer reach this view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_nook != null) {
				this.Nook = null;
			}
			if (disposing) {
				_menu.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Scales the nook's fractional bounds by the dashboard's SnapRectangle, then shrinks the
		/// result by SNAP_MARGIN on each side. Example: a SnapRectangle at (10,10) of 800x600 and
		/// nook bounds (0.25, 0.5, 0.5, 0.25) give (210, 310, 400, 150), which shrinks to (214,
		/// 314, 392, 142). Nothing happens until the view has a DashboardView parent.
		/// </summary>
		public void AdjustBounds()
		{
			if (_dashboardView != null) {
				Rectangle bounds;
				bounds = new Rectangle(
					(int)Math.Round(_dashboardView.SnapRectangle.Left + _nook.Bounds.X * _dashboardView.SnapRectangle.Width),
					(int)Math.Round(_dashboardView.SnapRectangle.Top + _nook.Bounds.Y * _dashboardView.SnapRectangle.Height),
					(int)Math.Round(_nook.Bounds.Width * _dashboardView.SnapRectangle.Width),
					(int)Math.Round(_nook.Bounds.Height * _dashboardView.SnapRectangle.Height));
				bounds.Inflate(-SNAP_MARGIN, -SNAP_MARGIN);
				// Bounds are assigned only when they differ, so a nook change that leaves the
				// geometry alone triggers no extra move or layout.
				if (Bounds != bounds) {
					Bounds = bounds;
				}
			}
		}

		/// <summary>
		/// Copies the nook's icon, colors and border style onto the child panels. A NookBorderStyle
		/// outside the three listed cases leaves the container's border unchanged.
		/// </summary>
		private void SetupContainer()
		{
			_iconPanel.BackgroundImage = _nook.Icon;
			_iconPanel.BackColor = _nook.HeaderBackgroundColor;
			_statusIconPanel.BackColor = _nook.HeaderBackgroundColor;
			_container.BackColor = _nook.BodyBackgroundColor;
			switch (_nook.BorderStyle) {
				case Common.Nook.NookBorderStyle.None:
					_container.BorderStyle = BorderStyle.None;
					break;
				case Common.Nook.NookBorderStyle.ThinLine:
					_container.BorderStyle = BorderStyle.FixedSingle;
					break;
				case Common.Nook.NookBorderStyle.Standard:
					_container.BorderStyle = BorderStyle.Fixed3D;
					break;
			}
			SetupStatusIcon();
		}

		/// <summary>
		/// Chooses one status icon by priority. A running data or view refresh wins over errors,
		/// errors win over a locked dashboard, and otherwise no icon is shown. The refresh start
		/// and complete handlers and the lock-change handler all call this, so the icon follows
		/// those events.
		/// </summary>
		private void SetupStatusIcon()
		{
			if ((_nook != null) && (_statusIconPanel != null)) {
				if (_nook.IsRefreshingData || _nook.IsRefreshingView) {
					MivaniaTracer.WriteVerbose(typeof(NookView), "SetupStatusIcon", "Refresh Icon");
					_statusIconPanel.BackgroundImage = _nook.RefreshIcon;
				} else if (_nook.HasErrors) {
					_statusIconPanel.BackgroundImage = _nook.ErrorIcon;
				} else if ((_dashboardView != null) && _dashboardView.IsLocked) {
					_statusIconPanel.BackgroundImage = _nook.LockIcon;
				} else {
					MivaniaTracer.WriteVerbose(typeof(NookView), "SetupStatusIcon", "No Icon");
					_statusIconPanel.BackgroundImage = null;
				}
			}
		}

		/// <summary>
		/// Removes the nook from the dashboard's collection before disposing the view; Dispose then
		/// unsubscribes from the nook.
		/// </summary>
		private void closeMenuItem_Click(object sender, EventArgs e)
		{
			var result = MessageBox.Show(Resources.NookConfirmCloseMessage, Resources.NookConfirmCloseTitle, MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes) {
				_dashboardView.Dashboard.Nooks.Remove(_nook);
				this.Dispose();
			}
		}

		private void refreshMenuItem_Click(object sender, EventArgs e)
		{
			_nook.RefreshData();
		}

		private void propertiesMenuItem_Click(object sender, EventArgs e)
		{
			EditProperties();
		}

		private void saveAsMenuItem_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog sfd = new SaveFileDialog()) {
				sfd.DefaultExt = Program.NOOK_FILE_EXTENSION;
				sfd.Filter = "Nooks (*.nook)|*.nook";
				sfd.FileName = _nook.Title;
				if (sfd.ShowDialog(this) == DialogResult.OK) {
					using (new WaitCursor()) {
						_nook.Save(sfd.FileName);
					}
				}
			}
		}

		/// <summary>
		/// Cut copies the nook's ToString text to the clipboard, then removes and disposes the view
		/// like Close, but without the confirmation prompt.
		/// </summary>
		private void cutMenuItem_Click(object sender, EventArgs e)
		{
			using (new WaitCursor()) {
				var nookData = _nook.ToString();
				Clipboard.SetDataObject(nookData);
				_dashboardView.Dashboard.Nooks.Remove(_nook);
				this.Dispose();
			}
		}

		private void copyMenuItem_Click(object sender, EventArgs e)
		{
			using (new WaitCursor()) {
				var nookData = _nook.ToString();
				Clipboard.SetDataObject(nookData);
			}
		}

		/// <summary>
		/// Copies this nook's properties onto every nook in the dashboard's collection.
		/// </summary>
		private void lookSameMenuItem_Click(object sender, EventArgs e)
		{
			using (new WaitCursor()) {
				foreach (var nook in _dashboardView.Dashboard.Nooks) {
					nook.CopyProperties(this.Nook);
				}
			}
		}

		void _nook_ComponentAddedOrRemoved(object sender, FeedComponentEventArgs e)
		{
			UpdateViewComponent();
		}

		/// <summary>
		/// The errors dialog opens only when the nook reports errors and its view component has a
		/// latest document whose errors can be listed.
		/// </summary>
		void _lockErrorIconPanel_MouseDoubleClick(object sender, EventArgs e)
		{
			FeedView viewComponent = _nook.FindFeedViewComponent();
			if (_nook.HasErrors && (viewComponent != null) && (viewComponent.LatestFeedDocument != null)) {
				using (FeedInspectorForm errorsDlg = new FeedInspectorForm(_nook.Title,
					viewComponent.LatestFeedDocument.Errors))
					errorsDlg.ShowDialog();
			}
		}

		void _iconPanel_MouseDoubleClick(object sender, EventArgs e)
		{
			EditProperties();
		}

		void _iconPanel_MouseClick(object sender, EventArgs e)
		{
			_menu.Show(this, new Point(_iconPanel.Left - 1, _iconPanel.Bottom + 1));
		}

		void _iconPanel_MouseEnter(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.FixedSingle;
		}

		void _iconPanel_MouseLeave(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// Rebuilds the hosted control only when the nook's view component has changed. Add and
		/// remove events that leave it unchanged keep the current control. Otherwise the old
		/// children are disposed and cleared, then a new control is created, docked and refreshed.
		/// Without a view component the container stays empty.
		/// </summary>
		private void UpdateViewComponent()
		{
			if (_currentViewComponent == _nook.ViewComponent) return;

			foreach (Control ctrl in _container.Controls) {
				ctrl.Dispose();
			}
			_container.Controls.Clear();

			Control viewControl;
			if (_nook.ViewComponent != null) {
				viewControl = _nook.ViewComponent.CreateViewControl();
				viewControl.Dock = DockStyle.Fill;
				_container.Controls.Add(viewControl);
				_nook.RefreshView();
			}
			_currentViewComponent = _nook.ViewComponent;
		}

		/// <summary>
		/// Opens the designer dialog for the nook. Only OK triggers a view refresh, but the header
		/// and body are repainted either way.
		/// </summary>
		private void EditProperties()
		{
			using (new WaitCursor()) {
				NookDesignerForm dlg = new NookDesignerForm();
				dlg.Nook = _nook;
				if (dlg.ShowDialog() == DialogResult.OK) {
					_nook.RefreshView();
				}
				dlg.Dispose();
				dlg = null;
				Invalidate();
				_container.Invalidate();
			}
		}
		/// <summary>
		/// Reapplies colors and status icon, repaints the header and footer drawn in OnPaint, and
		/// recomputes pixel bounds from the nook's fractional bounds.
		/// </summary>
		private void _nook_Changed(object sender, EventArgs e)
		{
			SetupContainer();
			this.Invalidate();
			AdjustBounds();
		}

		private void _nook_ComponentRefreshViewProcessingStarted(object sender, EventArgs e)
		{
			MivaniaTracer.WriteVerbose(typeof(NookView), "_nook_ComponentRefreshViewProcessingStarted", "View Refresh Started");
			SetupStatusIcon();
		}

		private void _nook_ComponentRefreshViewProcessingCompleted(object sender, EventArgs e)
		{
			MivaniaTracer.WriteVerbose(typeof(NookView), "_nook_ComponentRefreshViewProcessingCompleted", "View Refresh Ended");
			SetupStatusIcon();
		}

		private void _nook_ComponentRefreshDataProcessingStarted(object sender, EventArgs e)
		{
			MivaniaTracer.WriteVerbose(typeof(NookView), "_nook_ComponentRefreshDataProcessingStarted", "Data Refresh Started");
			SetupStatusIcon();
		}

		private void _nook_ComponentRefreshDataProcessingCompleted(object sender, EventArgs e)
		{
			MivaniaTracer.WriteVerbose(typeof(NookView), "_nook_ComponentRefreshDataProcessingCompleted", "Data Refresh Ended");
			SetupStatusIcon();
		}

		private void _dashboard_SizeChanged(object sender, EventArgs e)
		{
			AdjustBounds();
		}

		/// <summary>
		/// Unhooks the previous parent dashboard before hooking the new one, so only the current
		/// dashboard's size and lock changes reach this view. A parent that is not a DashboardView
		/// leaves _dashboardView null.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			if (_dashboardView != null) {
				_dashboardView.SizeChanged -= _dashboard_SizeChanged;
				_dashboardView.LockedChanged -= _dashboard_ConfiguringChanged;
			}

			_dashboardView = this.Parent as DashboardView;
			if (_dashboardView != null) {
				_dashboardView.SizeChanged += _dashboard_SizeChanged;
				AdjustBounds();

				_dashboardView.LockedChanged += _dashboard_ConfiguringChanged;
			}
			base.OnParentChanged(e);
		}

		private void _dashboard_ConfiguringChanged(object sender, EventArgs e)
		{
			SetupStatusIcon();
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		/// <summary>
		/// Places the container in the body band and clips the control to a rounded rectangle path.
		/// The clip is rebuilt on every layout because it depends on the client size.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			_container.SetBounds(0, HeaderRect.Bottom, Width, FooterRect.Top - HeaderRect.Bottom);
			using (GraphicsPath path = Utils.GetRoundedRectanglePath(ClientRectangle, 2)) {
				Region = new Region(path);
			}
			base.OnLayout(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;

			if (_nook != null) {
				g.FillRectangle(_nook.HeaderBackgroundBrush, HeaderRect);

				g.FillRectangle(_nook.FooterBackgroundBrush, FooterRect);

				using (StringFormat format = new StringFormat()) {
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.FormatFlags = StringFormatFlags.LineLimit;
					g.DrawString(_nook.Title, _nook.HeaderFont, _nook.HeaderForegroundBrush, HeaderTitleRect, format);
				}
			}

			// The grip is drawn only while the dashboard is unlocked, the same condition under
			// which OnMouseDown starts a drag.
			if (_nook != null && !_dashboardView.IsLocked) {
				using (Pen resizerPen = new Pen(Color.FromArgb(200, _nook.FooterForegroundColor))) {
					// Three parallel diagonals, 3 pixels apart, run from the grip's right edge
					// down-left to near its bottom, drawn with alpha 200.
					g.DrawLine(resizerPen, FooterSizerRect.Right - 1, FooterSizerRect.Top + 1, FooterSizerRect.Left + 2, FooterSizerRect.Bottom - 2);
					g.DrawLine(resizerPen, FooterSizerRect.Right - 1, FooterSizerRect.Top + 4, FooterSizerRect.Left + 5, FooterSizerRect.Bottom - 2);
					g.DrawLine(resizerPen, FooterSizerRect.Right - 1, FooterSizerRect.Top + 7, FooterSizerRect.Left + 8, FooterSizerRect.Bottom - 2);
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			EditProperties();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) {
				_menu.Show(this, e.Location);
			}
		}

		/// <summary>
		/// The cursor on entry is saved so OnMouseMove and OnMouseLeave can restore it after the
		/// resize cursor was shown over the grip.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			_originalCursor = this.Cursor;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.Cursor = _originalCursor;
		}

		/// <summary>
		/// Records the press point in parent coordinates and the starting geometry, and chooses
		/// resizing when the press falls in the grip. While the dashboard is locked nothing is
		/// recorded.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_dashboardView.IsLocked == false) {
				BringToFront();
				_dragFrom = RelativeToParent(e.Location);
				_originalLocation = Location;
				_originalSize = Size;
				if (FooterSizerRect.Contains(e.Location)) {
					_resizing = true;
				} else {
					_moving = true;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_dashboardView.IsLocked == false) {
				if (FooterSizerRect.Contains(e.Location)) {
					this.Cursor = Cursors.SizeNWSE;
				} else {
					this.Cursor = _originalCursor;
				}
				// Until the first unlocked press, _dragFrom is empty and hovering only updates the
				// cursor. After that it keeps its value, and the _resizing and _moving flags
				// decide whether anything changes.
				if (_dragFrom.IsEmpty == false) {
					Point toPoint = RelativeToParent(e.Location);
					Point delta = new Point(toPoint.X - _dragFrom.X, toPoint.Y - _dragFrom.Y);
					if (_resizing) {
						// Resizing keeps the top-left corner fixed and moves the right and bottom
						// edges by the drag delta. The outer edge, SNAP_MARGIN beyond the visible
						// one, is the value matched against the snap lines.
						int newRight = _originalLocation.X + _originalSize.Width + delta.X;
						int newBottom = _originalLocation.Y + _originalSize.Height + delta.Y;
						int? snapRight = SnapTo(newRight + SNAP_MARGIN, _dashboardView.GetXSnaps(), new int[] { SnapBounds.Left, SnapBounds.Right });
						int newWidth;
						if (snapRight.HasValue) {
							// Example: a snap line at 400 and Left 100 give width 400 - 100 - 4 =
							// 296, so the visible edge stops 4 pixels short of the line.
							newWidth = snapRight.Value - Left - SNAP_MARGIN;
						} else {
							newWidth = newRight - Left;
						}
						// Caps the width so the right edge stays SNAP_MARGIN inside the
						// dashboard's SnapRectangle; MinimumSize limits the small side.
						Width = Math.Min(newWidth, (_dashboardView.SnapRectangle.Right - Left - SNAP_MARGIN));
						int? snapBottom = SnapTo(newBottom + SNAP_MARGIN, _dashboardView.GetYSnaps(), new int[] { SnapBounds.Top, SnapBounds.Bottom });
						int newHeight;
						if (snapBottom.HasValue) {
							newHeight = snapBottom.Value - Top - SNAP_MARGIN;
						} else {
							newHeight = newBottom - Top;
						}
						Height = Math.Min(newHeight, (_dashboardView.SnapRectangle.Bottom - Top - SNAP_MARGIN));
					}
					if (_moving) {
						// Moving keeps the size and shifts both edges by the delta. On each axis
						// both the near and the far outer edge are checked against the snap lines.
						int newX = _originalLocation.X + delta.X;
						int newY = _originalLocation.Y + delta.Y;
						int newRight = _originalLocation.X + _originalSize.Width + delta.X;
						int newBottom = _originalLocation.Y + _originalSize.Height + delta.Y;

						int? snapLeft = SnapTo(newX - SNAP_MARGIN, _dashboardView.GetXSnaps(), new int[] { SnapBounds.Left, SnapBounds.Right });
						int? snapRight = SnapTo(newRight + SNAP_MARGIN, _dashboardView.GetXSnaps(), new int[] { SnapBounds.Left, SnapBounds.Right });

						int newWidth;
						int newLeft;
						// When both edges snap, the tile stretches between the two lines; when
						// only one snaps, it keeps its original width and aligns that edge.
						// Example: snapLeft 100 and snapRight 500 give Left 104 and width 500 -
						// 104 - 4 = 392.
						if (snapLeft.HasValue && snapRight.HasValue) {
							newLeft = snapLeft.Value + SNAP_MARGIN;
							newWidth = snapRight.Value - newLeft - SNAP_MARGIN;
							MivaniaTracer.WriteVerbose(typeof(NookView), "OnMouseMove", " Snapping both");
						} else {
							if (snapLeft.HasValue) {
								newLeft = snapLeft.Value + SNAP_MARGIN;
							} else if (snapRight.HasValue) {
								// Aligning the right edge: a snap line at 500 and width 200 give
								// Left 500 - 200 - 4 = 296.
								newLeft = snapRight.Value - _originalSize.Width - SNAP_MARGIN;
							} else {
								newLeft = newX;
							}
							newWidth = _originalSize.Width;
						}

						Width = newWidth;
						// Width is assigned first because the clamp's upper bound uses it; the
						// clamp keeps the whole tile SNAP_MARGIN inside the SnapRectangle.
						Left = Within(newLeft, _dashboardView.SnapRectangle.Left + SNAP_MARGIN, _dashboardView.SnapRectangle.Right - Width - SNAP_MARGIN);

						int? snapTop = SnapTo(newY - SNAP_MARGIN, _dashboardView.GetYSnaps(), new int[] { SnapBounds.Top, SnapBounds.Bottom });
						int? snapBottom = SnapTo(newBottom + SNAP_MARGIN, _dashboardView.GetYSnaps(), new int[] { SnapBounds.Top, SnapBounds.Bottom });

						int newHeight;
						int newTop;
						if (snapTop.HasValue && snapBottom.HasValue) {
							newTop = snapTop.Value + SNAP_MARGIN;
							newHeight = snapBottom.Value - newTop - SNAP_MARGIN;
						} else {
							if (snapTop.HasValue) {
								newTop = snapTop.Value + SNAP_MARGIN;
							} else if (snapBottom.HasValue) {
								newTop = snapBottom.Value - _originalSize.Height - SNAP_MARGIN;
							} else {
								newTop = newY;
							}
							newHeight = _originalSize.Height;
						}
						Height = newHeight;
						Top = Within(newTop, _dashboardView.SnapRectangle.Top + SNAP_MARGIN, _dashboardView.SnapRectangle.Bottom - Height - SNAP_MARGIN);
					}
				}
			}
		}

		/// <summary>
		/// Ends a drag by storing the outer rectangle as fractions of the SnapRectangle, the
		/// inverse of AdjustBounds. Example: bounds (214, 314, 392, 142) inflate to (210, 310, 400,
		/// 150), which with a SnapRectangle at (10,10) of 800x600 becomes (0.25, 0.5, 0.5, 0.25).
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_dashboardView == null) return;

			if (_resizing || _moving) {
				RectangleF bounds = Bounds;
				bounds.Inflate(SNAP_MARGIN, SNAP_MARGIN);
				_nook.Bounds = new RectangleF(
					(bounds.X - _dashboardView.SnapRectangle.Left) / _dashboardView.SnapRectangle.Width,
					(bounds.Y - _dashboardView.SnapRectangle.Top) / _dashboardView.SnapRectangle.Height,
					bounds.Width / _dashboardView.SnapRectangle.Width,
					bounds.Height / _dashboardView.SnapRectangle.Height);
				_resizing = _moving = false;
			}
		}

		/// <summary>
		/// Converts a client point to parent coordinates by adding this view's location, so drag
		/// deltas stay consistent while the view itself moves.
		/// </summary>
		private Point RelativeToParent(Point p)
		{
			return new Point(p.X + Location.X, p.Y + Location.Y);
		}
		/// <summary>
		/// Returns the snap value nearest to subject, or null when none lies within SNAP_RANGE.
		/// Each exclusion removes at most one matching snap, so a value listed twice can still win
		/// through its second copy. Ties keep the earlier snap. Example: subject 120 with snaps
		/// {100, 150, 300} picks 100 (distance 20 &lt; 32); subject 200 picks 150, but distance 50
		/// is out of range, so the result is null.
		/// </summary>
		private int? SnapTo(int subject, IEnumerable<int> snaps, IEnumerable<int> exclusions)
		{
			List<int> excludedNow = new List<int>(exclusions);
			int? closest = null;
			foreach (int snap in snaps) {
				if (excludedNow.Remove(snap) == false) {
					if (closest.HasValue == false || (Math.Abs(subject - snap) < Math.Abs(subject - closest.Value))) {
						closest = snap;
					}
				}
			}
			if (closest.HasValue && Math.Abs(subject - closest.Value) < SNAP_RANGE) {
				return closest.Value;
			}
			return null;
		}

		/// <summary>
		/// Clamps x into [min, max]. When max is below min, min wins because Max is applied last.
		/// </summary>
		private int Within(int x, int min, int max)
		{
			return Math.Max(Math.Min(x, max), min);
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.ResumeLayout(false);

		}
	}
}
