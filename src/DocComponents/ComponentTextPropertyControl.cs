/*
 * Shows and edits one text property as a row: a bold label and a borderless text box inside a
 * bordered panel. The box is filled from the property when built and after RestoreDefaults. Edits
 * are written back only when focus leaves the box, or when a caller invokes AssignValue. Dropping
 * a URL link onto the box puts the link text into it, and that text is committed on the next
 * Leave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DraveLin.Common;
using DraveLin.Properties;
using System.IO;

namespace DraveLin.DocComponents
{
    public class ComponentTextPropertyControl : ComponentPropertyControl
    {
        private ComponentTextProperty _textProperty;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Panel _dataPanel;
        private System.Windows.Forms.TextBox _textBox;

        /// <summary>
        /// Builds the layout only; with no property bound, the value methods have nothing to read
        /// or write.
        /// </summary>
        public ComponentTextPropertyControl()
        {
            InitializeComponent();
        }

        public ComponentTextPropertyControl(ComponentTextProperty textProperty, ToolTip toolTip)
        {
            InitializeComponent();

            _textProperty = textProperty;

            _nameLabel.Text = _textProperty.Label;
            _textBox.Text = _textProperty.Value;

            toolTip.SetToolTip(_nameLabel, textProperty.ToolTip);
            toolTip.SetToolTip(_textBox, textProperty.ToolTip);
        }

        public override void RestoreDefaults()
        {
            // The box is refilled from Value after the assignment, so it shows whatever the
            // property setter actually stored.
            _textProperty.Value = _textProperty.DefaultValue;
            _textBox.Text = _textProperty.Value;
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            try
            {
                // If the property setter rejects the text by throwing, the message is shown and
                // focus is sent back to the box so the user can correct it.
                AssignValue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _textBox.Focus();
            }
        }

        /// <summary>
        /// Public so an owner can commit the typed text without waiting for focus to leave the box.
        /// </summary>
        public void AssignValue()
        {
            _textProperty.Value = _textBox.Text;
        }

        /// <summary>
        /// Only drags that carry a URL link get the Link effect; everything else gets None, which
        /// blocks the drop.
        /// </summary>
        private void _textBox_DragEnter(object sender, DragEventArgs e)
        {
            // See if this is a link
            if (e.Data.GetDataPresent("UniformResourceLocator"))
                e.Effect = DragDropEffects.Link;
            else
                e.Effect = DragDropEffects.None;
        }

        private void _textBox_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent("UniformResourceLocator"))
                {
                    // The link arrives as a stream of ASCII bytes; null characters, such as a
                    // terminating null, are stripped and the result is trimmed.
                    MemoryStream str = (MemoryStream)e.Data.GetData("UniformResourceLocator", true);
                    string url = System.Text.Encoding.ASCII.GetString(str.ToArray());
                    if (url == null)
                        url = "";
                    else
                        url = url.Replace("\0", "").Trim();  // remove nulls

                    // Only the box text changes here; the property is updated later through the
                    // Leave handler.
                    _textBox.Text = url;
                }
            }
            catch (Exception ex)
            {
                // A failed drop is logged and otherwise ignored, leaving the box text unchanged.
                MivaniaTracer.WriteError(this.GetType(), "_textBox_DragDrop", "Exception {0}", ex.ToString());
                
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Same 40/60 split as the other property rows: a width of 300 gives a 120 label and a
            // data panel at 125, 174 wide.
            _nameLabel.Width = (int)(Width * 0.4);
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

        private void InitializeComponent()
        {
            this._nameLabel = new System.Windows.Forms.Label();
            this._dataPanel = new System.Windows.Forms.Panel();
            this._textBox = new System.Windows.Forms.TextBox();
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
            this._dataPanel.Controls.Add(this._textBox);
            this._dataPanel.Location = new System.Drawing.Point(125, 0);
            this._dataPanel.Name = "_dataPanel";
            this._dataPanel.Size = new System.Drawing.Size(175, 22);
            this._dataPanel.TabIndex = 1;
            // 
            // _textBox
            // 
            this._textBox.AllowDrop = true;
            this._textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textBox.Location = new System.Drawing.Point(1, 3);
            this._textBox.Name = "_textBox";
            this._textBox.Size = new System.Drawing.Size(172, 14);
            this._textBox.TabIndex = 0;
            this._textBox.DragDrop += new System.Windows.Forms.DragEventHandler(this._textBox_DragDrop);
            this._textBox.Leave += new System.EventHandler(this.textBox_Leave);
            this._textBox.DragEnter += new System.Windows.Forms.DragEventHandler(this._textBox_DragEnter);
            // 
            // ComponentTextPropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataPanel);
            this.Controls.Add(this._nameLabel);
            this.Name = "ComponentTextPropertyControl";
            this.Size = new System.Drawing.Size(300, 22);
            this._dataPanel.ResumeLayout(false);
            this._dataPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
