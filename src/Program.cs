/*
 * Starts the application if no other instance runs, and otherwise asks the running instance to
 * show itself. Under a splash screen it sets up folders, starts the theme and URI resource
 * managers, loads matching assemblies and loads dashboards, then runs MainForm with them.
 * SetupVariables must run first, because later steps read the directories it fills. After the main
 * form closes, only UriResourceManager is shut down. Any exception from these steps is shown in a
 * message box with its stack trace.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using DraveLin.Common;
using System.Collections.Specialized;

namespace DraveLin {
	static class Program {
		public const string SAMPLE_FILE_NAME = "Sample.dash";
		public const string DASHBOARD_FILE_EXTENSION = "dash";
		public const string NOOK_FILE_EXTENSION = "nook";
		/// <summary>
		/// These stay null until SetupVariables and LoadManagers run, and the getters below return
		/// null before then.
		/// </summary>
		private static string _startupDirectory = null;
		private static string _myMivaniaDocsDirectory = null;
		private static string _appDataDirectory = null;
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			try
			{
				// The using block disposes the checker after the application ends or the other
				// instance is signalled.
				using (SingleInstanceChecker sic = new SingleInstanceChecker("x5k6yz"))
				{
					if (sic.IsSingleInstance) {
						//loading splasher has to be the first thing we do
						Splasher.ShowForm();

						SetupVariables();
						LoadManagers();
						LoadAssemblies();
						List<Dashboard> dashboards = LoadDashboards();
            
						Application.EnableVisualStyles();
						Application.Run(new MainForm(dashboards));
						UnloadManagers();
						MivaniaTracer.WriteInfo(typeof(Program), "Main", "Finishing up");
					}
					else {
						sic.RaiseOtherProcess();
					}
				}
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message + "\n\nStack Trace:\n" + ex.StackTrace, "Critial Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static void SetupVariables() {
			Splasher.Status = Properties.Resources.SplasherLoadingVariables;
			// Startup directory is the folder holding the executing assembly.
			_startupDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// Creates a Mivania folder under the user's Personal folder if it does not exist.
			_myMivaniaDocsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Mivania");
			if (!Directory.Exists(_myMivaniaDocsDirectory)) {
				Directory.CreateDirectory(_myMivaniaDocsDirectory);
			}
		}


		private static void LoadManagers() {
			// Creates a Mivania folder under the roaming application data folder, which holds the
			// resource cache.
			_appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			_appDataDirectory = Path.Combine(_appDataDirectory, "Mivania");
			if (!Directory.Exists(_appDataDirectory)) {
				Directory.CreateDirectory(_appDataDirectory);
			}
			
			Splasher.Status = String.Format(Properties.Resources.SplasherLoadingManagers, "ThemeManager");
			// Themes are read from the documents folder, while the URI cache sits under
			// application data.
			ThemeManager.Initialize(Path.Combine(_myMivaniaDocsDirectory, "Themes"));

			Splasher.Status = String.Format(Properties.Resources.SplasherLoadingManagers, "UriResourceManager");
			UriResourceManager.Initialize(Path.Combine(_appDataDirectory, "UriResourceManagerCache"));
		}

		private static void UnloadManagers() {
			UriResourceManager.Terminate();
		}
		
		private static void LoadAssemblies() {
			// Loads every DLL in the startup folder whose name contains Mivania, except one whose
			// lower-cased path ends with mivania.dashboard.common.dll.
			string[] mivaniaAssemblies = Directory.GetFiles(_startupDirectory, "*Mivania*.dll");
			foreach (string assemblyPath in mivaniaAssemblies) {
				if (!assemblyPath.ToLower().EndsWith("mivania.dashboard.common.dll")) {
					Splasher.Status = String.Format(Properties.Resources.SplasherLoadingAssemblies, Path.GetFileName(assemblyPath));
					Assembly.LoadFrom(assemblyPath);
				}
			}
		}

		private static List<Dashboard> LoadDashboards() {
			StringCollection dashboardFiles = UserSettings.GetInstance().LoadedDashboards;
			// With no saved dashboards, the sample file is copied into the documents folder,
			// replacing any earlier copy, and that copy is loaded.
			if (dashboardFiles.Count == 0) {
				string sampleFile = Path.Combine(GetStartupDirectory(), SAMPLE_FILE_NAME);
				if (File.Exists(sampleFile)) {
					string myMivaniaDocFile = Path.Combine(GetMyMivaniaDocsDirectory(), SAMPLE_FILE_NAME);
					File.Copy(sampleFile, myMivaniaDocFile, true);
					dashboardFiles.Add(myMivaniaDocFile);
				}
			}
			List<Dashboard> dashboards = new List<Dashboard>();
			foreach (string file in dashboardFiles) {
				// Listed files that no longer exist are skipped without notice.
				if (File.Exists(file)) {
					Splasher.Status = String.Format(Properties.Resources.SplasherLoadingDashboardFile, Path.GetFileName(file));
					dashboards.Add(Dashboard.FromFile(file));
				}
			}
			return dashboards;
		}


		public static string GetStartupDirectory() {
			return _startupDirectory;
		}

		public static string GetMyMivaniaDocsDirectory() {
			return _myMivaniaDocsDirectory;
		}

		public static string GetAppDataDirectory() {
			return _appDataDirectory;
		}
	}
}
