/*
 * Base row for properties edited in a dialog. Subclasses supply ValueText and ChangeValue; Bind
 * fills in the label and tooltips and shows the current value. A click on the change panel calls
 * ChangeValue and refreshes the read-only text only when that call reports a change, so a
 * cancelled dialog leaves the old text. The change panel turns orange while the mouse is over it.
 * On resize the label takes 40% of the width and the value panel the rest, after a 5-pixel gap and
 * 1 pixel kept at the right edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Editor row for a property changed through a dialog: the label, the value as text and a
	/// change panel that opens the dialog. The row writes the property's Value itself when the
	/// dialog returns OK.
	/// </summary>
	public abstract class ComponentDialogPropertyControl : ComponentPropertyControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.Panel _dataPanel;
		private System.Windows.Forms.TextBox _valueTextBox;
		private System.Windows.Forms.Panel _changePanel;

		protected ComponentDialogPropertyControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the label, tooltip and value of the property.
		/// </summary>
		protected void Bind(string label, string toolTipText, ToolTip toolTip)
		{
			_nameLabel.Text = label;
			toolTip.SetToolTip(_nameLabel, toolTipText);
			toolTip.SetToolTip(_valueTextBox, toolTipText);
			ShowValue();
		}

		protected void ShowValue()
		{
			_valueTextBox.Text = ValueText;
		}

		/// <summary>
		/// The value as the row shows it.
		/// </summary>
		protected abstract string ValueText { get; }

		/// <summary>
		/// Opens the dialog and writes the property's Value on OK; returns whether it did.
		/// </summary>
		protected abstract bool ChangeValue();

		private void _changePanel_MouseClick(object sender, MouseEventArgs e)
		{
			if (ChangeValue())
				ShowValue();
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
			// For example, a width of 300 gives a 120-pixel label, a panel left of 125 and a panel
			// width of 174.
			_nameLabel.Width = (int)(Width * 0.4);
			_dataPanel.Left = _nameLabel.Width + 5;
			_dataPanel.Width = Width - _dataPanel.Left - 1;

			// Base handling runs after the widths are set.
			base.OnResize(e);
		}

		private void InitializeComponent()
		{
			this._nameLabel = new System.Windows.Forms.Label();
			this._dataPanel = new System.Windows.Forms.Panel();
			this._valueTextBox = new System.Windows.Forms.TextBox();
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
			this._nameLabel.Text = "Value:";
			this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _dataPanel
			// 
			this._dataPanel.Controls.Add(this._valueTextBox);
			this._dataPanel.Controls.Add(this._changePanel);
			this._dataPanel.Location = new System.Drawing.Point(125, 0);
			this._dataPanel.Name = "_dataPanel";
			this._dataPanel.Size = new System.Drawing.Size(175, 20);
			this._dataPanel.TabIndex = 1;
			// 
			// _valueTextBox
			// 
			this._valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._valueTextBox.BackColor = System.Drawing.SystemColors.Window;
			this._valueTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._valueTextBox.Location = new System.Drawing.Point(0, 4);
			this._valueTextBox.Name = "_valueTextBox";
			this._valueTextBox.ReadOnly = true;
			this._valueTextBox.Size = new System.Drawing.Size(145, 14);
			this._valueTextBox.TabIndex = 0;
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
			// ComponentDialogPropertyControl
			// 
			this.Controls.Add(this._dataPanel);
			this.Controls.Add(this._nameLabel);
			this.Name = "ComponentDialogPropertyControl";
			this.Size = new System.Drawing.Size(300, 22);
			this._dataPanel.ResumeLayout(false);
			this._dataPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
