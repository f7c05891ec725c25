/*
 * Builds small nooks of feed readers, an aggregator and table views over feed files written to a
 * fresh test folder, calls RefreshData, and checks what reaches each component. The two helpers
 * create a component, add it to the nook's Components and return it, so each test can wire
 * Connectors from outlet to inlet sockets. The cases are a plain reader-to-view path, two readers
 * merged into one view, a missing file whose error travels downstream, a reader with no URL, and a
 * fetch served from the cache.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Components;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// Refreshing nooks: documents flowing from readers through connectors, errors and the cache.
	/// </summary>
	public class RefreshTests
	{
		/// <summary>
		/// Turns the file path into a Uri for SetUrl, so the reader fetches a local file; the
		/// reader joins the nook before any connector refers to it.
		/// </summary>
		private static RSSFeedReader Reader(Nook nook, string path)
		{
			RSSFeedReader reader = new RSSFeedReader();
			reader.SetUrl(new Uri(path));
			nook.Components.Add(reader);
			return reader;
		}

		private static TableFeedView View(Nook nook)
		{
			TableFeedView view = new TableFeedView();
			nook.Components.Add(view);
			return view;
		}

		[Fact]
		public void ReaderToViewNookFillsTheView()
		{
			string folder = TestHome.NewFolder();
			Nook nook = new Nook();
			RSSFeedReader reader = Reader(nook, TestHome.WriteFeed(folder, "feed", "One", "Mon, 14 Dec 2026 10:00:00 GMT", "Two", "Mon, 14 Dec 2026 09:00:00 GMT"));
			TableFeedView view = View(nook);
			nook.Connectors.Add(new Connector(new OutletSocketInfo(reader, "Out", null), new InletSocketInfo(view, "In", null)));
			int started = 0, completed = 0;
			// Checks inside the Started handler that IsRefreshingData is already true while
			// processing runs; the assertion after RefreshData shows it is false again once the
			// call returns.
			nook.ComponentRefreshDataProcessingStarted += delegate { started++; Assert.True(nook.IsRefreshingData); };
			nook.ComponentRefreshDataProcessingCompleted += delegate { completed++; };

			nook.RefreshData();

			Assert.Equal(1, started);
			Assert.Equal(1, completed);
			Assert.False(nook.IsRefreshingData);
			// Both written items arrive, and the first one written, One, is still first in the
			// view's document.
			Assert.Equal(2, view.LatestFeedDocument.Items.Count);
			Assert.Equal("One", view.LatestFeedDocument.Items[0].Title);
			Assert.False(nook.HasErrors);
			nook.Dispose();
		}

		[Fact]
		public void AggregatorMergesTwoReadersForTheView()
		{
			string folder = TestHome.NewFolder();
			Nook nook = new Nook();
			RSSFeedReader first = Reader(nook, TestHome.WriteFeed(folder, "a", "Old", "Mon, 14 Dec 2026 08:00:00 GMT"));
			RSSFeedReader second = Reader(nook, TestHome.WriteFeed(folder, "b", "New", "Mon, 14 Dec 2026 11:00:00 GMT"));
			MergeFeedAggregator merger = new MergeFeedAggregator();
			// Each AddInlet call returns the index of a new inlet, and those indexes go into
			// InletSocketInfo so each reader fills its own inlet.
			int in0 = merger.AddInlet(), in1 = merger.AddInlet();
			nook.Components.Add(merger);
			TableFeedView view = View(nook);
			nook.Connectors.Add(new Connector(new OutletSocketInfo(first, "Out", null), new InletSocketInfo(merger, "In", in0)));
			nook.Connectors.Add(new Connector(new OutletSocketInfo(second, "Out", null), new InletSocketInfo(merger, "In", in1)));
			nook.Connectors.Add(new Connector(new OutletSocketInfo(merger, "Out", null), new InletSocketInfo(view, "In", null)));
			// An unplugged connector carries nothing.
			nook.Connectors.Add(new Connector(new OutletSocketInfo(first, "Out", null), null));

			nook.RefreshData();

			// New is expected before Old even though the reader holding Old feeds inlet in0, and
			// the New item carries the later time.
			Assert.Equal(new[] { "New", "Old" }, view.LatestFeedDocument.Items.ConvertAll(i => i.Title).ToArray());
			nook.Dispose();
		}

		[Fact]
		public void ReaderOnMissingFileGivesAnErrorUpToTheNook()
		{
			Nook nook = new Nook();
			// The path points into a newly created folder, so the file cannot be there.
			RSSFeedReader reader = Reader(nook, Path.Combine(TestHome.NewFolder(), "missing.xml"));
			TableFeedView view = View(nook);
			nook.Connectors.Add(new Connector(new OutletSocketInfo(reader, "Out", null), new InletSocketInfo(view, "In", null)));

			nook.RefreshData();

			// Exactly one error reaches the view's document, and HasErrors is expected true on the
			// reader, the view and the nook; the error's Source names the reader type.
			Assert.Single(view.LatestFeedDocument.Errors);
			Assert.True(reader.HasErrors);
			Assert.True(view.HasErrors);
			Assert.True(nook.HasErrors);
			Assert.Equal("RSSFeedReader", view.LatestFeedDocument.Errors[0].Source);
			nook.Dispose();
		}

		[Fact]
		public void ReaderWithoutUrlHandsOnAnEmptyDocument()
		{
			Nook nook = new Nook();
			// No SetUrl call and no connectors: the refresh is expected to yield an empty item
			// list and no errors rather than a failure.
			RSSFeedReader reader = new RSSFeedReader();
			nook.Components.Add(reader);

			nook.RefreshData();

			Assert.Empty(reader.LatestFeedDocument.Items);
			Assert.False(nook.HasErrors);
			nook.Dispose();
		}

		[Fact]
		public void FailedFetchIsServedFromTheCache()
		{
			string folder = TestHome.NewFolder();
			// The cache lives in a subfolder of the test folder; Terminate sits in finally so it
			// runs even when an assertion fails.
			UriResourceManager.Initialize(Path.Combine(folder, "cache"));
			try
			{
				string feed = TestHome.WriteFeed(folder, "cached", "Kept", "Mon, 14 Dec 2026 10:00:00 GMT");
				Nook nook = new Nook();
				RSSFeedReader reader = Reader(nook, feed);
				// The first refresh reads the file while it exists; after the delete, the second
				// refresh can only produce Kept with no errors if it is served from the cache.
				reader.RefreshData(false);
				File.Delete(feed);

				reader.RefreshData(false);

				Assert.False(reader.HasErrors);
				Assert.Equal("Kept", reader.LatestFeedDocument.Items[0].Title);
				nook.Dispose();
			}
			finally
			{
				UriResourceManager.Terminate();
			}
		}
	}
}
