/*
 * Hosts each dashboard as a DashboardDoc document in a DockManager and drives the File, Options
 * and Help menus around them. The constructor keeps the startup dashboards, and MainForm_Load
 * shows them, restores the last active one, builds the recent-file menu and refreshes the active
 * dashboard's data. Open, recent-file and save handlers share one rule: a path already open,
 * compared case-insensitively, is activated rather than loaded twice. On closing, the open file
 * paths and active title are written to UserSettings, and then every document is closed. If any
 * document is still open afterwards, the exit is cancelled.
 */
namespace DraveLin {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using DraveLin.Common;
    using DraveLin.DocComponents;
    using DraveLin.DocManager;

    public partial class MainForm: Form {
        /// <summary>
        /// The list is held by reference, so MainForm_Load's Clear also empties the caller's list
        /// once the dashboards have been shown.
        /// </summary>
        public MainForm(List<Dashboard> dashboards) {
            this.InitializeComponent();

            this.Icon = Properties.Resources.AppLogo;

            // These subscribe to process-wide static events, so each MainForm constructed adds
            // another pair of handlers.
            this.SetupExceptionHandlers();

            _dashboards = dashboards;
        }

        /// <summary>
        /// Application.ThreadException covers exceptions thrown on the UI message loop, and
        /// AppDomain.UnhandledException covers other threads.
        /// </summary>
        private void SetupExceptionHandlers() {
            //set up event handlers to catch any unhandled exceptions            
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.OnUnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(this.OnThreadException);
        }

        private void OnThreadException(object sender, ThreadExceptionEventArgs e) {
            MivaniaUtils.ShowErrorMessage(this.GetType(), "OnThreadException", e.Exception);
        }

        /// <summary>
        /// ThreadAbortException is matched by type name and ignored. Any other exception is
        /// marshalled with Invoke so the error message is raised on the form's UI thread through
        /// OnThreadException.
        /// </summary>
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            if(e.ExceptionObject.GetType().Name == typeof(ThreadAbortException).Name) {
                return;
            }

            this.Invoke(new ThreadExceptionEventHandler(this.OnThreadException), new object[] { sender, new ThreadExceptionEventArgs((Exception)e.ExceptionObject) });
        }

        private void MainForm_Load(object sender, EventArgs e) {
            try {
                LogForm logForm = null;
                foreach(string s in Environment.GetCommandLineArgs()) {
                    // The "/viewlogs" switch is matched trimmed and case-insensitively. It creates
                    // the log window, which records from then on, before any dashboard loads; the
                    // window is shown once the splash is closed.
                    if(!string.IsNullOrEmpty(s) && s.Trim().ToLower() == "/viewlogs") {
                        logForm = new LogForm();
                        break;
                    }
                }

                // Each startup dashboard gets its own document, and the splash screen shows its
                // title while it loads.
                foreach(Dashboard dashboard in _dashboards) {
                    Splasher.Status = string.Format(Properties.Resources.SplasherLoadingDashboardForm, dashboard.Title);
                    DashboardDoc doc = new DashboardDoc(dashboard);
                    doc.Show(this._dockManager1);
                }
                // The startup list is only needed once, so it is emptied and released after the
                // documents exist.
                this._dashboards.Clear();
                this._dashboards = null;

                Splasher.Status = Properties.Resources.SplasherPrepareActiveDocAndMenu;

                // The saved title is matched exactly against document text. If several documents
                // share the title, the first one in Documents wins. Nothing is activated when the
                // title is null or not found.
                string activeDashboardTitle = UserSettings.GetInstance().ActiveDashboardTitle;
                if(activeDashboardTitle != null) {
                    Content content = this.FindContent(activeDashboardTitle);
                    if(content != null) {
                        content.Activate();
                    }
                }

                // Null adds no entry; the menu is simply rebuilt from the stored list.
                this.BuildRecentFileList(null);

                // DoEvents lets pending window messages run so ActiveDocument reflects the
                // documents just shown. Only that active dashboard's data is refreshed here.
                Application.DoEvents();
                DashboardDoc activeDoc = (DashboardDoc)this._dockManager1.ActiveDocument;
                if(activeDoc != null) {
                    activeDoc.DashboardView.Dashboard.RefreshData();
                }

                this.Activate();

                // The splash closes only after the main form is activated. A log window requested
                // on the command line appears after that.
                Splasher.Close();
                if(logForm != null) {
                    logForm.Show();
                }

            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "MainForm_Load", ex);
            }
        }

        private void fileExitMenu_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// The handler picks the first free "DashboardN" name, comparing against document text. For
        /// example, with Dashboard1 and Dashboard2 open, the loop passes n=1 and n=2 and settles on
        /// Dashboard3.
        /// </summary>
        private void _fileNewDashboardMenu_Click(object sender, EventArgs e) {
            try {
                //find a unique name
                int n = 1;
                string name = "Dashboard" + n.ToString();
                while(FindContent(name) != null) {
                    n++;
                    name = "Dashboard" + n.ToString();
                }

                DashboardDoc doc = new DashboardDoc(new Dashboard(name));
                doc.Show(this._dockManager1);
            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "_fileNewDashboardMenu_Click", ex);
            }
        }

        /// <summary>
        /// Nothing happens when no dashboard is active.
        /// </summary>
        private void _fileNewNookMenu_Click(object sender, EventArgs e) {
            try {
                DashboardDoc currDoc = (DashboardDoc)this._dockManager1.ActiveDocument;
                if(currDoc == null) {
                    return;
                }

                Nook nook = new Nook();
                // Bounds are converted from pixels to the view's normalized coordinates, starting
                // at 10,10 with a size of 256x256. An edge past 1.0 is shifted back, so a right
                // edge of 1.2 is offset by -0.2 and lands at 1.0.
                RectangleF bounds = new RectangleF(currDoc.DashboardView.NormalizePoint(new Point(10, 10)), currDoc.DashboardView.NormalizeSize(new Size(256, 256)));
                if(bounds.Right > 1.0F) {
                    bounds.Offset(1.0F - bounds.Right, 0);
                }
                if(bounds.Bottom > 1.0F) {
                    bounds.Offset(0, 1.0F - bounds.Bottom);
                }
                nook.Bounds = bounds;
                currDoc.DashboardView.Dashboard.Nooks.Add(nook);
            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "_fileNewNookMenu_Click", ex);
            }
        }

        /// <summary>
        /// Returns the first document whose Text equals the title exactly, case-sensitively, or
        /// null when none matches.
        /// </summary>
        private Content FindContent(string dashboardTitle) {
            Content[] contents = this._dockManager1.Documents;
            foreach(Content doc in contents) {
                if(doc.Text == dashboardTitle) {
                    return doc;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on mouse down, before the drop-down opens, so Save, Save As, Properties and Close
        /// are greyed out when no dashboard is active.
        /// </summary>
        private void _fileMenu_MouseDown(object sender, MouseEventArgs e) {
            DashboardDoc doc = (DashboardDoc)this._dockManager1.ActiveDocument;
            bool enable = doc != null;
            this._fileSaveMenu.Enabled = enable;
            this._fileSaveAsMenu.Enabled = enable;
            this._filePropertiesMenu.Enabled = enable;
            this._fileCloseMenu.Enabled = enable;
        }

        private void _fileSaveMenu_Click(object sender, EventArgs e) {
            this.SaveDashboard((DashboardDoc)this._dockManager1.ActiveDocument, false, false);
        }

        private void _fileSaveAsMenu_Click(object sender, EventArgs e) {
            this.SaveDashboard((DashboardDoc)this._dockManager1.ActiveDocument, true, false);
        }

        private void _optionsViewLogMenu_Click(object sender, EventArgs e) {
            LogForm form = new LogForm();
            form.Show();
        }

        /// <summary>
        /// Stops at the first dashboard whose save returns false, such as when the dialog is
        /// cancelled or an error occurs. Later dashboards are then left unsaved.
        /// </summary>
        private void _fileSaveAllMenu_Click(object sender, EventArgs e) {
            foreach(DashboardDoc dashboardDoc in this._dockManager1.Contents) {
                if(!this.SaveDashboard(dashboardDoc, false, false)) {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true when the caller may proceed, meaning the dashboard was saved or the user
        /// declined to save while closing. Returns false for a null document, a cancel or an error.
        /// A dialog appears only when there is no saved path or saveAs is set; otherwise the known
        /// path is written directly.
        /// </summary>
        private bool SaveDashboard(DashboardDoc doc, bool saveAs, bool isClosing) {
            if(doc == null) {
                return false;
            }

            try {
                Dashboard dashboard = doc.DashboardView.Dashboard;

                string filePath = dashboard.SavedFilePath;
                if((filePath == null) || saveAs) {
                    // When closing, the user is asked first. No skips saving but still returns
                    // true, Cancel returns false, and Yes continues to the file dialog.
                    if(isClosing) {
                        DialogResult confirmDr = MessageBox.Show(Properties.Resources.DashboardConfirmSave,
                            Properties.Resources.MessageBoxTitle,
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question);
                        if(confirmDr == DialogResult.No) {
                            return true;
                        }

                        if(confirmDr == DialogResult.Cancel) {
                            return false;
                        }
                    }

                    using(SaveFileDialog sfd = new SaveFileDialog()) {
                        sfd.Title = string.Format(Properties.Resources.SaveDashboardDialogTitle, dashboard.Title);
                        sfd.DefaultExt = Program.DASHBOARD_FILE_EXTENSION;
                        sfd.Filter = Properties.Resources.SaveDashboardDialogFilter;
                        if(filePath == null) {
                            // The default name is the dashboard title in the user's documents folder,
                            // with underscores for characters a file name cannot hold. DefaultExt adds
                            // ".dash" when the user types no extension.
                            sfd.FileName = System.IO.Path.Combine(Program.GetMyMivaniaDocsDirectory(), string.Join("_", dashboard.Title.Split(System.IO.Path.GetInvalidFileNameChars())));
                        } else {
                            sfd.FileName = filePath;
                        }
                        sfd.OverwritePrompt = true;
                        // Cancelling the dialog saves nothing and reports false, which stops Save
                        // All.
                        if(sfd.ShowDialog() == DialogResult.Cancel) {
                            return false;
                        }
                        filePath = sfd.FileName;
                    }
                }

                // The wait cursor covers only the write itself.
                using(new WaitCursor()) {
                    dashboard.Save(filePath);
                }

                return true;
            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "SaveDashboard", ex);
                return false;
            }
        }

        /// <summary>
        /// The dialog allows one file only, and that file must exist.
        /// </summary>
        private void _fileOpenMenu_Click(object sender, EventArgs e) {
            try {
                using(OpenFileDialog ofd = new OpenFileDialog()) {
                    ofd.Title = Properties.Resources.OpenFileDialogTitle;
                    ofd.Filter = Properties.Resources.OpenFileDialogFilter;
                    ofd.Multiselect = false;
                    ofd.ShowReadOnly = true;
                    ofd.CheckFileExists = true;
                    if(ofd.ShowDialog() == DialogResult.Cancel) {
                        return;
                    }

                    // Any path ending in the nook extension, in any case, is loaded as a single panel
                    // into the active dashboard. A new dashboard is created if none is open.
                    if(ofd.FileName.ToLower().EndsWith(Program.NOOK_FILE_EXTENSION)) {
                        DashboardDoc doc = (DashboardDoc)this._dockManager1.ActiveDocument;
                        if(doc == null) {
                            doc = new DashboardDoc(new Dashboard("Dashboard1"));
                            doc.Show(this._dockManager1);
                        }

                        // A loaded nook file does not touch the recent-file list.
                        Nook nook = Nook.FromFile(ofd.FileName);
                        doc.DashboardView.Dashboard.Nooks.Add(nook);
                    } else {
                        // Paths are compared case-insensitively. An already open dashboard is
                        // brought to the front and returned early, which skips the data refresh
                        // below.
                        foreach(DashboardDoc doc in this._dockManager1.Contents) {
                            if(doc.DashboardView.Dashboard.SavedFilePath != null && doc.DashboardView.Dashboard.SavedFilePath.ToLower() == ofd.FileName.ToLower()) {
                                doc.ContentWindow.ActiveContent = doc;
                                return;
                            }
                        }

                        Dashboard dashboard = Dashboard.FromFile(ofd.FileName);
                        DashboardDoc doc2 = new DashboardDoc(dashboard);
                        doc2.Show(this._dockManager1);

                        // Only a newly loaded dashboard file is moved to the top of the recent
                        // list.
                        this.BuildRecentFileList(ofd.FileName);
                    }

                    // DoEvents lets the new document become active before its data is refreshed.
                    Application.DoEvents();
                    DashboardDoc activeDoc = (DashboardDoc)this._dockManager1.ActiveDocument;
                    if(activeDoc != null) {
                        activeDoc.DashboardView.Dashboard.RefreshData();
                    }
                }
            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "_fileOpenMenu_Click", ex);
            }
        }

        /// <summary>
        /// LoadedDashboards is rebuilt from scratch on every close, so it lists only dashboards
        /// open at this exit. The active title and list are saved before any document is closed.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            try {
                UserSettings userSettings = UserSettings.GetInstance();
                userSettings.LoadedDashboards.Clear();

                foreach(DashboardDoc doc in this._dockManager1.Documents) {
                    // A never-saved dashboard is recorded below, once it is saved while closing.
                    if(doc.DashboardView.Dashboard.SavedFilePath != null) {
                        userSettings.LoadedDashboards.Add(doc.DashboardView.Dashboard.SavedFilePath);
                    }
                }

                if(this._dockManager1.ActiveDocument != null) {
                    userSettings.ActiveDashboardTitle = ((DashboardDoc)this._dockManager1.ActiveDocument).DashboardView.Dashboard.Title;
                }

                UserSettings.Save();

                // Closing a document changes Contents, so the loop walks a snapshot copy instead
                // of the live collection.
                ArrayList docList = new ArrayList(this._dockManager1.Contents);
                while(docList.Count > 0) {
                    DashboardDoc doc = (DashboardDoc)docList[0];
                    Dashboard dashboard = doc.DashboardView.Dashboard;
                    bool neverSaved = dashboard.SavedFilePath == null;
                    doc.Close();
                    // A dashboard that gained a path while closing is appended, and settings are
                    // saved again so that path is kept.
                    if(neverSaved && dashboard.SavedFilePath != null) {
                        userSettings.LoadedDashboards.Add(dashboard.SavedFilePath);
                        UserSettings.Save();
                    }
                    docList.RemoveAt(0);
                }

                // A document still open after the loop means its close did not finish, so the exit
                // is cancelled.
                if(this._dockManager1.Contents.Count > 0) {
                    e.Cancel = true;
                    return;
                }

            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "MainForm_FormClosing", ex);
            }

            // Also reached after an exception was reported, so an error during closing does not
            // stop the form from closing.
            e.Cancel = false;
        }

        private void _filePropertiesMenu_Click(object sender, EventArgs e) {
            if(this._dockManager1.ActiveDocument != null) {
                DashboardView dashboardView = ((DashboardDoc)this._dockManager1.ActiveDocument).DashboardView;
                dashboardView.EditProperties();
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. A known path moves to the front. A new path is
        /// inserted at the front, and the list is trimmed to five. Example: [a,b,c,d,e] plus f
        /// gives [f,a,b,c,d], while reopening c gives [c,a,b,d,e].
        /// </summary>
        private void BuildRecentFileList(string fileName) {
            UserSettings userSettings = UserSettings.GetInstance();
            StringCollection recentFileList = userSettings.RecentlyOpennedFileList;
            if(recentFileList == null) {
                userSettings.RecentlyOpennedFileList = new StringCollection();
                recentFileList = userSettings.RecentlyOpennedFileList;
            }

            if(!string.IsNullOrEmpty(fileName)) {
                bool found = false;
                foreach(string file in recentFileList) {
                    if(file == fileName) {
                        found = true;
                        // Remove changes the collection being enumerated, so the loop must break
                        // right after the move.
                        recentFileList.Remove(file);
                        recentFileList.Insert(0, file);
                        break;
                    }
                }

                if(!found) {
                    recentFileList.Insert(0, fileName);
                    while(recentFileList.Count > 5) {
                        recentFileList.RemoveAt(5);
                    }
                }
            }

            // The menu is rebuilt from the collection on every call. Each item's text is the full
            // path, which _fileRecentMenu_Click reads back.
            this._fileRecentMenu.DropDownItems.Clear();
            foreach(string recentFile in recentFileList) {
                this._fileRecentMenu.DropDownItems.Add(recentFile, null, new EventHandler(this._fileRecentMenu_Click));
            }
        }

        /// <summary>
        /// The clicked item's text is the file path. An already open dashboard is activated, and
        /// otherwise the file is loaded and shown. The recent list order is not changed here.
        /// </summary>
        private void _fileRecentMenu_Click(object sender, EventArgs e) {
            try {
                using(new WaitCursor()) {
                    ToolStripItem item = (ToolStripItem)sender;
                    string fileName = item.Text;

                    foreach(DashboardDoc doc in this._dockManager1.Contents) {
                        if(doc.DashboardView.Dashboard.SavedFilePath != null && doc.DashboardView.Dashboard.SavedFilePath.ToLower() == fileName.ToLower()) {
                            doc.ContentWindow.ActiveContent = doc;
                            return;
                        }
                    }

                    Dashboard dashboard = Dashboard.FromFile(fileName);
                    DashboardDoc doc2 = new DashboardDoc(dashboard);
                    doc2.Show(this._dockManager1);

                    Application.DoEvents();
                    DashboardDoc activeDoc = (DashboardDoc)this._dockManager1.ActiveDocument;
                    if(activeDoc != null) {
                        activeDoc.DashboardView.Dashboard.RefreshData();
                    }
                }
            } catch(Exception ex) {
                MivaniaUtils.ShowErrorMessage(this.GetType(), "_fileRecentMenu_Click", ex);
            }
        }

        private void _helpAboutMenu_Click(object sender, EventArgs e) {
            using(AboutBox form = new AboutBox()) {
                form.ShowDialog();
            }
        }

        private void _fileCloseMenu_Click(object sender, EventArgs e) {
            if(this._dockManager1.ActiveDocument != null) {
                this._dockManager1.ActiveDocument.Close();
            }
        }

        /// <summary>
        /// A wakeup message, sent when another instance starts, restores a minimized window and
        /// brings this one to the front. The message is still passed to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if(m.Msg == SingleInstanceChecker.WakeupMessage) {
                if(WindowState == FormWindowState.Minimized) {
                    this.Visible = true;
                    WindowState = FormWindowState.Normal;
                }
                Activate();
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Each Help link opens its page through the shell's default handler for the address.
        /// </summary>
        private void _helpTutorialMenu_Click(object sender, EventArgs e) {
            System.Diagnostics.Process.Start("http://www.dashboard-help.example/Tutorials.aspx");
        }

        private void _helpFaqMenu_Click(object sender, EventArgs e) {
            System.Diagnostics.Process.Start("http://www.dashboard-help.example/Faq.aspx");
        }

        private void _helpLicenceMenu_Click(object sender, EventArgs e) {
            System.Diagnostics.Process.Start("http://www.dashboard-help.example/License.aspx");
        }

        private void _helpSupportMenu_Click(object sender, EventArgs e) {
            System.Diagnostics.Process.Start("http://www.dashboard-help.example/Forums.aspx");
        }

        private void _helpHomeMenu_Click(object sender, EventArgs e) {
            System.Diagnostics.Process.Start("http://www.dashboard-help.example");
        }

    }
}
