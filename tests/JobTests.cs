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
		private static readonly Type ProgramType = TestHome.Program.GetType("DraveLin.Program");
		private readonly List<Form> _forms = new List<Form>();
		private readonly List<string> _unanswered = new List<string>();
		private readonly Timer _watchdog = new Timer();
		private readonly MivaniaTraceListener _trace = new MivaniaTraceListener();

		static JobTests()
		{
			TestHome.Call(ProgramType, null, "SetupVariables");
			TestHome.Call(ProgramType, null, "LoadManagers");
		}

		/// <summary>
		/// A message box that no answer of the test takes within two seconds is noted and closed,
		/// so a test fails instead of hanging.
		/// </summary>
		public JobTests()
		{
			System.Diagnostics.Trace.Listeners.Add(_trace);
			DateTime? seen = null;
			_watchdog.Interval = 200;
			_watchdog.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && form.GetType().Name.Contains("MessageBox"))
					{
						if (seen == null)
							seen = DateTime.Now;
						else if (DateTime.Now - seen.Value > TimeSpan.FromSeconds(2))
						{
							_unanswered.Add(Dialogs.Text(form));
							form.Close();
							seen = null;
						}
						return;
					}
				}
				seen = null;
			};
			_watchdog.Start();
		}

		public void Dispose()
		{
			_watchdog.Dispose();
			System.Diagnostics.Trace.Listeners.Remove(_trace);
			for (string line = _trace.Read(); line != null; line = _trace.Read())
				_unanswered.Add(line);
			Assert.True(_unanswered.Count == 0, "Unanswered: " + string.Join(" | ", _unanswered));
			foreach (Form form in _forms)
				if (!form.IsDisposed)
				{
					DockManager manager = Manager(form);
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
			get { return (string)TestHome.Call(ProgramType, null, "GetMyMivaniaDocsDirectory"); }
		}

		private MainForm Start(params DraveLin.Common.Dashboard[] dashboards)
		{
			MainForm form = new MainForm(new List<DraveLin.Common.Dashboard>(dashboards));
			_forms.Add(form);
			form.Show();
			Application.DoEvents();
			return form;
		}

		private static DockManager Manager(Form form)
		{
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
			dashboard.Save(Path.Combine(TestHome.NewFolder(), title + ".dash"));
			return dashboard;
		}

		private static NookView ViewOf(DashboardDoc doc, Nook nook)
		{
			return doc.DashboardView.Controls.OfType<NookView>().Single(v => v.Nook == nook);
		}

		[Fact]
		public void Job01_StartCopiesTheSampleAndLaterReopensWhatWasOpen()
		{
			UserSettings.GetInstance().LoadedDashboards.Clear();
			List<DraveLin.Common.Dashboard> loaded = (List<DraveLin.Common.Dashboard>)TestHome.Call(ProgramType, null, "LoadDashboards");
			Assert.True(File.Exists(Path.Combine(DocsFolder, "Sample.dash")));
			MainForm first = Start(loaded.ToArray());
			Assert.Equal("Sample", Active(first).Text);
			Assert.IsType<TableFeedView>(Active(first).DashboardView.Dashboard.Nooks[0].ViewComponent);

			DraveLin.Common.Dashboard other = SavedDashboard("Other");
			new DashboardDoc(other).Show(Manager(first));
			Manager(first).Documents[0].Activate();
			first.Close();
			Assert.True(first.IsDisposed);

			loaded = (List<DraveLin.Common.Dashboard>)TestHome.Call(ProgramType, null, "LoadDashboards");
			Assert.Equal(new[] { "Sample", "Other" }, loaded.Select(d => d.Title));
			MainForm second = Start(loaded.ToArray());
			Assert.Equal(2, Manager(second).Documents.Length);
			Assert.Equal("Sample", Active(second).Text);
			Assert.Equal("Preparing Active Doc and Menu...", Splasher.Status);
		}

		[Fact]
		public void Job02_NewDashboardsAndNooks()
		{
			MainForm form = Start();
			Click(form, "_fileNewDashboardMenu");
			Click(form, "_fileNewDashboardMenu");
			Assert.Equal(new[] { "Dashboard1", "Dashboard2" }, Manager(form).Documents.Select(d => d.Text));
			DashboardDoc doc = Active(form);
			Assert.Equal("Dashboard2", doc.Text);

			Click(form, "_fileNewNookMenu");
			Nook nook = doc.DashboardView.Dashboard.Nooks.Single();
			Assert.NotNull(ViewOf(doc, nook));

			TestHome.Field(doc.DashboardView, "_menuLocation");
			typeof(DashboardView).GetField("_menuLocation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(doc.DashboardView, new Point(100, 80));
			TestHome.Call(typeof(DashboardView), doc.DashboardView, "newNookMenuItem_Click", null, EventArgs.Empty);
			Nook placed = doc.DashboardView.Dashboard.Nooks[1];
			Assert.Equal(doc.DashboardView.NormalizePoint(new Point(100, 80)).X, placed.Bounds.X, 3);
		}
	}
}
