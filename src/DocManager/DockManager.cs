using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLin.DocManager
{
	/// <summary>
	/// Shows its contents as the tabs of one document window that fills it.
	/// </summary>
	public class DockManager : Control
	{
		private readonly ContentCollection _contents = new ContentCollection();
		private readonly DocumentWindow _documentWindow;
		private readonly DragHandler _dragHandler = new DragHandler();
		private Content _activeAutoHideContent;

		public DockManager()
		{
			_documentWindow = new DocumentWindow(this);
			_documentWindow.Dock = DockStyle.Fill;
			Controls.Add(_documentWindow);
		}

		[Browsable(false)]
		public ContentCollection Contents
		{
			get { return _contents; }
		}

		/// <summary>
		/// The contents shown as documents, in the order shown.
		/// </summary>
		[Browsable(false)]
		public Content[] Documents
		{
			get { return _contents.Select(ContentStates.Document); }
		}

		/// <summary>
		/// The active document; null when there is none.
		/// </summary>
		[Browsable(false)]
		public Content ActiveDocument
		{
			get { return _documentWindow.ActiveContent; }
		}

		/// <summary>
		/// Nothing here is auto-hidden; the value is only kept.
		/// </summary>
		[Browsable(false)]
		public Content ActiveAutoHideContent
		{
			get { return _activeAutoHideContent; }
			set { _activeAutoHideContent = value; }
		}

		internal DocumentWindow DocumentWindow
		{
			get { return _documentWindow; }
		}

		internal DragHandler DragHandler
		{
			get { return _dragHandler; }
		}

		internal void AddDocument(Content content)
		{
			_contents.Add(content);
			_documentWindow.AddContent(content);
		}

		internal void RemoveDocument(Content content)
		{
			int index = _contents.IndexOf(content);
			_contents.Remove(content);
			_documentWindow.RemoveContent(content);
			if (_documentWindow.ActiveContent == null && _contents.Count > 0)
				_documentWindow.ActiveContent = _contents[Math.Min(index, _contents.Count - 1)];
		}
	}

	/// <summary>
	/// Follows a splitter drag until the mouse button is released, then resizes the tab window by
	/// the distance dragged.
	/// </summary>
	internal class DragHandler
	{
		private TabWindow _tabWindow;
		private Point _startLocation;

		public void BeginDragTabWindowSplitter(TabWindow tabWindow, Point splitterLocation)
		{
			_tabWindow = tabWindow;
			_startLocation = splitterLocation;
			tabWindow.Splitter.MouseUp += Splitter_MouseUp;
		}

		private void Splitter_MouseUp(object sender, MouseEventArgs e)
		{
			_tabWindow.Splitter.MouseUp -= Splitter_MouseUp;
			Point end = _tabWindow.Splitter.PointToScreen(e.Location);
			int dx = end.X - _startLocation.X;
			int dy = end.Y - _startLocation.Y;
			switch (_tabWindow.Dock)
			{
				case DockStyle.Left:
					_tabWindow.Width = Math.Max(MeasureContentWindow.MinSize, _tabWindow.Width + dx);
					break;
				case DockStyle.Right:
					_tabWindow.Width = Math.Max(MeasureContentWindow.MinSize, _tabWindow.Width - dx);
					break;
				case DockStyle.Top:
					_tabWindow.Height = Math.Max(MeasureContentWindow.MinSize, _tabWindow.Height + dy);
					break;
				case DockStyle.Bottom:
					_tabWindow.Height = Math.Max(MeasureContentWindow.MinSize, _tabWindow.Height - dy);
					break;
			}
			_tabWindow = null;
		}
	}
}
