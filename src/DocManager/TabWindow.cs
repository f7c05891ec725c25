using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLin.DocManager
{
	/// <summary>
	/// A window showing contents as tabs: a strip of tabs along its top and the active content
	/// below it.
	/// </summary>
	public class TabWindow : Control
	{
		private const int TAB_STRIP_HEIGHT = 22;
		private const int TAB_PADDING = 16;

		private readonly DockManager _dockManager;
		private readonly TabWindowSplitter _splitter = new TabWindowSplitter();
		private readonly List<Content> _contents = new List<Content>();
		private Content _activeContent;

		internal TabWindow(DockManager dockManager)
		{
			_dockManager = dockManager;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			Controls.Add(_splitter);
		}

		public DockManager DockManager
		{
			get { return _dockManager; }
		}

		public Rectangle TabStripRectangle
		{
			get { return new Rectangle(0, 0, Width, TAB_STRIP_HEIGHT); }
		}

		/// <summary>
		/// The area below the tab strip, where the active content is shown.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get { return new Rectangle(0, TAB_STRIP_HEIGHT, Width, Math.Max(0, Height - TAB_STRIP_HEIGHT)); }
		}

		/// <summary>
		/// The splitter's place on the screen, where a splitter drag starts.
		/// </summary>
		public Point SplitterLocation
		{
			get { return PointToScreen(_splitter.Location); }
		}

		internal TabWindowSplitter Splitter
		{
			get { return _splitter; }
		}

		/// <summary>
		/// The content whose tab is selected; null when there is none.
		/// </summary>
		public Content ActiveContent
		{
			get { return _activeContent; }
			set
			{
				if (value != null && !_contents.Contains(value))
					return;
				_activeContent = value;
				foreach (Content c in _contents)
					c.Visible = (c == value);
				if (value != null)
					value.BringToFront();
				Invalidate();
			}
		}

		internal void AddContent(Content content)
		{
			if (!_contents.Contains(content))
			{
				_contents.Add(content);
				Controls.Add(content);
			}
			ActiveContent = content;
		}

		internal void RemoveContent(Content content)
		{
			_contents.Remove(content);
			Controls.Remove(content);
			if (_activeContent == content)
				ActiveContent = null;
			Invalidate();
		}

		private IEnumerable<KeyValuePair<Content, Rectangle>> TabRectangles()
		{
			int left = 2;
			foreach (Content c in _contents)
			{
				int width = TextRenderer.MeasureText(c.Text ?? "", Font).Width + TAB_PADDING;
				yield return new KeyValuePair<Content, Rectangle>(c, new Rectangle(left, 2, width, TAB_STRIP_HEIGHT - 2));
				left += width;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(SystemBrushes.Control, TabStripRectangle);
			foreach (KeyValuePair<Content, Rectangle> tab in TabRectangles())
			{
				g.FillRectangle(tab.Key == _activeContent ? SystemBrushes.Window : SystemBrushes.ControlLight, tab.Value);
				g.DrawRectangle(SystemPens.ControlDark, tab.Value);
				TextRenderer.DrawText(g, tab.Key.Text, Font, tab.Value, SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			foreach (KeyValuePair<Content, Rectangle> tab in TabRectangles())
				if (tab.Value.Contains(e.Location))
					ActiveContent = tab.Key;
			base.OnMouseDown(e);
		}
	}

	/// <summary>
	/// The tab window of the documents. It fills its manager, so its splitter has nothing to
	/// divide and stays docked None.
	/// </summary>
	public class DocumentWindow : TabWindow
	{
		internal DocumentWindow(DockManager dockManager)
			: base(dockManager)
		{
			Splitter.Dock = DockStyle.None;
		}
	}
}
