/*
 * A modal theme picker. The constructor lists ThemeManager's theme names and selects the name
 * GetTheme returns for the active theme. OK, or a double-click on the list, copies the selection
 * into SelectedThemeName and closes with OK; Cancel closes through the button's DialogResult.
 */
using System;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Lists the themes ThemeManager knows, the active one selected. OK gives the chosen one as
	/// SelectedThemeName; Cancel leaves it null.
	/// </summary>
	public class ThemesForm : Form
	{
		private ListBox _themesListBox;
		private Button _okButton;
		private Button _cancelButton;
		private string _selectedThemeName;

		public ThemesForm(string activeThemeName)
		{
			InitializeComponent();
			Icon = DraveLin.Properties.Resources.AppLogo;
			_themesListBox.Items.AddRange(ThemeManager.ThemeNames);
			_themesListBox.SelectedItem = ThemeManager.GetTheme(activeThemeName).Name;
		}

		public string SelectedThemeName
		{
			get { return _selectedThemeName; }
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// This is null if nothing is selected.
			_selectedThemeName = (string)_themesListBox.SelectedItem;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			this._themesListBox = new System.Windows.Forms.ListBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _themesListBox
			// 
			this._themesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._themesListBox.Location = new System.Drawing.Point(12, 12);
			this._themesListBox.Name = "_themesListBox";
			this._themesListBox.Size = new System.Drawing.Size(260, 160);
			this._themesListBox.TabIndex = 0;
			this._themesListBox.DoubleClick += new System.EventHandler(this._okButton_Click);
			// 
			// _okButton
			// 
			this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._okButton.Location = new System.Drawing.Point(116, 184);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 1;
			this._okButton.Text = "OK";
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Location = new System.Drawing.Point(197, 184);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 2;
			this._cancelButton.Text = "Cancel";
			// 
			// ThemesForm
			// 
			this.AcceptButton = this._okButton;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(284, 219);
			this.Controls.Add(this._themesListBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ThemesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Themes";
			this.ResumeLayout(false);
		}
	}
}
