/*
 * Drives the program end to end through its main form, menus, dialogs and private handlers, as a
 * user would, and checks the files and objects that result. The static constructor runs the
 * program's setup and manager loading once, through reflection. Each test then starts MainForm
 * windows that Dispose tidies away. A watchdog closes and records any modal dialog left unanswered
 * for five seconds, and a trace listener gathers exception lines the program traced; Dispose fails
 * the test if either collected anything. Dialogs.Answer queues answers, in order, for the dialogs
 * that a later call will open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DraveLin;
using DraveLin.Common;
using DraveLin.Components;
using DraveLin.DocComponents;
using DraveLin.DocManager;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The jobs the program offers, through its own classes as the program joins them.
	/// </summary>
	public class JobTests : IDisposable
	{
		/// <summary>
		/// The program's entry class, found by name in the program assembly because its members are
		/// reached only through reflection.
		/// </summary>
		private static readonly Type ProgramType = TestHome.Program.GetType("DraveLin.Program");
		/// <summary>
		/// Forms started here; Dispose disposes those still open, together with their dashboards
		/// and documents.
		/// </summary>
		private readonly List<Form> _forms = new List<Form>();
		/// <summary>
		/// Dialogs closed by the watchdog and exception lines from the trace; any entry fails the
		/// test in Dispose, and the message lists them all.
		/// </summary>
		private readonly List<string> _unanswered = new List<string>();
		/// <summary>
		/// A Windows Forms timer, so its ticks run on the UI thread while the test pumps messages
		/// through DoEvents or a modal loop.
		/// </summary>
		private readonly Timer _watchdog = new Timer();
		private readonly MivaniaTraceListener _trace = new MivaniaTraceListener();

		static JobTests()
		{
			// SetupVariables runs before LoadManagers, once for the whole class and before any
			// instance exists.
			TestHome.Call(ProgramType, null, "SetupVariables");
			TestHome.Call(ProgramType, null, "LoadManagers");
		}

		/// <summary>
		/// A dialog that no answer of the test takes within five seconds is noted and closed, so a
		/// test fails instead of hanging.
		/// </summary>
		public JobTests()
		{
			System.Diagnostics.Trace.Listeners.Add(_trace);
			DateTime? seen = null;
			_watchdog.Interval = 200;
			_watchdog.Tick += delegate
			{
				// The topmost visible modal form, taken as the last matching entry in OpenForms.
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
				if (top == null)
					seen = null;
				else if (seen == null)
					seen = DateTime.Now;
				else if (DateTime.Now - seen.Value > TimeSpan.FromSeconds(5))
				{
					// Records the form's type and text, then closes it so the modal loop returns
					// and the test continues.
					_unanswered.Add(top.GetType().Name + ": " + Dialogs.Text(top));
					top.Close();
					seen = null;
				}
			};
			_watchdog.Start();
		}

		public void Dispose()
		{
			// Stopped first so that no dialog is closed while cleanup runs.
			_watchdog.Dispose();
			System.Diagnostics.Trace.Listeners.Remove(_trace);
			// An error the program reports to the user is traced with its exception.
			for (string line = _trace.Read(); line != null; line = _trace.Read())
				if (line.Contains("Exception: "))
					_unanswered.Add(line);
			Assert.True(_unanswered.Count == 0, "Unanswered: " + string.Join(" | ", _unanswered));
			foreach (Form form in _forms)
				if (!form.IsDisposed)
				{
					DockManager manager = Manager(form);
					// A copy is walked because each content is disposed inside the loop.
					foreach (Content c in new List<Content>(manager.Documents))
					{
						((DashboardDoc)c).DashboardView.Dashboard.Dispose();
						c.Dispose();
					}
					form.Dispose();
				}
		}

		private static string DocsFolder
		{
			// The program's documents folder, which holds the copied Sample.dash and the Themes
			// folder used below.
			get { return (string)TestHome.Call(ProgramType, null, "GetMyMivaniaDocsDirectory"); }
		}

		private MainForm Start(params DraveLin.Common.Dashboard[] dashboards)
		{
			MainForm form = new MainForm(new List<DraveLin.Common.Dashboard>(dashboards));
			_forms.Add(form);
			form.Show();
			// DoEvents lets the form finish showing and handle queued messages before the test
			// acts on it.
			Application.DoEvents();
			return form;
		}

		private static DockManager Manager(Form form)
		{
			// The main form keeps its dock manager in a private field, read here by reflection.
			return (DockManager)TestHome.Field(form, "_dockManager1");
		}

		private static DashboardDoc Active(Form form)
		{
			return (DashboardDoc)Manager(form).ActiveDocument;
		}

		private static void Click(MainForm form, string name)
		{
			ToolStripMenuItem item = Find(form.MainMenuStrip.Items, name);
			item.PerformClick();
			Application.DoEvents();
		}

		/// <summary>
		/// Depth-first search by Name through menu items and their drop-downs; separators and other
		/// non-menu items are skipped, and null means no match.
		/// </summary>
		private static ToolStripMenuItem Find(ToolStripItemCollection items, string name)
		{
			foreach (ToolStripItem item in items)
			{
				ToolStripMenuItem menu = item as ToolStripMenuItem;
				if (menu == null)
					continue;
				if (menu.Name == name)
					return menu;
				ToolStripMenuItem found = Find(menu.DropDownItems, name);
				if (found != null)
					return found;
			}
			return null;
		}

		private static DraveLin.Common.Dashboard SavedDashboard(string title)
		{
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard(title);
			// Saving into a fresh folder sets SavedFilePath and gives each dashboard its own file.
			dashboard.Save(Path.Combine(TestHome.NewFolder(), title + ".dash"));
			return dashboard;
		}

		private static NookView ViewOf(DashboardDoc doc, Nook nook)
		{
			// Single throws unless exactly one NookView shows that nook.
			return doc.DashboardView.Controls.OfType<NookView>().Single(v => v.Nook == nook);
		}

		[Fact]
		public void StartCopiesTheSampleAndLaterReopensWhatWasOpen()
		{
			// Clearing the list means LoadDashboards finds nothing from a previous run and falls
			// back to copying and opening the sample.
			UserSettings.GetInstance().LoadedDashboards.Clear();
			List<DraveLin.Common.Dashboard> loaded = (List<DraveLin.Common.Dashboard>)TestHome.Call(ProgramType, null, "LoadDashboards");
			Assert.True(File.Exists(Path.Combine(DocsFolder, "Sample.dash")));
			MainForm first = Start(loaded.ToArray());
			Assert.Equal("Sample", Active(first).Text);
			Assert.IsType<TableFeedView>(Active(first).DashboardView.Dashboard.Nooks[0].ViewComponent);

			DraveLin.Common.Dashboard other = SavedDashboard("Other");
			new DashboardDoc(other).Show(Manager(first));
			// The first document, Sample, is made active before closing, so the next start should
			// make it active again.
			Manager(first).Documents[0].Activate();
			// Closing the main form is what lets the next LoadDashboards find both dashboards, in
			// tab order.
			first.Close();
			Assert.True(first.IsDisposed);

			loaded = (List<DraveLin.Common.Dashboard>)TestHome.Call(ProgramType, null, "LoadDashboards");
			Assert.Equal(new[] { "Sample", "Other" }, loaded.Select(d => d.Title));
			MainForm second = Start(loaded.ToArray());
			Assert.Equal(2, Manager(second).Documents.Length);
			Assert.Equal("Sample", Active(second).Text);
			// The splash status is left at the text of its last step.
			Assert.Equal("Preparing Active Doc and Menu...", Splasher.Status);

			// A start that closes the splash at once leaves no splash on screen.
			Splasher.ShowForm();
			Splasher.Close();
			System.Threading.Thread.Sleep(1000);
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f is SplashForm);
		}

		[Fact]
		public void NewDashboardsAndNooks()
		{
			MainForm form = Start();
			Click(form, "_fileNewDashboardMenu");
			Click(form, "_fileNewDashboardMenu");
			// New dashboards are numbered from 1 in order of creation, and the latest one becomes
			// active.
			Assert.Equal(new[] { "Dashboard1", "Dashboard2" }, Manager(form).Documents.Select(d => d.Text));
			DashboardDoc doc = Active(form);
			Assert.Equal("Dashboard2", doc.Text);

			Click(form, "_fileNewNookMenu");
			Nook nook = doc.DashboardView.Dashboard.Nooks.Single();
			Assert.NotNull(ViewOf(doc, nook));

			TestHome.Field(doc.DashboardView, "_menuLocation");
			// Sets the point where the context menu was opened, which the handler uses to place
			// the new nook; NormalizePoint turns that pixel point into the units of Nook.Bounds.
			typeof(DashboardView).GetField("_menuLocation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(doc.DashboardView, new Point(100, 80));
			TestHome.Call(typeof(DashboardView), doc.DashboardView, "newNookMenuItem_Click", null, EventArgs.Empty);
			Nook placed = doc.DashboardView.Dashboard.Nooks[1];
			// Compared to three decimal places, since the bounds are fractions.
			Assert.Equal(doc.DashboardView.NormalizePoint(new Point(100, 80)).X, placed.Bounds.X, 3);
		}

		/// <summary>
		/// Reads a private field by name and casts it to the requested type.
		/// </summary>
		private static T Private<T>(object target, string name)
		{
			return (T)TestHome.Field(target, name);
		}

		private static void Invoke(object target, string method, params object[] args)
		{
			// Calls a private method on the target's own type, then pumps messages so its effects
			// become visible.
			TestHome.Call(target.GetType(), target, method, args);
			Application.DoEvents();
		}

		[Fact]
		public void RecentFilesListTheLastFiveAndOpenThem()
		{
			MainForm form = Start();
			string[] files = new string[6];
			for (int i = 0; i < 6; i++)
			{
				files[i] = SavedDashboard("Recent" + i).SavedFilePath;
				// Six files are recorded, the newest last.
				Invoke(form, "BuildRecentFileList", files[i]);
			}
			ToolStripMenuItem recent = Find(form.MainMenuStrip.Items, "_fileRecentMenu");
			// The menu shows the newest first and keeps five, so files[0] drops out.
			Assert.Equal(new[] { files[5], files[4], files[3], files[2], files[1] }, recent.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

			// Index 1 is files[4], the dashboard titled Recent4.
			recent.DropDownItems[1].PerformClick();
			Assert.Equal("Recent4", Active(form).Text);
			Click(form, "_fileNewDashboardMenu");
			recent = Find(form.MainMenuStrip.Items, "_fileRecentMenu");
			// Clicking the same entry again while another document is active switches back to
			// Recent4 without opening a third document.
			recent.DropDownItems[1].PerformClick();
			Assert.Equal("Recent4", Active(form).Text);
			Assert.Equal(2, Manager(form).Documents.Length);

			// Well-formed XML of another kind is refused with an error box and left as it was.
			string foreign = Path.Combine(TestHome.NewFolder(), "foo.dash");
			File.WriteAllText(foreign, "<Foo/>");
			Invoke(form, "BuildRecentFileList", foreign);
			// Queued before the click below; the message names the root element that was found.
			Dialogs.Answer(Dialogs.Click("OK", foreign + " is not a dashboard: its root element is <Foo>, not <Dashboard>."));
			// Index 0 is the foreign file, now the newest entry.
			Find(form.MainMenuStrip.Items, "_fileRecentMenu").DropDownItems[0].PerformClick();
			Assert.Equal(2, Manager(form).Documents.Length);
			// The error box's exception is traced as well; it is the one expected here.
			while (_trace.Read() != null) { }
			// The refused file is left byte for byte as it was.
			Assert.Equal("<Foo/>", File.ReadAllText(foreign));

			string nookFile = Path.Combine(TestHome.NewFolder(), "one.nook");
			Nook saved = new Nook();
			saved.Title = "Saved nook";
			saved.Save(nookFile);
			// A nook saved to its own file loads back with its title.
			Assert.Equal("Saved nook", Nook.FromFile(nookFile).Title);
		}

		[Fact]
		public void SaveSaveAllAndCloseAskingForNeverSavedDashboards()
		{
			DraveLin.Common.Dashboard first = SavedDashboard("First");
			DraveLin.Common.Dashboard second = SavedDashboard("Second");
			MainForm form = Start(first, second);
			first.Description = "changed";
			second.Description = "changed too";
			// Save acts only on the active document, Second, which was shown last; First stays
			// dirty.
			Click(form, "_fileSaveMenu");
			Assert.False(second.IsDirty);
			Assert.True(first.IsDirty);
			Click(form, "_fileSaveAllMenu");
			// Save All also writes First, to its own file.
			Assert.Equal("changed", DraveLin.Common.Dashboard.FromFile(first.SavedFilePath).Description);

			Click(form, "_fileNewDashboardMenu");
			// The new dashboard has never been saved, so closing it asks first; answering Cancel
			// keeps all three documents.
			Dialogs.Answer(Dialogs.Click("Cancel", "The Dashboard contains unsaved Nooks.  Save changes?"));
			Click(form, "_fileCloseMenu");
			Assert.Equal(3, Manager(form).Documents.Length);
			// Answering No closes the new dashboard without saving it.
			Dialogs.Answer(Dialogs.Click("No"));
			Click(form, "_fileCloseMenu");
			Assert.Equal(new[] { "First", "Second" }, Manager(form).Documents.Select(d => d.Text));

			second.Nooks.Add(new Nook());
			second.Nooks.Add(new Nook());
			NookView[] views = Active(form).DashboardView.Controls.OfType<NookView>().ToArray();
			// Second already has a file, so closing it asks nothing even though nooks were added,
			// and both of its views are disposed with it.
			Click(form, "_fileCloseMenu");
			Assert.Equal("First", Active(form).Text);
			Assert.Equal(2, views.Length);
			Assert.All(views, v => Assert.True(v.IsDisposed));
		}

		[Fact]
		public void PropertiesRefuseABlankTitleAndApplyTheRest()
		{
			MainForm form = Start(SavedDashboard("Props"));
			DraveLin.Common.Dashboard dashboard = Active(form).DashboardView.Dashboard;
			// Three answers in order: the blank title is refused with a message box, then the
			// properties form opens again and valid values are applied.
			Dialogs.Answer(
				Dialogs.With<ComponentPropertiesForm>(f =>
				{
					// A single space counts as blank.
					Dialogs.Control<TextBox>(f, "_titleTextBox").Text = " ";
					Dialogs.Control<Button>(f, "_okButton").PerformClick();
				}),
				Dialogs.Click("OK", "Please enter a name; it cannot be blank."),
				Dialogs.With<ComponentPropertiesForm>(f =>
				{
					Dialogs.Control<TextBox>(f, "_titleTextBox").Text = "Renamed";
					Dialogs.Control<TextBox>(f, "_descriptionTextBox").Text = "About it";
					Dialogs.Control<Button>(f, "_okButton").PerformClick();
				}));

			Click(form, "_filePropertiesMenu");

			Assert.Equal("Renamed", dashboard.Title);
			Assert.Equal("About it", dashboard.Description);
			// The document's tab text follows the new title.
			Assert.Equal("Renamed", Active(form).Text);
		}

		[Fact]
		public void ContextMenuRefreshLockThemesAndPaste()
		{
			string folder = TestHome.NewFolder();
			DraveLin.Common.Dashboard dashboard = SavedDashboard("Menu");
			Nook nook = new Nook();
			RSSFeedReader reader = new RSSFeedReader();
			reader.SetUrl(new Uri(TestHome.WriteFeed(folder, "menu", "Item", "Mon, 14 Dec 2026 10:00:00 GMT")));
			TableFeedView view = new TableFeedView();
			nook.Components.Add(reader);
			nook.Components.Add(view);
			// The reader's Out outlet is wired to the table's In inlet.
			nook.Connectors.Add(new Connector(new OutletSocketInfo(reader, "Out", null), new InletSocketInfo(view, "In", null)));
			dashboard.Nooks.Add(nook);
			MainForm form = Start(dashboard);
			DashboardView board = Active(form).DashboardView;
			NookView nookView = ViewOf(Active(form), nook);

			Invoke(board, "refreshMenuItem_Click", null, EventArgs.Empty);
			// Refresh reads the feed and pushes it through the connector into the table.
			Assert.Equal("Item", view.LatestFeedDocument.Items[0].Title);

			Invoke(board, "lockMenuItem_Click", null, EventArgs.Empty);
			Assert.True(dashboard.IsLocked);
			// The lock icon appears in the nook's status panel.
			Assert.Same(nook.LockIcon, Private<Panel>(nookView, "_statusIconPanel").BackgroundImage);
			RectangleF bounds = nook.Bounds;
			// A drag of a nook on a locked dashboard leaves it where it was.
			Invoke(nookView, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 30, 10, 0));
			Invoke(nookView, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 90, 70, 0));
			Invoke(nookView, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 90, 70, 0));
			Assert.Equal(bounds, nook.Bounds);
			Invoke(board, "unlockMenuItem_Click", null, EventArgs.Empty);
			Assert.False(dashboard.IsLocked);

			// A theme file dropped into the program's Themes folder; reinitialising ThemeManager
			// makes the dialog list it.
			File.WriteAllText(Path.Combine(DocsFolder, "Themes", "job.theme"), "<Theme Name=\"Job\" HeaderBackgroundColor=\"#445566\" />");
			ThemeManager.Initialize(Path.Combine(DocsFolder, "Themes"));
			Dialogs.Answer(Dialogs.With<ThemesForm>(f =>
			{
				Dialogs.Control<ListBox>(f, "_themesListBox").SelectedItem = "Job";
				Dialogs.Control<Button>(f, "_okButton").PerformClick();
			}));
			Invoke(board, "themesMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal("Job", dashboard.ActiveThemeName);
			// Applying the theme sets the nook's header colour from the file.
			Assert.Equal(ColorTranslator.FromHtml("#445566"), nook.HeaderBackgroundColor);

			Invoke(nookView, "copyMenuItem_Click", null, EventArgs.Empty);
			typeof(DashboardView).GetField("_menuLocation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(board, new Point(300, 200));
			// Copy, then paste at the menu point, adds a second nook with its own view at the
			// normalised location.
			Invoke(board, "pasteMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal(2, dashboard.Nooks.Count);
			Assert.Equal(board.NormalizePoint(new Point(300, 200)), dashboard.Nooks[1].Bounds.Location);
			Assert.Equal(2, board.Controls.OfType<NookView>().Count());
		}

		[Fact]
		public void DroppedLinkBecomesAFeedNook()
		{
			string folder = TestHome.NewFolder();
			string feed = TestHome.WriteFeed(folder, "Dropped", "Dropped item", "Mon, 14 Dec 2026 10:00:00 GMT");
			MainForm form = Start(SavedDashboard("Drop"));
			DashboardView board = Active(form).DashboardView;
			DataObject data = new DataObject();
			// The format of a dragged browser link: the URL as ASCII bytes with a closing NUL, in
			// a stream under "UniformResourceLocator".
			data.SetData("UniformResourceLocator", new MemoryStream(Encoding.ASCII.GetBytes(new Uri(feed).AbsoluteUri + "\0")));
			// Drag events carry screen coordinates, so the board point is converted first.
			Point screen = board.PointToScreen(new Point(50, 60));

			Invoke(board, "OnDragDrop", new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Link, DragDropEffects.Link));

			Nook nook = board.Dashboard.Nooks.Single();
			// A dropped link becomes a nook holding an RSS reader for that URL and a table view.
			Assert.IsType<TableFeedView>(nook.ViewComponent);
			RSSFeedReader reader = nook.Components.OfType<RSSFeedReader>().Single();
			Assert.Equal(new Uri(feed), reader.Url);
			// Refreshing the nook reads the feed through to the table.
			nook.RefreshData();
			Assert.Equal("Dropped item", nook.ViewComponent.LatestFeedDocument.Items[0].Title);
		}

		/// <summary>
		/// A dashboard with one nook: a reader of the feed file wired to a table.
		/// </summary>
		private static Nook FeedNook(DraveLin.Common.Dashboard dashboard, string feedFile)
		{
			Nook nook = new Nook();
			nook.Title = "Feed";
			// Bounds are fractions of the dashboard: 20% in from the top left, 40% wide and 40%
			// high.
			nook.Bounds = new RectangleF(0.2f, 0.2f, 0.4f, 0.4f);
			RSSFeedReader reader = new RSSFeedReader();
			reader.SetUrl(new Uri(feedFile));
			reader.Location = new Point(64, 320);
			TableFeedView view = new TableFeedView();
			view.Location = new Point(192, 64);
			// The view is added first, so Components[0] is the table view, which the designer test
			// selects and deletes.
			nook.Components.Add(view);
			nook.Components.Add(reader);
			nook.Connectors.Add(new Connector(new OutletSocketInfo(reader, "Out", null), new InletSocketInfo(view, "In", null)));
			dashboard.Nooks.Add(nook);
			return nook;
		}

		private static void Mouse(NookView view, string method, MouseButtons buttons, int x, int y)
		{
			Invoke(view, method, new MouseEventArgs(buttons, 1, x, y, 0));
		}

		[Fact]
		public void NookMovesResizesAndItsMenuWorks()
		{
			DraveLin.Common.Dashboard dashboard = SavedDashboard("Nooks");
			// The file does not exist, so a refresh records an error.
			Nook nook = FeedNook(dashboard, Path.Combine(TestHome.NewFolder(), "missing.xml"));
			Nook other = new Nook();
			other.Bounds = new RectangleF(0.7f, 0.7f, 0.2f, 0.2f);
			dashboard.Nooks.Add(other);
			MainForm form = Start(dashboard);
			DashboardView board = Active(form).DashboardView;
			NookView view = ViewOf(Active(form), nook);

			// Dragged near the left edge, the nook snaps to it.
			Point start = view.Location;
			Mouse(view, "OnMouseDown", MouseButtons.Left, 30, 10);
			// The move puts the nook's left edge 10 pixels inside the snap rectangle, close enough
			// that it snaps to Left + SNAP_MARGIN, with Bounds.X 0.
			Mouse(view, "OnMouseMove", MouseButtons.Left, 30 - (start.X - board.SnapRectangle.Left) + 10, 10);
			Mouse(view, "OnMouseUp", MouseButtons.Left, 0, 0);
			Assert.Equal(board.SnapRectangle.Left + NookView.SNAP_MARGIN, view.Left);
			Assert.Equal(0f, nook.Bounds.X, 3);

			float width = nook.Bounds.Width;
			// A press 3 pixels inside the bottom right corner starts a resize rather than a move,
			// and dragging outward widens the nook.
			Mouse(view, "OnMouseDown", MouseButtons.Left, view.Width - 3, view.Height - 3);
			Mouse(view, "OnMouseMove", MouseButtons.Left, view.Width + 40, view.Height + 40);
			Mouse(view, "OnMouseUp", MouseButtons.Left, 0, 0);
			Assert.True(nook.Bounds.Width > width);

			Invoke(view, "refreshMenuItem_Click", null, EventArgs.Empty);
			// The failed refresh shows the error icon, and double-clicking that icon opens the
			// inspector with the error text.
			Assert.Same(nook.ErrorIcon, Private<Panel>(view, "_statusIconPanel").BackgroundImage);
			string errors = null;
			Dialogs.Answer(Dialogs.With<FeedInspectorForm>(f => { errors = Dialogs.Control<TextBox>(f, "textBox1").Text; f.Close(); }));
			Invoke(view, "_lockErrorIconPanel_MouseDoubleClick", null, EventArgs.Empty);
			Assert.StartsWith("Message: ", errors);
			Assert.Contains("Source: RSSFeedReader", errors);

			nook.HeaderBackgroundColor = Color.Olive;
			// This copies the nook's look onto the other nook of the dashboard.
			Invoke(view, "lookSameMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal(Color.Olive, other.HeaderBackgroundColor);

			string nookFile = Path.Combine(TestHome.NewFolder(), "feed.nook");
			nook.Save(nookFile);
			Assert.Equal("Feed", Nook.FromFile(nookFile).Title);

			// Cut removes the nook and puts its XML on the clipboard.
			Invoke(ViewOf(Active(form), other), "cutMenuItem_Click", null, EventArgs.Empty);
			Assert.Single(dashboard.Nooks);
			Assert.Contains("<Nook ", Clipboard.GetText());

			Dialogs.Answer(Dialogs.Click("Yes", "Close this Nook?  It is removed from the Dashboard."));
			// Close asks first; answering Yes removes the nook and its view.
			Invoke(view, "closeMenuItem_Click", null, EventArgs.Empty);
			Assert.Empty(dashboard.Nooks);
			Assert.Empty(board.Controls.OfType<NookView>());
		}

		[Fact]
		public void NookDesignerEditsSavesAndCancels()
		{
			DraveLin.Common.Dashboard dashboard = SavedDashboard("Designer");
			string feed = TestHome.WriteFeed(TestHome.NewFolder(), "Designed", "A", "Mon, 14 Dec 2026 10:00:00 GMT");
			Nook nook = FeedNook(dashboard, feed);
			MainForm form = Start(dashboard);
			NookView view = ViewOf(Active(form), nook);
			int toolboxReaders = 0;
			Dialogs.Answer(
				Dialogs.With<NookDesignerForm>(f =>
				{
					TreeView toolbox = Dialogs.Control<TreeView>(f, "_toolboxTreeView");
					toolboxReaders = toolbox.Nodes[0].Nodes[2].Nodes.Count;
					Dialogs.Control<TextBox>(f, "_titleTextBox").Text = "Designed";
					Dialogs.Control<TextBox>(f, "_descriptionTextBox").Text = "By the designer";
					FeedComponentDesignerProperties table = (FeedComponentDesignerProperties)toolbox.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "TableFeedView").Tag;
					// A second view is refused with the message box answered next, and the third
					// answer then acts in the designer again.
					TestHome.Call(typeof(NookDesignerForm), f, "AddItemToDesigner", table, new Point(300, 40));
				}),
				Dialogs.Click("OK", "Only one view allowed."),
				Dialogs.With<NookDesignerForm>(f =>
				{
					NookDesigner canvas = Dialogs.Control<NookDesigner>(f, "_nookDesigner");
					DataObject data = new DataObject();
					data.SetData("UniformResourceLocator", new MemoryStream(Encoding.ASCII.GetBytes(new Uri(feed).AbsoluteUri + "\0")));
					// Dropping the feed link onto the canvas adds a reader for it.
					TestHome.Call(typeof(NookDesignerForm), f, "_nookDesigner_DragDrop", canvas, new DragEventArgs(data, 0, 400, 400, DragDropEffects.Link, DragDropEffects.Link));
					FeedComponentDesignerProperties connector = new FeedComponentDesignerProperties(typeof(Connector));
					TestHome.Call(typeof(NookDesignerForm), f, "AddItemToDesigner", connector, new Point(20, 20));
					// Delete is pressed twice: once with whatever the last add left selected, then
					// with the table view, Components[0], selected.
					TestHome.Call(typeof(NookDesignerForm), f, "NookDesignerForm_KeyDown", f, new KeyEventArgs(Keys.Delete));
					canvas.SelectedComponent = nook.Components[0];
					TestHome.Call(typeof(NookDesignerForm), f, "NookDesignerForm_KeyDown", f, new KeyEventArgs(Keys.Delete));
					((ToolStripButton)Dialogs.Control<ToolStrip>(f, "_toolStrip1").Items["_saveButton"]).PerformClick();
				}));
			Invoke(view, "propertiesMenuItem_Click", null, EventArgs.Empty);

			Assert.Equal(1, toolboxReaders);
			Assert.Equal("Designed", nook.Title);
			Assert.Equal("By the designer", nook.Description);
			Assert.Null(nook.ViewComponent);
			Assert.Equal(new Uri(feed), nook.Components.OfType<RSSFeedReader>().Last().Url);
			Assert.Single(nook.Connectors);

			// Cleared so the last assertion shows that a cancelled session leaves the dashboard
			// clean.
			dashboard.IsDirty = false;
			int afterTextDelete = 0, afterMenuDelete = 0;
			string titleAfterNo = null;
			Dialogs.Answer(
				Dialogs.With<NookDesignerForm>(f =>
				{
					TextBox title = Dialogs.Control<TextBox>(f, "_titleTextBox");
					title.Text = "Discarded";
					NookDesigner canvas = Dialogs.Control<NookDesigner>(f, "_nookDesigner");
					canvas.SelectedComponent = nook.Components[0];
					title.Focus();
					// With the title text box focused, Delete edits text rather than the design,
					// so both components remain.
					TestHome.Call(typeof(NookDesignerForm), f, "NookDesignerForm_KeyDown", f, new KeyEventArgs(Keys.Delete));
					afterTextDelete = nook.Components.Count;
					// The menu's Delete runs between the right button's press and release.
					FeedComponentDesigner tile = canvas.FindDesignerFor(nook.Components[0]);
					Invoke(tile, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
					Invoke(tile, "deleteMenuItem_Click", null, EventArgs.Empty);
					Invoke(tile, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
					// The menu's Delete removes a component inside the dialog, leaving one;
					// cancelling later brings back both.
					afterMenuDelete = nook.Components.Count;
					((ToolStripButton)Dialogs.Control<ToolStrip>(f, "_toolStrip1").Items["_cancelButton"]).PerformClick();
				}),
				Dialogs.Click("No", "Discard all changes?"),
				Dialogs.With<NookDesignerForm>(f =>
				{
					// Answering No to discarding returns to the designer with the edits kept.
					titleAfterNo = Dialogs.Control<TextBox>(f, "_titleTextBox").Text;
					((ToolStripButton)Dialogs.Control<ToolStrip>(f, "_toolStrip1").Items["_cancelButton"]).PerformClick();
				}),
				Dialogs.Click("Yes", "Discard all changes?"));
			Invoke(view, "propertiesMenuItem_Click", null, EventArgs.Empty);

			Assert.Equal(2, afterTextDelete);
			Assert.Equal(1, afterMenuDelete);
			Assert.Equal("Discarded", titleAfterNo);
			Assert.Equal("Designed", nook.Title);
			Assert.Equal(2, nook.Components.Count);
			// After cancelling, the original reader still holds the feed it read earlier.
			Assert.Equal("A", nook.Components.OfType<RSSFeedReader>().First().LatestFeedDocument.Items[0].Title);
			Assert.False(dashboard.IsDirty);
		}

		/// <summary>
		/// Hosts the designer in a shown 700 by 600 form so that mouse handling and layout work as
		/// they do on screen; callers dispose the form.
		/// </summary>
		private static NookDesigner Canvas(Nook nook)
		{
			Form host = new Form();
			NookDesigner canvas = new NookDesigner();
			canvas.Size = new Size(700, 600);
			host.Controls.Add(canvas);
			canvas.Nook = nook;
			host.Show();
			Application.DoEvents();
			return canvas;
		}

		[Fact]
		public void ConnectorBarsRerouteAndAggregatorInputsFollowItsProperties()
		{
			Nook nook = new Nook();
			MergeFeedAggregator merger = new MergeFeedAggregator();
			merger.Location = new Point(200, 200);
			nook.Components.Add(merger);
			Connector connector = new Connector(new Point(100, 400), new Point(100, 100));
			nook.Connectors.Add(connector);
			NookDesigner canvas = Canvas(nook);
			FeedAggregatorDesigner tile = (FeedAggregatorDesigner)canvas.FindDesignerFor(merger);
			// A new merge aggregator starts with two inlets.
			Assert.Equal(2, tile.EnumerateSocketControls().OfType<InletSocketControl>().Count());

			ConnectorAdjustments route = (ConnectorAdjustments)connector.Adjustments;
			int bar = route.HBarTo;
			// Pressing at y 100 + 32 + HBarTo grabs the connector's horizontal bar, and dragging
			// 50 pixels down moves the bar by 50.
			Invoke(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100 + 32 + bar, 0));
			Invoke(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 100, 100 + 32 + bar + 50, 0));
			Invoke(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 100, 100 + 32 + bar + 50, 0));
			Assert.Equal(bar + 50, route.HBarTo);

			Dialogs.Answer(Dialogs.With<ComponentPropertiesForm>(f =>
			{
				// Setting the inlet count to 3 adds a third inlet and a socket for it.
				Dialogs.Control<TextBox>(f, "_textBox").Text = "3";
				Dialogs.Control<Button>(f, "_okButton").PerformClick();
			}));
			tile.EditProperties();
			Assert.Equal(3, merger.In.Count);
			Assert.Equal(3, tile.EnumerateSocketControls().OfType<InletSocketControl>().Count());
			canvas.FindForm().Dispose();
		}

		[Fact]
		public void TileMenuShowsPffErrorsDeletesRefreshesAndEditsProperties()
		{
			string folder = TestHome.NewFolder();
			string feed = TestHome.WriteFeed(folder, "tile", "Tile item", "Mon, 14 Dec 2026 10:00:00 GMT");
			DraveLin.Common.Dashboard dashboard = new DraveLin.Common.Dashboard("Tiles");
			Nook nook = FeedNook(dashboard, Path.Combine(folder, "none.xml"));
			NookDesigner canvas = Canvas(nook);
			RSSFeedReader reader = nook.Components.OfType<RSSFeedReader>().Single();
			TableFeedView view = (TableFeedView)nook.ViewComponent;
			FeedComponentDesigner readerTile = canvas.FindDesignerFor(reader);
			FeedComponentDesigner viewTile = canvas.FindDesignerFor(view);

			Invoke(readerTile, "refreshMenuItem_Click", null, EventArgs.Empty);
			// none.xml does not exist, so the refresh fails and the tile turns Firebrick; once the
			// URL is set it turns LightSteelBlue.
			Assert.Equal(Color.Firebrick, readerTile.BackColor);

			Dialogs.Answer(Dialogs.With<ComponentPropertiesForm>(f =>
			{
				// The reader's only text setting is its URL.
				Dialogs.Control<TextBox>(f, "_textBox").Text = new Uri(feed).AbsoluteUri;
				Dialogs.Control<Button>(f, "_okButton").PerformClick();
			}));
			Invoke(readerTile, "propertiesMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal(new Uri(feed), reader.Url);

			Invoke(readerTile, "refreshMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal("Tile item", view.LatestFeedDocument.Items[0].Title);
			Assert.Equal(Color.LightSteelBlue, readerTile.BackColor);

			string pff = null;
			Dialogs.Answer(Dialogs.With<FeedInspectorForm>(f => { pff = Dialogs.Control<TextBox>(f, "textBox1").Text; f.Close(); }));
			Invoke(viewTile, "showPffMenuItem_Click", null, EventArgs.Empty);
			// Show PFF presents the view's latest document as XML.
			Assert.Contains("<Title>Tile item</Title>", pff);

			// With no errors recorded after the good refresh, a message box appears instead of the
			// error page.
			Dialogs.Answer(Dialogs.Click("OK", "Can't show error page because no errors were recorded."));
			Invoke(viewTile, "showErrorsMenuItem_Click", null, EventArgs.Empty);

			Dialogs.Answer(
				Dialogs.With<ComponentPropertiesForm>(f =>
				{
					ComponentListPropertyControl columns = Dialogs.Control<Panel>(f, "_settingsPanel").Controls.OfType<ComponentListPropertyControl>().Single();
					// The columns row opens the list editor, whose answer runs before the
					// properties form's OK.
					TestHome.Call(typeof(ComponentListPropertyControl), columns, "_changePanel_MouseClick", null, null);
					Dialogs.Control<Button>(f, "_okButton").PerformClick();
				}),
				Dialogs.With<ComponentListPropertyForm>(f =>
				{
					// Starting from Title=title|Date=date, Add appends a default Title column, the
					// combo changes its field to source, Up and then Down leave it last, and
					// removing index 0 drops the first Title, giving Date=date|Title=source.
					Dialogs.Control<Button>(f, "_addButton").PerformClick();
					Dialogs.Control<ComboBox>(f, "_comboBox").SelectedItem = "source";
					Dialogs.Control<Button>(f, "_upButton").PerformClick();
					Dialogs.Control<Button>(f, "_downButton").PerformClick();
					Dialogs.Control<ListBox>(f, "_itemsListBox").SelectedIndex = 0;
					Dialogs.Control<Button>(f, "_removeButton").PerformClick();
					Dialogs.Control<Button>(f, "_okButton").PerformClick();
				}));
			Invoke(viewTile, "propertiesMenuItem_Click", null, EventArgs.Empty);
			Assert.Equal("Date=date|Title=source", view.Columns);

			Invoke(readerTile, "deleteMenuItem_Click", null, EventArgs.Empty);
			// Deleting the reader removes its tile and unplugs the connector's From.
			Assert.DoesNotContain(reader, nook.Components);
			Assert.Null(canvas.FindDesignerFor(reader));
			Assert.Null(nook.Connectors[0].From);
			canvas.FindForm().Dispose();
		}

		[Fact]
		public void LogWindowShowsFiltersStopsAndClears()
		{
			LogForm log = new LogForm();
			_forms.Add(log);
			log.Show();
			ToolStrip tools = Dialogs.Control<ToolStrip>(log, "_toolStrip1");
			ListBox lines = Dialogs.Control<ListBox>(log, "_logListBox");

			MivaniaTracer.WriteInfo(typeof(JobTests), "LogWindow", "first line");
			// LogMessage moves pending trace lines into the list, each ending in "Type.Method:
			// message".
			log.LogMessage();
			Assert.Contains(lines.Items.Cast<string>(), l => l.EndsWith("JobTests.LogWindow: first line"));

			((ToolStripComboBox)tools.Items["_traceLevelComboBox"]).SelectedIndex = 1;
			MivaniaTracer.WriteInfo(typeof(JobTests), "LogWindow", "info hidden at Error");
			((ToolStripComboBox)tools.Items["_traceLevelComboBox"]).SelectedIndex = 4;
			((ToolStripTextBox)tools.Items["_traceFilterTextBox"]).Text = "Nook";
			MivaniaTracer.WriteInfo(typeof(JobTests), "LogWindow", "filtered out");
			((ToolStripTextBox)tools.Items["_traceFilterTextBox"]).Text = "";
			tools.Items["_stopButton"].PerformClick();
			MivaniaTracer.WriteInfo(typeof(JobTests), "LogWindow", "while stopped");
			tools.Items["_startButton"].PerformClick();
			MivaniaTracer.WriteInfo(typeof(JobTests), "LogWindow", "last line");
			log.LogMessage();
			// Only the first and last messages appear: the middle three were written at a level
			// that hides info, with the filter set to Nook, or while logging was stopped.
			Assert.Equal(new[] { "first line", "last line" }, lines.Items.Cast<string>().Where(l => l.Contains("LogWindow")).Select(l => l.Substring(l.IndexOf(": ") + 2)));

			tools.Items["_clearButton"].PerformClick();
			Assert.Empty(lines.Items);
			log.Close();
			// Puts the trace switch back to Error after the combo changed it.
			MivaniaTracer.SetSwitchLevel(System.Diagnostics.TraceLevel.Error);
		}

		[Fact]
		public void AboutThenExit()
		{
			MainForm form = Start();
			string version = null;
			// Reads the text of the label that starts with Version.
			Dialogs.Answer(Dialogs.With<AboutBox>(f => { version = f.Controls.Cast<Control>().Single(c => c.Text.StartsWith("Version")).Text; f.Close(); }));
			Click(form, "_helpAboutMenu");
			Assert.Equal("Version " + typeof(MainForm).Assembly.GetName().Version, version);

			Click(form, "_fileExitMenu");
			// Exit closes and disposes the main form.
			Assert.True(form.IsDisposed);
		}
	}
}
