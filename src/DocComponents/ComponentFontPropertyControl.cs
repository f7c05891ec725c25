using System;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Editor row for a ComponentFontProperty: the font and a change panel that opens a font
	/// dialog. The property's Value is written when the dialog returns OK.
	/// </summary>
	public class ComponentFontPropertyControl : ComponentPropertyControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Panel _dataPanel;
		private System.Windows.Forms.TextBox _fontNameTextBox;
		private System.Windows.Forms.Panel _changePanel;
		private ComponentFontProperty _fontProperty;

		public ComponentFontPropertyControl()
		{
			InitializeComponent();
		}

		public ComponentFontPropertyControl(ComponentFontProperty fontProperty, ToolTip toolTip)
		{
			InitializeComponent();

			_fontProperty = fontProperty;
			_nameLabel.Text = fontProperty.Label;
			ShowFont();

			toolTip.SetToolTip(_nameLabel, _fontProperty.ToolTip);
			toolTip.SetToolTip(_fontNameTextBox, _fontProperty.ToolTip);
		}

		public override void RestoreDefaults()
		{
			_fontProperty.Value = null;
			ShowFont();
		}

		private void ShowFont()
		{
			// An unset value shows the default font, but the property itself stays unset.
			_fontNameTextBox.Text = _fontProperty.ToString();
		}

		private void _changePanel_MouseClick(object sender, MouseEventArgs e)
		{
			using (FontDialog fd = new FontDialog())
			{
				fd.Font = _fontProperty.Value ?? _fontProperty.DefaultValue;
				if (fd.ShowDialog() == DialogResult.OK)
				{
					_fontProperty.Value = fd.Font;
					ShowFont();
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
			this._fontNameTextBox = new System.Windows.Forms.TextBox();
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
			this._nameLabel.Text = "Font:";
			this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _dataPanel
			// 
			this._dataPanel.Controls.Add(this._fontNameTextBox);
			this._dataPanel.Controls.Add(this._changePanel);
			this._dataPanel.Location = new System.Drawing.Point(125, 0);
			this._dataPanel.Name = "_dataPanel";
			this._dataPanel.Size = new System.Drawing.Size(175, 20);
			this._dataPanel.TabIndex = 1;
			// 
			// _fontNameTextBox
			// 
			this._fontNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._fontNameTextBox.BackColor = System.Drawing.SystemColors.Window;
			this._fontNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._fontNameTextBox.Location = new System.Drawing.Point(0, 4);
			this._fontNameTextBox.Name = "_fontNameTextBox";
			this._fontNameTextBox.ReadOnly = true;
			this._fontNameTextBox.Size = new System.Drawing.Size(145, 14);
			this._fontNameTextBox.TabIndex = 0;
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
			// ComponentFontPropertyControl
			// 
			this.Controls.Add(this._dataPanel);
			this.Controls.Add(this._nameLabel);
			this.Name = "ComponentFontPropertyControl";
			this.Size = new System.Drawing.Size(300, 22);
			this._dataPanel.ResumeLayout(false);
			this._dataPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
