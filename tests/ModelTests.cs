/*
 * Exercises the dashboard model through xUnit. Dashboards and nooks are built in memory, then
 * round-tripped through files and strings and checked field by field. Other tests check that nook
 * styles fall back to the dashboard and then the theme, that edits mark the dashboard dirty until
 * it is saved, and that a theme file loaded by ThemeManager takes effect through the active theme
 * name. NewWiredNook builds the wired fixture the round-trip tests share, and file-writing tests
 * take a fresh folder from TestHome.NewFolder.
 */
using System.Drawing;
using System.IO;
using DraveLin.Common;
using DraveLin.Components;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The dashboard model: files, styles falling back, dirtiness and themes.
	/// </summary>
	public class ModelTests
	{
		/// <summary>
		/// Wires reader to the merger's second inlet and the merger to the view, then adds one
		/// connector tied only to points, so a round trip covers both socket-bound and free
		/// connectors.
		/// </summary>
		private static Nook NewWiredNook(string title)
		{
			Nook nook = new Nook();
			nook.Title = title;
			nook.Bounds = new RectangleF(0.1f, 0.2f, 0.3f, 0.4f);
			RSSFeedReader reader = new RSSFeedReader();
			reader.FeedUrl = "file:///tmp/feed.xml";
			reader.Location = new Point(64, 320);
			MergeFeedAggregator merger = new MergeFeedAggregator();
			// The first inlet's key is discarded; wiring only the second lets the read-back test
			// see that inlet keys 0 and 1 and the target key 1 survive saving.
			merger.AddInlet();
			int second = merger.AddInlet();
			TableFeedView view = new TableFeedView();
			view.Columns = "Headline=title|Where=link";
			nook.Components.Add(reader);
			nook.Components.Add(merger);
			nook.Components.Add(view);
			nook.Connectors.Add(new Connector(new OutletSocketInfo(reader, "Out", null), new InletSocketInfo(merger, "In", second)));
			nook.Connectors.Add(new Connector(new OutletSocketInfo(merger, "Out", null), new InletSocketInfo(view, "In", null)));
			nook.Connectors.Add(new Connector(new Point(5, 90), new Point(5, 10)));
			return nook;
		}

		[Fact]
		public void DashboardSavedAndReadBackIsEqual()
		{
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Board");
			dashboard.Description = "two nooks";
			dashboard.BackgroundColor = Color.FromArgb(1, 2, 3);
			dashboard.BackgroundImageLayout = DraveLin.Common.Dashboard.ImageLayout.Center;
			Nook first = NewWiredNook("First");
			first.HeaderBackgroundColor = Color.FromArgb(10, 20, 30);
			first.BorderStyle = Nook.NookBorderStyle.Standard;
			first.MinimumRefreshPeriod = 7;
			dashboard.Nooks.Add(first);
			dashboard.Nooks.Add(NewWiredNook("Second"));
			string path = Path.Combine(TestHome.NewFolder(), "board.dash");

			dashboard.Save(path);
			DraveLin.Common.Dashboard read = DraveLin.Common.Dashboard.FromFile(path);

			Assert.Equal(path, read.SavedFilePath);
			Assert.Equal("Board", read.Title);
			Assert.Equal("two nooks", read.Description);
			// Colors are compared through ToArgb because Color equality also compares naming,
			// which a read-back value need not keep.
			Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), read.BackgroundColor.ToArgb());
			Assert.Equal(DraveLin.Common.Dashboard.ImageLayout.Center, read.BackgroundImageLayout);
			Assert.Equal(2, read.Nooks.Count);
			Nook nook = read.Nooks[0];
			// Reading must point each nook's Owner back at the dashboard that read it.
			Assert.Same(read, nook.Owner);
			Assert.Equal("First", nook.Title);
			Assert.Equal(new RectangleF(0.1f, 0.2f, 0.3f, 0.4f), nook.Bounds);
			Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), nook.HeaderBackgroundColor.ToArgb());
			Assert.Equal(Nook.NookBorderStyle.Standard, nook.BorderStyle);
			Assert.Equal(7, nook.MinimumRefreshPeriod);
			Assert.Equal("file:///tmp/feed.xml", ((RSSFeedReader)nook.Components[0]).FeedUrl);
			Assert.Equal(new Point(64, 320), nook.Components[0].Location);
			Assert.Equal("Headline=title|Where=link", ((TableFeedView)nook.Components[2]).Columns);
			Assert.Equal(new[] { 0, 1 }, ((MergeFeedAggregator)nook.Components[1]).In.Keys);
			Assert.Equal(3, nook.Connectors.Count);
			// Socket infos are compared by value against the read-back components, so this passes
			// only if connectors were rebound to the new instances.
			Assert.Equal(new OutletSocketInfo(nook.Components[0], "Out", null), nook.Connectors[0].From);
			Assert.Equal(new InletSocketInfo(nook.Components[1], "In", 1), nook.Connectors[0].To);
			Assert.Null(nook.Connectors[2].From);
			Assert.Equal(new Point(5, 90), nook.Connectors[2].DefaultFromPoint);
		}

		[Fact]
		public void NookTextStartsWithTheDeclarationAndReadsBack()
		{
			string text = NewWiredNook("Clip").ToString();

			// A position above zero means something, the declaration, comes before the Nook
			// element.
			Assert.True(text.LastIndexOf("<Nook ") > 0);
			Nook read = Nook.FromString(text);
			Assert.Equal("Clip", read.Title);
			Assert.Equal(3, read.Components.Count);
			Assert.Same(read.Components[2], read.Connectors[1].To.Component);

			// Renaming a component type to one that does not exist makes FromString throw
			// InvalidDataException.
			string unknown = text.Replace("DraveLin.Components.TableFeedView", "DraveLin.Components.NoSuchView");
			Assert.Throws<InvalidDataException>(() => Nook.FromString(unknown));
		}

		[Fact]
		public void StylesFallBackFromNookToDashboardToTheme()
		{
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Styles");
			Nook nook = new Nook();
			dashboard.Nooks.Add(nook);
			Theme theme = ThemeManager.DefaultTheme;

			// With nothing set on nook or dashboard, the nook reports the default theme's values.
			Assert.Equal(theme.GetColor("BodyBackgroundColor"), nook.BodyBackgroundColor);
			Assert.Equal(theme.GetFont("HeaderFont"), nook.HeaderFont);

			// A dashboard background of Khaki becomes both the nook body background and its
			// default header background, and the 11-point font reaches BodyFont.
			dashboard.BackgroundColor = Color.Khaki;
			dashboard.Font = new Font("Courier New", 11f);
			Assert.Equal(Color.Khaki, nook.BodyBackgroundColor);
			Assert.Equal(Color.Khaki, nook.DefaultHeaderBackgroundColor);
			Assert.Equal(11f, nook.BodyFont.Size);

			// A value set on the nook overrides only that property; the footer still falls back to
			// Khaki.
			nook.BodyBackgroundColor = Color.Navy;
			Assert.Equal(Color.Navy, nook.BodyBackgroundColor);
			Assert.Equal(Color.Khaki, nook.FooterBackgroundColor);
		}

		[Fact]
		public void ChangesMarkTheDashboardDirtyUntilSaved()
		{
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Dirty");
			dashboard.IsDirty = false;
			// Calling OnChanged with false leaves the cleared flag cleared.
			dashboard.OnChanged(false);
			Assert.False(dashboard.IsDirty);

			Nook nook = new Nook();
			dashboard.Nooks.Add(nook);
			// Saving clears the dirty flag that adding the nook set.
			dashboard.Save(Path.Combine(TestHome.NewFolder(), "dirty.dash"));
			Assert.False(dashboard.IsDirty);

			// Editing a nook marks its owning dashboard dirty.
			nook.Title = "renamed";
			Assert.True(dashboard.IsDirty);
		}

		[Fact]
		public void ThemeFileIsUsedThroughActiveThemeName()
		{
			string folder = TestHome.NewFolder();
			// The theme sets only header background and border style, so everything else must come
			// from elsewhere.
			File.WriteAllText(Path.Combine(folder, "night.theme"), "<Theme Name=\"Night\" HeaderBackgroundColor=\"#102030\" BorderStyle=\"None\" />");
			ThemeManager.Initialize(folder);
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Themed");
			Nook nook = new Nook();
			nook.HeaderForegroundColor = Color.Red;
			dashboard.Nooks.Add(nook);

			dashboard.ActiveThemeName = "Night";

			Assert.Contains("Night", ThemeManager.ThemeNames);
			Assert.Equal(ColorTranslator.FromHtml("#102030"), nook.HeaderBackgroundColor);
			Assert.Equal(Nook.NookBorderStyle.None, nook.BorderStyle);
			// The nook's own header foreground beats the theme, and body background, absent from
			// the file, falls back to the default theme.
			Assert.Equal(Color.Red, nook.HeaderForegroundColor);
			Assert.Equal(ThemeManager.DefaultTheme.GetColor("BodyBackgroundColor"), nook.BodyBackgroundColor);

			// An unknown name is not kept; the property reads back DEFAULT_THEME_NAME.
			dashboard.ActiveThemeName = "Unknown";
			Assert.Equal(ThemeManager.DEFAULT_THEME_NAME, dashboard.ActiveThemeName);
		}
	}
}
