/*
 * Shows and edits one color property as a row: a bold label on the left and, on the right, a
 * swatch, a read-only hex text and a small clickable panel. The constructor binds the property and
 * tooltips, then ShowColor paints the swatch and text from the property value. Clicking the change
 * panel opens a ColorDialog seeded with the swatch color; an accepted pick is written to the
 * property and shown again. RestoreDefaults puts the default back in the same way, and OnResize
 * keeps the 40/60 split between label and data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public class ComponentColorPropertyControl : ComponentPropertyControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Panel _dataPanel;
        private System.Windows.Forms.Panel _colorPanel;
        private System.Windows.Forms.Panel _changePanel;
        private System.Windows.Forms.TextBox _colorNameTextBox;
        private ComponentColorProperty _colorProperty;

        /// <summary>
        /// Builds the layout only; no property is bound, so the methods that read _colorProperty
        /// have nothing to work on.
        /// </summary>
        public ComponentColorPropertyControl()
        {
            InitializeComponent();
        }

        public ComponentColorPropertyControl(ComponentColorProperty colorProperty, ToolTip toolTip)
        {
            InitializeComponent();

            _colorProperty = colorProperty;

            _nameLabel.Text = colorProperty.Label;

            // Must run after _colorProperty is assigned, since it reads the property's value.
            ShowColor();

            toolTip.SetToolTip(_nameLabel, _colorProperty.ToolTip);
            toolTip.SetToolTip(_colorPanel, _colorProperty.ToolTip);
            toolTip.SetToolTip(_colorNameTextBox, _colorProperty.ToolTip);
        }

        public override void RestoreDefaults()
        {
            _colorProperty.Value = _colorProperty.DefaultValue;
            ShowColor();
        }

        private void _changePanel_MouseEnter(object sender, EventArgs e)
        {
            // Hover highlight that makes the panel read as a button; MouseLeave returns it to the
            // window color.
            _changePanel.BackColor = System.Drawing.Color.Orange;
        }

        private void _changePanel_MouseLeave(object sender, EventArgs e)
        {
            _changePanel.BackColor = SystemColors.Window;
        }

        protected override void OnResize(EventArgs e)
        {
            // For a width of 300 the label gets 120, the data panel starts at 125 and is 174 wide,
            // leaving a 1-pixel right margin.
            _nameLabel.Width = (int)(Width * 0.4);
            _dataPanel.Left = _nameLabel.Width + 5;
            _dataPanel.Width = Width - _dataPanel.Left - 1;

            base.OnResize(e);
        }

        private void _changePanel_MouseClick(object sender, MouseEventArgs e)
        {
            ColorDialog cd = new ColorDialog();
            // Seeding from the swatch means an unset (Empty) value opens the dialog on the default
            // color.
            cd.Color = _colorPanel.BackColor;

            DialogResult res = cd.ShowDialog();

            // On Cancel the property is left as it was.
            if (res == DialogResult.OK)
            {
                _colorProperty.Value = cd.Color;
                ShowColor();
            }
        }

        private void ShowColor()
        {
            // An Empty value is treated as unset: the swatch shows the default, but the property
            // itself is not changed.
            if (_colorProperty.Value == System.Drawing.Color.Empty)
                _colorPanel.BackColor = _colorProperty.DefaultValue;
            else
                _colorPanel.BackColor = _colorProperty.Value;

            // Builds the hex text from the swatch, for example R=255, G=165, B=0 gives "#FFA500";
            // a named color such as Color.Orange becomes "#FFA500 (Orange)".
            _colorNameTextBox.Text = String.Format("#{0:X2}{1:X2}{2:X2}", _colorPanel.BackColor.R, _colorPanel.BackColor.G, _colorPanel.BackColor.B);
            if (_colorPanel.BackColor.IsNamedColor)
                _colorNameTextBox.Text += " (" + _colorPanel.BackColor.Name + ")";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentColorPropertyControl));
            this._nameLabel = new System.Windows.Forms.Label();
            this._dataPanel = new System.Windows.Forms.Panel();
            this._colorNameTextBox = new System.Windows.Forms.TextBox();
            this._changePanel = new System.Windows.Forms.Panel();
            this._colorPanel = new System.Windows.Forms.Panel();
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
            this._nameLabel.Text = "Color:";
            this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _dataPanel
            // 
            this._dataPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._dataPanel.Controls.Add(this._colorNameTextBox);
            this._dataPanel.Controls.Add(this._changePanel);
            this._dataPanel.Controls.Add(this._colorPanel);
            this._dataPanel.Location = new System.Drawing.Point(125, 0);
            this._dataPanel.Name = "_dataPanel";
            this._dataPanel.Size = new System.Drawing.Size(175, 20);
            this._dataPanel.TabIndex = 1;
            // 
            // _colorNameTextBox
            // 
            this._colorNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._colorNameTextBox.BackColor = System.Drawing.SystemColors.Window;
            this._colorNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._colorNameTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._colorNameTextBox.Location = new System.Drawing.Point(23, 4);
            this._colorNameTextBox.Name = "_colorNameTextBox";
            this._colorNameTextBox.ReadOnly = true;
            this._colorNameTextBox.Size = new System.Drawing.Size(122, 14);
            this._colorNameTextBox.TabIndex = 3;
            // 
            // _changePanel
            // 
            this._changePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._changePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_changePanel.BackgroundImage")));
            this._changePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._changePanel.Location = new System.Drawing.Point(150, 3);
            this._changePanel.Name = "_changePanel";
            this._changePanel.Size = new System.Drawing.Size(24, 16);
            this._changePanel.TabIndex = 2;
            this._changePanel.MouseLeave += new System.EventHandler(this._changePanel_MouseLeave);
            this._changePanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this._changePanel_MouseClick);
            this._changePanel.MouseEnter += new System.EventHandler(this._changePanel_MouseEnter);
            // 
            // _colorPanel
            // 
            this._colorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._colorPanel.Location = new System.Drawing.Point(0, 0);
            this._colorPanel.Name = "_colorPanel";
            this._colorPanel.Size = new System.Drawing.Size(20, 20);
            this._colorPanel.TabIndex = 0;
            // 
            // ComponentColorPropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataPanel);
            this.Controls.Add(this._nameLabel);
            this.Name = "ComponentColorPropertyControl";
            this.Size = new System.Drawing.Size(300, 22);
            this._dataPanel.ResumeLayout(false);
            this._dataPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
