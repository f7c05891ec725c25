/*
 * Checks the nook designer canvas. Snapping a connector's plug onto a socket wires the connector,
 * and an inlet takes only one plug. The factory picks a tile class for each kind of component, and
 * the restore dialog brings a nook back in place from its saved string. Canvas builds a 600 by 600
 * designer showing a nook, and Child returns a tile's first child control of the requested type,
 * or null if there is none.
 */
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Components;
using DraveLin.DocComponents;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The designer canvas: sockets, plugs, the designer factory and restoring a nook.
	/// </summary>
	public class ControlsTests
	{
		private static NookDesigner Canvas(Nook nook)
		{
			NookDesigner designer = new NookDesigner();
			designer.Size = new Size(600, 600);
			designer.Nook = nook;
			return designer;
		}

		private static T Child<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
				if (c is T)
					return (T)c;
			return null;
		}

		[Fact]
		public void PluggingIntoAnOutletSetsFromAndTheTileCarriesThePlug()
		{
			Nook nook = new Nook();
			RSSFeedReader reader = new RSSFeedReader();
			reader.Location = new Point(100, 300);
			nook.Components.Add(reader);
			NookDesigner canvas = Canvas(nook);
			FeedComponentDesigner tile = canvas.FindDesignerFor(reader);
			OutletSocketControl socket = Child<OutletSocketControl>(tile);
			Connector connector = new Connector(new Point(20, 100), new Point(20, 20));
			nook.Connectors.Add(connector);
			ConnectorDesigner wire = canvas.FindDesignerFor(connector);

			// Moving the plug onto the socket's snap point is what connects it; From then names
			// the reader's Out outlet.
			wire.SourcePlugControl.SnapLocation = socket.SnapLocation;

			Assert.Equal(new OutletSocketInfo(reader, "Out", null), connector.From);
			Assert.Equal(1, socket.PlugCount);
			// Moving the tile carries the socket and its plug along: the snap point is the
			// socket's horizontal middle at the tile's top edge, so it becomes 200 + socket.Left +
			// socket.Width / 2, 340.
			tile.Location = new Point(200, 340);
			Assert.Equal(socket.SnapLocation, wire.SourcePlugControl.SnapLocation);
			Assert.Equal(new Point(200 + socket.Left + socket.Width / 2, 340), socket.SnapLocation);

			// Unplugging clears the connector's From.
			socket.UnplugAll();
			Assert.Null(connector.From);
			canvas.Dispose();
		}

		[Fact]
		public void InletTakesOnePlugAtATime()
		{
			Nook nook = new Nook();
			TableFeedView view = new TableFeedView();
			view.Location = new Point(100, 40);
			nook.Components.Add(view);
			NookDesigner canvas = Canvas(nook);
			InletSocketControl socket = Child<InletSocketControl>(canvas.FindDesignerFor(view));
			Connector first = new Connector(new Point(300, 400), new Point(300, 300));
			Connector second = new Connector(new Point(400, 400), new Point(400, 300));
			nook.Connectors.Add(first);
			nook.Connectors.Add(second);

			canvas.FindDesignerFor(first).SinkPlugControl.SnapLocation = socket.SnapLocation;
			// The second plug is refused because the inlet already holds the first, so second.To
			// stays null.
			canvas.FindDesignerFor(second).SinkPlugControl.SnapLocation = socket.SnapLocation;

			Assert.Equal(new InletSocketInfo(view, "In", null), first.To);
			Assert.Null(second.To);
			Assert.Equal(1, socket.PlugCount);
			// An inlet accepts a sink plug but not a source plug.
			Assert.True(socket.AcceptsPlug(canvas.FindDesignerFor(first).SinkPlugControl));
			Assert.False(socket.AcceptsPlug(canvas.FindDesignerFor(first).SourcePlugControl));
			canvas.Dispose();
		}

		[Fact]
		public void FactoryPicksTheDesignerByKind()
		{
			Assert.IsType<FeedReaderDesigner>(FeedComponentDesignerFactory.CreateDesigner(new RSSFeedReader()));
			Assert.IsType<FeedViewDesigner>(FeedComponentDesignerFactory.CreateDesigner(new TableFeedView()));
			Assert.IsType<FeedAggregatorDesigner>(FeedComponentDesignerFactory.CreateDesigner(new MergeFeedAggregator()));
			// A component kind with no special designer gets the base tile.
			Assert.IsType<FeedComponentDesigner>(FeedComponentDesignerFactory.CreateDesigner(new DummyFeedComponent()));
		}

		[Fact]
		public void RestoreNookFormBringsTheNookBack()
		{
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Restore");
			Nook nook = new Nook();
			nook.Title = "Before";
			nook.Components.Add(new RSSFeedReader());
			dashboard.Nooks.Add(nook);
			// Marked clean before the nook is changed; after the restore the dashboard must still
			// be clean.
			dashboard.IsDirty = false;
			string backup = nook.ToString();
			nook.Title = "After";
			nook.Components.Add(new TableFeedView());

			using (RestoreNookForm form = new RestoreNookForm(nook, backup, false))
				form.ShowDialog();

			// The restore writes into the same nook object, so the dashboard still holds that
			// instance.
			Assert.Same(nook, dashboard.Nooks[0]);
			Assert.Equal("Before", nook.Title);
			Assert.Single(nook.Components);
			Assert.IsType<RSSFeedReader>(nook.Components[0]);
			Assert.False(dashboard.IsDirty);
		}
	}
}
