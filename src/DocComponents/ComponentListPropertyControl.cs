/*
 * Shows one list property as a bold label beside a read-only count box and a small clickable
 * change panel. The two-argument constructor fills the label and count from the property and
 * attaches the shared tooltip to both. Clicking the panel opens a modal ComponentListPropertyForm
 * on the same property, then rewrites the count. Hovering turns the panel orange until the mouse
 * leaves.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using DraveLin.Common;

#endregion

namespace DraveLin.DocComponents

{
   public class ComponentListPropertyControl : ComponentPropertyControl
   {
      #region Private Attributes

      /// <summary>
      /// Set only by the two-argument constructor; the parameterless one leaves it null.
      /// </summary>
      private ComponentListProperty _listProperty;

      #endregion

      #region Constructors

      public ComponentListPropertyControl()
      {
         InitializeComponent();
      }

      public ComponentListPropertyControl(ComponentListProperty listProperty,
                                          ToolTip toolTip)
      {
         InitializeComponent();

         _listProperty = listProperty;

         _nameLabel.Text = listProperty.Label;
         // The list's item count is passed as format argument 0 to the property's own format
         // string.
         _listCountTextBox.Text = string.Format(_listProperty.ListCountStringFormat,
                                                _listProperty.Value.Count);
         
         toolTip.SetToolTip(_nameLabel, listProperty.ToolTip);
         toolTip.SetToolTip(_listCountTextBox, listProperty.ToolTip);
      }

      #endregion

      #region Public Methods

      public override void RestoreDefaults()
      {
      }

      #endregion

      #region Private Methods

      private void _changePanel_MouseEnter(object sender, EventArgs e)
      {
         _changePanel.BackColor = System.Drawing.Color.Orange;
      }

      private void _changePanel_MouseLeave(object sender, EventArgs e)
      {
         _changePanel.BackColor = System.Drawing.SystemColors.Window;
      }

      private void _changePanel_MouseClick(object sender, MouseEventArgs e)
      {
         using (ComponentListPropertyForm form = new ComponentListPropertyForm(_listProperty))
            form.ShowDialog();

         // The count is read again after the dialog closes, so the box shows the list's size as it
         // is now.
         _listCountTextBox.Text = string.Format(_listProperty.ListCountStringFormat,
                                                _listProperty.Value.Count);

      }

      protected override void OnResize(EventArgs e)
      {
         // The label takes 40% of the width. At width 300 it is 120, the data panel starts at 125
         // and is 174 wide, leaving one pixel at the right.
         _nameLabel.Width = (int) (Width * 0.4);
         _dataPanel.Left = _nameLabel.Width + 5;
         _dataPanel.Width = Width - _dataPanel.Left - 1;
         base.OnResize(e);
      }
      #endregion

      #region Dispose

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      #endregion

      #region Windows Form Designer generated code

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.Label _nameLabel;
      private System.Windows.Forms.Panel _dataPanel;
      private System.Windows.Forms.Panel _changePanel;
      private System.Windows.Forms.TextBox _listCountTextBox;


      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentListPropertyControl));
         this._nameLabel = new System.Windows.Forms.Label();
         this._dataPanel = new System.Windows.Forms.Panel();
         this._listCountTextBox = new System.Windows.Forms.TextBox();
         this._changePanel = new System.Windows.Forms.Panel();
         this._dataPanel.SuspendLayout();
         this.SuspendLayout();

         this._nameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
         this._nameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._nameLabel.Location = new System.Drawing.Point(0, 0);
         this._nameLabel.Name = "_nameLabel";
         this._nameLabel.Size = new System.Drawing.Size(120, 22);
         this._nameLabel.TabIndex = 0;
         this._nameLabel.Text = "List:";
         this._nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

         this._dataPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
         this._dataPanel.Controls.Add(this._listCountTextBox);
         this._dataPanel.Controls.Add(this._changePanel);
         this._dataPanel.Location = new System.Drawing.Point(125, 0);
         this._dataPanel.Name = "_dataPanel";
         this._dataPanel.Size = new System.Drawing.Size(175, 20);
         this._dataPanel.TabIndex = 1;

         this._listCountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                                          | System.Windows.Forms.AnchorStyles.Right);
         this._listCountTextBox.BackColor = System.Drawing.SystemColors.Window;
         this._listCountTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this._listCountTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._listCountTextBox.Location = new System.Drawing.Point(1, 4);
         this._listCountTextBox.Name = "_listCountTextBox";
         this._listCountTextBox.ReadOnly = true;
         this._listCountTextBox.Size = new System.Drawing.Size(142, 14);
         this._listCountTextBox.TabIndex = 4;

         this._changePanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
         this._changePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_changePanel.BackgroundImage")));
         this._changePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._changePanel.Location = new System.Drawing.Point(150, 3);
         this._changePanel.Name = "_changePanel";
         this._changePanel.Size = new System.Drawing.Size(24, 16);
         this._changePanel.TabIndex = 2;
         this._changePanel.MouseLeave += new System.EventHandler(this._changePanel_MouseLeave);
         this._changePanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this._changePanel_MouseClick);
         this._changePanel.MouseEnter += new System.EventHandler(this._changePanel_MouseEnter);

         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._dataPanel);
         this.Controls.Add(this._nameLabel);
         this.Name = "ComponentListPropertyControl";
         this.Size = new System.Drawing.Size(300, 22);
         this._dataPanel.ResumeLayout(false);
         this._dataPanel.PerformLayout();
         this.ResumeLayout(false);

      }

      #endregion

   }

}
