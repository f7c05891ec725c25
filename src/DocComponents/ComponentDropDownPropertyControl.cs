/*
 * A drop-down editor row for one ComponentDropDownProperty: a bold name label on the left and a
 * fixed-list combo box on the right. The constructor fills the combo from the property's options
 * and preselects its current value. After that, each selection change writes the chosen string
 * straight back into the property, and RestoreDefaults works by reselecting the default option,
 * which goes through that same write-back. OnResize keeps the label at 40% of the width and gives
 * the panel the rest.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public class ComponentDropDownPropertyControl : ComponentPropertyControl
    {
        private ComponentDropDownProperty _dropdownProperty;

        public ComponentDropDownPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is stored before the combo is filled, because setting SelectedItem in the
        /// loop already raises SelectedValueChanged, whose handler writes to _dropdownProperty. If
        /// no option equals the current Value, nothing is selected.
        /// </summary>
        public ComponentDropDownPropertyControl(ComponentDropDownProperty dropdownProperty, ToolTip toolTip)
        {
            InitializeComponent();
            _dropdownProperty = dropdownProperty;
            _nameLabel.Text = dropdownProperty.Label;

            _comboBox.Items.Clear();
            foreach (string option in dropdownProperty.Options)
            {
                _comboBox.Items.Add(option);
                if (option == dropdownProperty.Value)
                    _comboBox.SelectedItem = option;
            }

            toolTip.SetToolTip(_nameLabel, dropdownProperty.ToolTip);
            toolTip.SetToolTip(_comboBox, dropdownProperty.ToolTip);
        }

        /// <summary>
        /// When no item equals DefaultValue, the selection is left as it is. A match is applied
        /// through SelectedItem, so the handler below stores it in the property.
        /// </summary>
        public override void RestoreDefaults()
        {
            foreach (string option in _comboBox.Items)
            {
                if (option == _dropdownProperty.DefaultValue)
                {
                    _comboBox.SelectedItem = option;
                    break;
                }
            }
        }

        private void _comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            _dropdownProperty.Value = (string)_comboBox.SelectedItem;
        }

        private void ComponentDropDownPropertyControl_Resize(object sender, EventArgs e)
        {
            _comboBox.Invalidate();
        }

        /// <summary>
        /// Example: at width 300 the label gets 120, the panel starts at 125 and is 174 wide,
        /// leaving 1 pixel at the right edge.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            _nameLabel.Width = (int)(Width * .4);
            _dataPanel.Left = _nameLabel.Width + 5;
            _dataPanel.Width = Width - _dataPanel.Left - 1;
            base.OnResize(e);
        }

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
            this._comboBox = new System.Windows.Forms.ComboBox();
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
            this._nameLabel.Text = "DropDown:";
            this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _dataPanel
            // 
            this._dataPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._dataPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._dataPanel.Controls.Add(this._comboBox);
            this._dataPanel.Location = new System.Drawing.Point(125, 0);
            this._dataPanel.Name = "_dataPanel";
            this._dataPanel.Size = new System.Drawing.Size(175, 22);
            this._dataPanel.TabIndex = 1;
            // 
            // _comboBox
            // 
            this._comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._comboBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._comboBox.FormattingEnabled = true;
            this._comboBox.Location = new System.Drawing.Point(0, 0);
            this._comboBox.Name = "_comboBox";
            this._comboBox.Size = new System.Drawing.Size(173, 21);
            this._comboBox.TabIndex = 0;
            this._comboBox.SelectedValueChanged += new System.EventHandler(this._comboBox_SelectedValueChanged);
            // 
            // ComponentDropDownPropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataPanel);
            this.Controls.Add(this._nameLabel);
            this.Name = "ComponentDropDownPropertyControl";
            this.Size = new System.Drawing.Size(300, 22);
            this.Resize += new System.EventHandler(this.ComponentDropDownPropertyControl_Resize);
            this._dataPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
        private Label _nameLabel;
        private Panel _dataPanel;
        private ComboBox _comboBox;
    }
}
