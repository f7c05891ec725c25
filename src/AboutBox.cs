/*
 * A fixed-size about dialog showing the logo, the product name and the running assembly's version;
 * its single OK button is both the accept and the cancel button, so Enter and Escape both close
 * it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DraveLin
{
	/// <summary>
	/// The program's name, version and logo.
	/// </summary>
	public class AboutBox : Form
	{
		private PictureBox _logoPictureBox;
		private Label _productLabel;
		private Label _versionLabel;
		private Button _okButton;

		public AboutBox()
		{
			InitializeComponent();
			Icon = Properties.Resources.AppLogo;
			_logoPictureBox.Image = Properties.Resources.MivaniaLogo;
			Assembly assembly = Assembly.GetExecutingAssembly();
			_productLabel.Text = "Mivania Dashboard";
			_versionLabel.Text = "Version " + assembly.GetName().Version;
			Text = "About " + _productLabel.Text;
		}

		private void InitializeComponent()
		{
			this._logoPictureBox = new System.Windows.Forms.PictureBox();
			this._productLabel = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._logoPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _logoPictureBox
			// 
			this._logoPictureBox.Location = new System.Drawing.Point(12, 12);
			this._logoPictureBox.Name = "_logoPictureBox";
			this._logoPictureBox.Size = new System.Drawing.Size(96, 96);
			this._logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this._logoPictureBox.TabIndex = 0;
			this._logoPictureBox.TabStop = false;
			// 
			// _productLabel
			// 
			this._productLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this._productLabel.Location = new System.Drawing.Point(120, 24);
			this._productLabel.Name = "_productLabel";
			this._productLabel.Size = new System.Drawing.Size(220, 24);
			this._productLabel.TabIndex = 1;
			// 
			// _versionLabel
			// 
			this._versionLabel.Location = new System.Drawing.Point(120, 56);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new System.Drawing.Size(220, 20);
			this._versionLabel.TabIndex = 2;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Location = new System.Drawing.Point(265, 120);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 3;
			this._okButton.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this._okButton;
			this.CancelButton = this._okButton;
			this.ClientSize = new System.Drawing.Size(352, 155);
			this.Controls.Add(this._logoPictureBox);
			this.Controls.Add(this._productLabel);
			this.Controls.Add(this._versionLabel);
			this.Controls.Add(this._okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this._logoPictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
