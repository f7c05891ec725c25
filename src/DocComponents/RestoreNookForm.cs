using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Shown when the nook designer's changes are discarded: puts the nook back as the backup
	/// describes, in place, so the views of the nook follow, then closes.
	/// </summary>
	public class RestoreNookForm : Form
	{
		private Label _messageLabel;
		private readonly Nook _nook;
		private readonly string _backupXml;
		private readonly bool _wasDashboardDirty;

		public RestoreNookForm(Nook nook, string backupXml, bool wasDashboardDirty)
		{
			InitializeComponent();
			_nook = nook;
			_backupXml = backupXml;
			_wasDashboardDirty = wasDashboardDirty;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			using (new WaitCursor())
			{
				Restore();
			}
			Close();
		}

		/// <summary>
		/// Replaces the nook's contents and properties with those of the backup.
		/// </summary>
		private void Restore()
		{
			Nook backup = Nook.FromString(_backupXml);
			_nook.Connectors.Clear();
			foreach (FeedComponent component in new List<FeedComponent>(_nook.Components))
			{
				_nook.Components.Remove(component);
				component.Dispose();
			}
			foreach (FeedComponent component in new List<FeedComponent>(backup.Components))
			{
				backup.Components.Remove(component);
				_nook.Components.Add(component);
			}
			foreach (Connector connector in backup.Connectors)
				_nook.Connectors.Add(connector);
			_nook.Title = backup.Title;
			_nook.Description = backup.Description;
			_nook.Bounds = backup.Bounds;
			_nook.CopyProperties(backup);
			if (_nook.Owner != null)
				_nook.Owner.IsDirty = _wasDashboardDirty;
			// The restored components are fresh copies that hold no data yet.
			_nook.RefreshData();
		}

		private void InitializeComponent()
		{
			this._messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _messageLabel
			// 
			this._messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.TabIndex = 0;
			this._messageLabel.Text = "Restoring the nook...";
			this._messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// RestoreNookForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 60);
			this.ControlBox = false;
			this.Controls.Add(this._messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "RestoreNookForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mivania";
			this.ResumeLayout(false);
		}
	}
}
