/*
 * A property-editor row: a bold label and a bordered masked text box that edit one
 * ComponentMaskedTextProperty. The second constructor reads the property's label, mask, value and
 * tooltip into the controls. Edits are written back to the property when the box loses focus. If
 * that write throws, the message is shown and focus goes back to the box. RestoreDefaults resets
 * the property and then the box. OnResize splits the row's width between label and box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin;
using DraveLin.Common;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
    public class ComponentMaskedTextPropertyControl : ComponentPropertyControl
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Panel _dataPanel;
        private System.Windows.Forms.MaskedTextBox _maskedTextBox;

        private ComponentMaskedTextProperty _maskedTextProperty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._nameLabel = new System.Windows.Forms.Label();
            this._dataPanel = new System.Windows.Forms.Panel();
            this._maskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this._dataPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            this._nameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._nameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._nameLabel.Location = new System.Drawing.Point(0, 0);
            this._nameLabel.Name = "_nameLabel";
            this._nameLabel.Size = new System.Drawing.Size(120, 22);
            this._nameLabel.TabIndex = 0;
            this._nameLabel.Text = "Text:";
            this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _dataPanel
            // 
            this._dataPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._dataPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._dataPanel.Controls.Add(this._maskedTextBox);
            this._dataPanel.Location = new System.Drawing.Point(125, 0);
            this._dataPanel.Name = "_dataPanel";
            this._dataPanel.Size = new System.Drawing.Size(175, 22);
            this._dataPanel.TabIndex = 1;
            // 
            // _maskedTextBox
            // 
            this._maskedTextBox.BeepOnError = true;
            this._maskedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._maskedTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._maskedTextBox.HidePromptOnLeave = true;
            this._maskedTextBox.Location = new System.Drawing.Point(1, 3);
            this._maskedTextBox.Name = "_maskedTextBox";
            this._maskedTextBox.Size = new System.Drawing.Size(172, 14);
            this._maskedTextBox.TabIndex = 0;
            this._maskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this._maskedTextBox.Leave += new System.EventHandler(this._maskedTextBox_Leave);
            // 
            // ComponentMaskedTextPropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataPanel);
            this.Controls.Add(this._nameLabel);
            this.Name = "ComponentMaskedTextPropertyControl";
            this.Size = new System.Drawing.Size(300, 22);
            this._dataPanel.ResumeLayout(false);
            this._dataPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public ComponentMaskedTextPropertyControl() : base()
        {
            InitializeComponent();
        }

        public ComponentMaskedTextPropertyControl(ComponentMaskedTextProperty maskedTextProperty,
                                           ToolTip toolTip)
        {
            InitializeComponent();

            _maskedTextProperty = maskedTextProperty;

            // name
            _nameLabel.Text = _maskedTextProperty.Label;

            // data
            _maskedTextBox.Mask = maskedTextProperty.Mask;

            _maskedTextBox.Text = _maskedTextProperty.Value;

            // tool tip
            toolTip.SetToolTip(_nameLabel, maskedTextProperty.ToolTip);
            toolTip.SetToolTip(_maskedTextBox, maskedTextProperty.ToolTip);
        }

        public override void RestoreDefaults()
        {
            // The default goes through the property setter first, and the box then shows whatever
            // the property holds afterwards.
            _maskedTextProperty.Value = _maskedTextProperty.DefaultValue;

            _maskedTextBox.Text = _maskedTextProperty.Value;
        }

        private void _maskedTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                AssignValue();
            }
            catch (Exception ex)
            {
                // Any exception from the property setter counts as rejected input, and its message
                // is shown to the user.
                MessageBox.Show(ex.Message,
                                Resources.MessageBoxTitle,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                _maskedTextBox.Focus();
            }
        }

        public void AssignValue()
        {
            // TextMaskFormat is ExcludePromptAndLiterals, so Text holds only the typed characters,
            // without the mask's prompt or literal characters.
            _maskedTextProperty.Value = _maskedTextBox.Text;
        }

        protected override void OnResize(EventArgs e)
        {
            // The label takes 40% of the width, with a 5 px gap and a 1 px right margin after it,
            // e.g. Width 300 gives a label of 120, panel Left 125 and panel Width 174.
            _nameLabel.Width = (int)(this.Width * 0.4);
            _dataPanel.Left = _nameLabel.Width + 5;
            _dataPanel.Width = this.Width - _dataPanel.Left - 1;

            base.OnResize(e);
        }
    }
}
