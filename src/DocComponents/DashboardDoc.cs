/*
 * Shows one Dashboard as a dockable document and keeps the window's title, colours and font in
 * step with it through the dashboard's Changed event. Closing the window runs SaveDashboard first.
 * If the user cancels or the save fails, the close is cancelled; otherwise the dashboard is
 * disposed. Dispose unsubscribes from Changed and detaches the dashboard from the view.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DraveLin.Properties;
using DraveLin.Common;
using Resources = DraveLin.Properties.Resources;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Displays and helps to edit a dashboard document.
	/// </summary>
	public class DashboardDoc : DraveLin.DocManager.Content
	{
		private DashboardView _dashboardView1;

		/// <summary>
		/// Gets the inner dashboard view control.
		/// </summary>
		public DashboardView DashboardView
		{
			get { return _dashboardView1; }
		}


		public DashboardDoc(Dashboard dashboard)
		{
			InitializeComponent();
			dashboard.Changed += new EventHandler(dashboard_Changed);
			_dashboardView1.Dashboard = dashboard;
			// This must come after the view receives the dashboard, because the handler reads it
			// from the view.
			dashboard_Changed(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (_dashboardView1 != null)
				if (_dashboardView1.Dashboard != null)
				{ 
					// Removal works with a new delegate because delegates compare equal by target
					// and method.
					_dashboardView1.Dashboard.Changed -= new EventHandler(dashboard_Changed);
					_dashboardView1.Dashboard = null;
				}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._dashboardView1 = new DraveLin.DocComponents.DashboardView();
			this.SuspendLayout();
			// 
			// _dashboardView1
			// 
			this._dashboardView1.AllowDrop = true;
			this._dashboardView1.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this._dashboardView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dashboardView1.Location = new System.Drawing.Point(0, 0);
			this._dashboardView1.Name = "_dashboardView1";
			this._dashboardView1.Size = new System.Drawing.Size(292, 273);
			this._dashboardView1.TabIndex = 0;
			// 
			// DashboardDoc
			// 
			this.AllowedStates = DraveLin.DocManager.ContentStates.DockLeft | DraveLin.DocManager.ContentStates.DockRight
				 | DraveLin.DocManager.ContentStates.DockTop | DraveLin.DocManager.ContentStates.DockBottom
				 | DraveLin.DocManager.ContentStates.Document;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this._dashboardView1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DashboardDoc";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DashboardDoc_FormClosing);
			this.ResumeLayout(false);

		}

		private void dashboard_Changed(object sender, EventArgs e)
		{
			Dashboard dashboard = _dashboardView1.Dashboard;
			this.Text = dashboard.Title;
			BackColor = dashboard.BackgroundColor;
			ForeColor = dashboard.ForegroundColor;
			Font = dashboard.Font;
		}

		private void DashboardDoc_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!SaveDashboard())
			{
				e.Cancel = true;
				return;
			}
			// The dashboard is disposed only once saving succeeded or the user declined to save.
			if (_dashboardView1.Dashboard != null)
				_dashboardView1.Dashboard.Dispose();
			e.Cancel = false;
		}

		private bool SaveDashboard()
		{
			try
			{
				Dashboard dashboard = _dashboardView1.Dashboard;
				string savedFilePath = dashboard.SavedFilePath;
				// Only a dashboard with no saved path prompts the user. No closes without saving,
				// Cancel keeps the window open, and Yes opens the save dialog. A dashboard that
				// already has a path is saved straight back to it.
				if (null == savedFilePath)
				{
					DialogResult save = MessageBox.Show(Resources.DashboardConfirmSave,
						Resources.MessageBoxTitle,
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question);

					if (DialogResult.No == save)
					{
						return true;
					}
					else if (DialogResult.Cancel == save)
					{
						return false;
					}
					using (SaveFileDialog sfd = new SaveFileDialog())
					{
						sfd.Title = string.Format(
							Resources.SaveDashboardDialogTitle, dashboard.Title);
						sfd.DefaultExt = Program.DASHBOARD_FILE_EXTENSION;
						sfd.Filter = Resources.SaveDashboardDialogFilter;
						// Characters a file name cannot hold become underscores in the proposed name.
						if (null == savedFilePath)
							sfd.FileName = Path.Combine(Program.GetMyMivaniaDocsDirectory(), string.Join("_", dashboard.Title.Split(Path.GetInvalidFileNameChars())));
						else
							sfd.FileName = savedFilePath;
						sfd.OverwritePrompt = true;
						// Cancelling the file dialog keeps the window open.
						if (DialogResult.Cancel == sfd.ShowDialog())
							return false;
						savedFilePath = sfd.FileName;
					}
				}

				using (new WaitCursor())
				{
					dashboard.Save(savedFilePath);
				}

				return true;
			}
			catch (Exception err)
			{
				// Any failure is reported here, and returning false keeps the window open.
				MivaniaUtils.ShowErrorMessage(GetType(), "SaveDashboard", err);
				return false;
			}
		}

	}
}
