/*
 * A thin, non-selectable bar docked on an edge of a tab window and used to resize it. Setting Dock
 * sizes the bar to MeasureContentWindow.DragSize across that edge and picks a matching split
 * cursor. Painting draws an edge line, but only while the parent is a DocumentWindow. A left mouse
 * press hands control to the parent's dock manager, which begins a splitter drag from the window's
 * current SplitterLocation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DraveLin.DocManager
{
	internal class TabWindowSplitter : Control
	{
		#region Constructors (1) 

		public TabWindowSplitter()
		{
			// Not selectable, so clicks and Tab never move keyboard focus onto the bar.
			SetStyle(ControlStyles.Selectable, false);
		}

		#endregion Constructors 

		#region Properties (1) 

        public override DockStyle Dock
        {
            get { return base.Dock; }
            set
            {
                // Layout is suspended so the dock change, the new size and the new cursor are
                // applied in one layout pass.
                SuspendLayout();
                base.Dock = value;

                // The bar is DragSize px thick across its docked edge. Fill or None collapses it to
                // an empty rectangle.
                if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                    Width = MeasureContentWindow.DragSize;
                else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                    Height = MeasureContentWindow.DragSize;
                else
                    Bounds = Rectangle.Empty;

                if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                    Cursor = Cursors.VSplit;
                else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                    Cursor = Cursors.HSplit;
                else
                    Cursor = Cursors.Default;
                ResumeLayout();
                Invalidate();
            }
        }

		#endregion Properties 

		#region Methods (3) 

		// Protected Methods (3) 

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;

			// Painting only happens when the parent is a DocumentWindow, whereas dragging in
			// OnMouseDown works for any TabWindow parent.
			TabWindow parent = Parent as DocumentWindow;
			if (parent == null)
				return;

            if (Dock == DockStyle.Left)
            {
                Rectangle r = ClientRectangle;
                // The light fill only spans the tab strip's height at the top of the bar, while
                // the dark line runs the full height.
                r.Height = parent.TabStripRectangle.Height;
                g.FillRectangle(SystemBrushes.ControlLightLight, r);
                // Right is one past the last pixel column, so Right - 1 is the bar's rightmost
                // visible column.
                Point pt1 = new Point(ClientRectangle.Right - 1, ClientRectangle.Top);
                Point pt2 = new Point(ClientRectangle.Right - 1, ClientRectangle.Bottom);
                g.DrawLine(SystemPens.ControlDark, pt1, pt2);
            }
            else if (Dock == DockStyle.Top)
            {
                Point pt1 = new Point(ClientRectangle.Left, ClientRectangle.Bottom - 1);
                Point pt2 = new Point(ClientRectangle.Right, ClientRectangle.Bottom - 1);
                g.DrawLine(SystemPens.ControlDark, pt1, pt2);
            }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button != MouseButtons.Left)
				return;

			TabWindow tabWindow = Parent as TabWindow;
			if (tabWindow == null)
				return;

			// The drag starts from the window's current SplitterLocation, which the drag handler
			// gets as its starting point.
			tabWindow.DockManager.DragHandler.BeginDragTabWindowSplitter(tabWindow, tabWindow.SplitterLocation);
		}

		/// <summary>
		/// Returns early on WM_MOUSEACTIVATE, so the base class never handles that message.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// WM_MOUSEACTIVATE
			if (m.Msg == 0x0021)
				return;

			base.WndProc (ref m);
		}

		#endregion Methods 
	}
}
