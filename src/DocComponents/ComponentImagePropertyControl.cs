using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Editor row for a ComponentImageProperty: the image file name and a change panel that opens
	/// a file dialog. The property's Value is written when the dialog returns OK.
	/// </summary>
	public class ComponentImagePropertyControl : ComponentPropertyControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Panel _dataPanel;
		private System.Windows.Forms.TextBox _fileNameTextBox;
		private System.Windows.Forms.Panel _changePanel;
		private ComponentImageProperty _imageProperty;

		public ComponentImagePropertyControl()
		{
			InitializeComponent();
		}

		public ComponentImagePropertyControl(ComponentImageProperty imageProperty, ToolTip toolTip)
		{
			InitializeComponent();

			_imageProperty = imageProperty;
			_nameLabel.Text = imageProperty.Label;
			ShowFileName();

			toolTip.SetToolTip(_nameLabel, _imageProperty.ToolTip);
			toolTip.SetToolTip(_fileNameTextBox, _imageProperty.ToolTip);
		}

		public override void RestoreDefaults()
		{
			_imageProperty.Value = null;
			ShowFileName();
		}

		private void ShowFileName()
		{
			// An unset value shows the default file, but the property itself stays unset.
			string fileName = _imageProperty.Value ?? _imageProperty.DefaultValue;
			_fileNameTextBox.Text = string.IsNullOrEmpty(fileName) ? "(none)" : Path.GetFileName(fileName);
		}

		private void _changePanel_MouseClick(object sender, MouseEventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = "Images|*.png;*.gif;*.jpg;*.jpeg;*.bmp;*.ico|All Files|*";
				ofd.FileName = _imageProperty.Value ?? "";
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					_imageProperty.Value = ofd.FileName;
					ShowFileName();
				}
			}
		}

		private void _changePanel_MouseEnter(object sender, EventArgs e)
		{
			_changePanel.BackColor = System.Drawing.Color.Orange;
		}

		private void _changePanel_MouseLeave(object sender, EventArgs e)
		{
			_changePanel.BackColor = SystemColors.Window;
		}

		protected override void OnResize(EventArgs e)
		{
			_nameLabel.Width = (int)(Width * 0.4);
			_dataPanel.Left = _nameLabel.Width + 5;
			_dataPanel.Width = Width - _dataPanel.Left - 1;

			base.OnResize(e);
		}

		private void InitializeComponent()
		{
			this._nameLabel = new System.Windows.Forms.Label();
			this._dataPanel = new System.Windows.Forms.Panel();
			this._fileNameTextBox = new System.Windows.Forms.TextBox();
			this._changePanel = new System.Windows.Forms.Panel();
			this._dataPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			this._nameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._nameLabel.Location = new System.Drawing.Point(0, 0);
			this._nameLabel.Name = "_nameLabel";
			this._nameLabel.Size = new System.Drawing.Size(120, 22);
			this._nameLabel.TabIndex = 0;
			this._nameLabel.Text = "Image:";
			this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _dataPanel
			// 
			this._dataPanel.Controls.Add(this._fileNameTextBox);
			this._dataPanel.Controls.Add(this._changePanel);
			this._dataPanel.Location = new System.Drawing.Point(125, 0);
			this._dataPanel.Name = "_dataPanel";
			this._dataPanel.Size = new System.Drawing.Size(175, 20);
			this._dataPanel.TabIndex = 1;
			// 
			// _fileNameTextBox
			// 
			this._fileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._fileNameTextBox.BackColor = System.Drawing.SystemColors.Window;
			this._fileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._fileNameTextBox.Location = new System.Drawing.Point(0, 4);
			this._fileNameTextBox.Name = "_fileNameTextBox";
			this._fileNameTextBox.ReadOnly = true;
			this._fileNameTextBox.Size = new System.Drawing.Size(145, 14);
			this._fileNameTextBox.TabIndex = 0;
			// 
			// _changePanel
			// 
			this._changePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._changePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._changePanel.Location = new System.Drawing.Point(150, 3);
			this._changePanel.Name = "_changePanel";
			this._changePanel.Size = new System.Drawing.Size(24, 16);
			this._changePanel.TabIndex = 1;
			this._changePanel.MouseLeave += new System.EventHandler(this._changePanel_MouseLeave);
			this._changePanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this._changePanel_MouseClick);
			this._changePanel.MouseEnter += new System.EventHandler(this._changePanel_MouseEnter);
			// 
			// ComponentImagePropertyControl
			// 
			this.Controls.Add(this._dataPanel);
			this.Controls.Add(this._nameLabel);
			this.Name = "ComponentImagePropertyControl";
			this.Size = new System.Drawing.Size(300, 22);
			this._dataPanel.ResumeLayout(false);
			this._dataPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
