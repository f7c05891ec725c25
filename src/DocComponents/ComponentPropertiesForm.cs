/*
 * Edits one component's title, description and settings in a modal dialog. The constructor copies
 * the two text properties into text boxes and stacks one generated control per setting in the
 * settings panel. OK writes the text boxes back and asks each text or masked-text setting control
 * to assign its value. If any assignment throws, the error is shown and the dialog stays open, so
 * the caller can treat DialogResult.OK as "every value was written". Cancel closes without writing
 * anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resources = DraveLin.Properties.Resources;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Dialog that edits the title, description and settings of a component.
	/// </summary>
	public class ComponentPropertiesForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private TextBox _descriptionTextBox;
		private Label _descriptionLabel;
		private TextBox _titleTextBox;
		private Label _titleLabel;
		private Label _settingsLabel;
		private Panel _settingsPanel;
		private Button _okButton;
		private Button _cancelButton;
		private Button _restoreButton;
		private ToolTip _toolTip1;
		private ComponentTextProperty _title;
		private ComponentTextProperty _description;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentPropertiesForm));
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._titleTextBox = new System.Windows.Forms.TextBox();
			this._titleLabel = new System.Windows.Forms.Label();
			this._settingsLabel = new System.Windows.Forms.Label();
			this._settingsPanel = new System.Windows.Forms.Panel();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._restoreButton = new System.Windows.Forms.Button();
			this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._descriptionTextBox.Name = "_descriptionTextBox";
			// 
			// _descriptionLabel
			// 
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _titleTextBox
			// 
			resources.ApplyResources(this._titleTextBox, "_titleTextBox");
			this._titleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._titleTextBox.Name = "_titleTextBox";
			// 
			// _titleLabel
			// 
			resources.ApplyResources(this._titleLabel, "_titleLabel");
			this._titleLabel.Name = "_titleLabel";
			// 
			// _settingsLabel
			// 
			resources.ApplyResources(this._settingsLabel, "_settingsLabel");
			this._settingsLabel.Name = "_settingsLabel";
			// 
			// _settingsPanel
			// 
			resources.ApplyResources(this._settingsPanel, "_settingsPanel");
			this._settingsPanel.BackColor = System.Drawing.SystemColors.Window;
			this._settingsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._settingsPanel.Name = "_settingsPanel";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// _restoreButton
			// 
			resources.ApplyResources(this._restoreButton, "_restoreButton");
			this._restoreButton.Name = "_restoreButton";
			this._restoreButton.UseVisualStyleBackColor = true;
			this._restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// ComponentPropertiesForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._restoreButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._settingsPanel);
			this.Controls.Add(this._settingsLabel);
			this.Controls.Add(this._descriptionTextBox);
			this.Controls.Add(this._descriptionLabel);
			this.Controls.Add(this._titleTextBox);
			this.Controls.Add(this._titleLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ComponentPropertiesForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		public ComponentPropertiesForm(
			string formTitle,
			ComponentTextProperty title,
			ComponentTextProperty description,
			ComponentProperty[] settings)
		{
			InitializeComponent();

			this.Icon = Resources.AppLogo;
			Text = formTitle;
			_title = title;
			_description = description;

			_titleTextBox.Text = _title.Value;
			_toolTip1.SetToolTip(_titleLabel, title.ToolTip);
			_toolTip1.SetToolTip(_titleTextBox, _title.ToolTip);
			_descriptionTextBox.Text = _description.Value;
			_toolTip1.SetToolTip(_descriptionLabel, _description.ToolTip);
			_toolTip1.SetToolTip(_descriptionTextBox, _description.ToolTip);

			// A null settings array leaves the panel empty. It is not treated as an error.
			if (null != settings)
			{
				// The controls are stacked with a 2-pixel gap, starting at 1. For example, heights
				// 20 and 24 give tops 1 and 23, and t ends at 49.
				int t = 1;
				foreach (ComponentProperty cp in settings)
				{
					ComponentPropertyControl pc =
						Utils.CreateComponentPropertyControl(cp, _toolTip1);
					pc.Top = t;
					pc.Left = 0;
					pc.Width = 360;
					// Right anchoring widens each control with the panel, and MinimumSize stops it
					// shrinking below 360.
					pc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
					pc.MinimumSize = new Size(360, 0);
					_settingsPanel.Controls.Add(pc);
					t += pc.Height + 2;
				}
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Title and description are assigned first. If a setting then throws, these two
				// stay assigned.
				_title.Value = _titleTextBox.Text;
				_description.Value = _descriptionTextBox.Text;
				foreach (Control c in _settingsPanel.Controls)
				{
					// Only text and masked-text controls write values back here; any other control
					// type in the panel is skipped.
					if (c is ComponentTextPropertyControl)
						((ComponentTextPropertyControl)c).AssignValue();
					else if (c is ComponentMaskedTextPropertyControl)
						((ComponentMaskedTextPropertyControl)c).AssignValue();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,
					Resources.MessageBoxTitle,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return;
			}
			// This line is reached only when every assignment above succeeded.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void restoreButton_Click(object sender, EventArgs e)
		{
			// Only the setting controls are reset. The title and description text boxes keep their
			// current text.
			foreach (Control c in _settingsPanel.Controls)
			{
				if (c is ComponentPropertyControl)
					((ComponentPropertyControl)c).RestoreDefaults();
			}
		}
	}
}
