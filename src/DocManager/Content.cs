using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DraveLin.DocManager
{
	/// <summary>
	/// The places a content may be shown in.
	/// </summary>
	[Flags]
	public enum ContentStates
	{
		None = 0,
		DockLeft = 1,
		DockRight = 2,
		DockTop = 4,
		DockBottom = 8,
		Document = 16
	}

	/// <summary>
	/// Where a content is shown now; this manager shows contents as documents only.
	/// </summary>
	public enum DockState
	{
		Hidden,
		Document
	}

	internal static class DockHelper
	{
		/// <summary>
		/// Tells whether the state is one of the states allowed.
		/// </summary>
		public static bool IsDockStateValid(DockState state, ContentStates allowedStates)
		{
			return state == DockState.Document && (allowedStates & ContentStates.Document) != 0;
		}
	}

	/// <summary>
	/// A form shown as a tab of a DockManager's document window rather than as a window of its
	/// own.
	/// </summary>
	public class Content : Form
	{
		private ContentStates _allowedStates = ContentStates.Document;
		private DockState _dockState = DockState.Hidden;
		private DockManager _dockManager;

		public Content()
		{
			TopLevel = false;
			FormBorderStyle = FormBorderStyle.None;
			Dock = DockStyle.Fill;
		}

		[DefaultValue(ContentStates.Document)]
		public ContentStates AllowedStates
		{
			get { return _allowedStates; }
			set { _allowedStates = value; }
		}

		[Browsable(false)]
		public DockState DockState
		{
			get { return _dockState; }
		}

		[Browsable(false)]
		public DockManager DockManager
		{
			get { return _dockManager; }
		}

		/// <summary>
		/// The window holding this content; null until it is shown.
		/// </summary>
		[Browsable(false)]
		public DocumentWindow ContentWindow
		{
			get { return (_dockManager == null) ? null : _dockManager.DocumentWindow; }
		}

		/// <summary>
		/// Adds this content to the manager as a document and makes it the active one.
		/// </summary>
		public void Show(DockManager dockManager)
		{
			_dockManager = dockManager;
			_dockState = DockState.Document;
			dockManager.AddDocument(this);
		}

		/// <summary>
		/// Makes this content the active tab.
		/// </summary>
		public new void Activate()
		{
			if (ContentWindow != null)
				ContentWindow.ActiveContent = this;
		}

		/// <summary>
		/// Raises FormClosing; unless a handler cancels, the content leaves its manager and is
		/// disposed.
		/// </summary>
		public new void Close()
		{
			FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
			OnFormClosing(e);
			if (e.Cancel)
				return;
			OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
			if (_dockManager != null)
				_dockManager.RemoveDocument(this);
			_dockState = DockState.Hidden;
			Dispose();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (ContentWindow != null)
				ContentWindow.Invalidate();
			base.OnTextChanged(e);
		}
	}
}
