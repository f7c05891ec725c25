/*
 * Checks the dock manager that hosts dashboard documents as tabs. Showing contents makes them
 * documents with the last one active, activation hides the others, and clicks on the tab strip
 * switch documents. Closing a content removes and disposes it, or keeps it when its closing is
 * cancelled. Show creates a content with the given text and shows it in a manager.
 */
using System.Windows.Forms;
using DraveLin.DocManager;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The tabbed host of the dashboard documents.
	/// </summary>
	public class DocManagerTests
	{
		private static Content Show(DockManager manager, string text)
		{
			Content content = new Content();
			content.Text = text;
			content.Show(manager);
			return content;
		}

		[Fact]
		public void ShownContentsAreDocumentsAndActivateSwitches()
		{
			DockManager manager = new DockManager();
			Content first = Show(manager, "one");
			Content second = Show(manager, "two");

			Assert.Equal(new[] { first, second }, manager.Documents);
			Assert.Same(second, manager.ActiveDocument);
			// The active document is also the content the shared window shows.
			Assert.Same(manager.ActiveDocument, second.ContentWindow.ActiveContent);
			Assert.Equal(DockState.Document, first.DockState);

			first.Activate();
			Assert.Same(first, manager.ActiveDocument);
			Assert.False(second.Visible);

			second.Text = "second";
			// A click near the right edge of the window hits no tab, so the active document stays.
			TestHome.Call(typeof(Control), first.ContentWindow, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, first.ContentWindow.Width - 2, 10, 0));
			Assert.Same(first, manager.ActiveDocument);
			// The x offset is the first tab's text width plus the fixed 2, 16 and 4 pixel amounts,
			// which lands on the second tab.
			int secondTab = 2 + TextRenderer.MeasureText("one", first.ContentWindow.Font).Width + 16 + 4;
			TestHome.Call(typeof(Control), first.ContentWindow, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, secondTab, 10, 0));
			Assert.Same(second, manager.ActiveDocument);
			manager.Dispose();
		}

		[Fact]
		public void ClosingTheActiveLeavesTheOtherActive()
		{
			DockManager manager = new DockManager();
			Content first = Show(manager, "one");
			Content second = Show(manager, "two");

			// Closing the active document leaves the remaining one active.
			second.Close();

			Assert.Single(manager.Contents);
			Assert.Same(first, manager.ActiveDocument);
			Assert.True(second.IsDisposed);
			manager.Dispose();
		}

		[Fact]
		public void ContentWhoseClosingIsCancelledStays()
		{
			DockManager manager = new DockManager();
			Content content = Show(manager, "keep");
			bool closed = false;
			// Cancelling FormClosing keeps the content open, active and undisposed, and FormClosed
			// never fires.
			content.FormClosing += delegate(object sender, FormClosingEventArgs e) { e.Cancel = true; };
			content.FormClosed += delegate { closed = true; };

			content.Close();

			Assert.False(closed);
			Assert.Same(content, manager.ActiveDocument);
			Assert.False(content.IsDisposed);
			manager.Dispose();
		}
	}
}
