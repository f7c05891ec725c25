/*
 * Dialog that edits a ComponentListProperty whose Value is a list of ComponentProperty arrays, one
 * array per item. The list box holds one row per item, labelled by the ToString of that item's
 * first property. Every add, remove and move keeps row i matched to Value[i]. Picking a row
 * rebuilds the settings panel from that item's properties. Edits change Value directly as they are
 * made; the OK and Cancel buttons only set DialogResult and close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public class ComponentListPropertyForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox _itemsListBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel _itemSettingsPanel;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _upButton;
        private System.Windows.Forms.Button _downButton;
        private System.Windows.Forms.ToolTip _toolTip1;

        /// <summary>
        /// Edited in place by this form; its Value indexes must match the list box rows one for
        /// one.
        /// </summary>
        private ComponentListProperty _listProperty;

        /// <summary>
        /// The components container owns the tooltip created in InitializeComponent, so disposing
        /// the container releases the tooltip too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentListPropertyForm));
            this._itemsListBox = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._downButton = new System.Windows.Forms.Button();
            this._upButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._addButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._itemSettingsPanel = new System.Windows.Forms.Panel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _itemsListBox
            // 
            this._itemsListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._itemsListBox.FormattingEnabled = true;
            resources.ApplyResources(this._itemsListBox, "_itemsListBox");
            this._itemsListBox.Name = "_itemsListBox";
            this._itemsListBox.SelectedIndexChanged += new System.EventHandler(this._itemsListBox_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._downButton);
            this.groupBox1.Controls.Add(this._upButton);
            this.groupBox1.Controls.Add(this._removeButton);
            this.groupBox1.Controls.Add(this._addButton);
            this.groupBox1.Controls.Add(this._itemsListBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _downButton
            // 
            resources.ApplyResources(this._downButton, "_downButton");
            this._downButton.Name = "_downButton";
            this._downButton.UseVisualStyleBackColor = true;
            this._downButton.Click += new System.EventHandler(this._downButton_Click);
            // 
            // _upButton
            // 
            resources.ApplyResources(this._upButton, "_upButton");
            this._upButton.Image = global::DraveLin.Properties.Resources.ArrowUp;
            this._upButton.Name = "_upButton";
            this._upButton.UseVisualStyleBackColor = true;
            this._upButton.Click += new System.EventHandler(this._upButton_Click);
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            // 
            // _addButton
            // 
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.Name = "_addButton";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this._addButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._itemSettingsPanel);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _itemSettingsPanel
            // 
            resources.ApplyResources(this._itemSettingsPanel, "_itemSettingsPanel");
            this._itemSettingsPanel.BackColor = System.Drawing.SystemColors.Window;
            this._itemSettingsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._itemSettingsPanel.Name = "_itemSettingsPanel";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // ComponentListPropertyForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ComponentListPropertyForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public ComponentListPropertyForm(ComponentListProperty listProperty)
        {
            InitializeComponent();

            this.Text = listProperty.Label;
            _listProperty = listProperty;

            // Each row is labelled by its first property, so every item array must hold at least
            // one property.
            foreach (ComponentProperty[] compPropArray in _listProperty.Value)
                _itemsListBox.Items.Add(compPropArray[0].ToString());

            // Setting the index raises SelectedIndexChanged, which loads the first item's
            // settings; an empty list leaves the panel empty.
            if (_itemsListBox.Items.Count > 0)
                _itemsListBox.SelectedIndex = 0;

            // Needed when the list is empty, since then no selection event runs to set the
            // buttons.
            CheckRemoveButton();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void LoadItemSettings(int selectedIndex)
        {
            int y = 1;
            // Disposing a control removes it from the panel's Controls, so the loop walks a copy
            // and does not change the collection it enumerates.
            foreach (Control c in new System.Collections.ArrayList(_itemSettingsPanel.Controls))
                c.Dispose();
            _itemSettingsPanel.Controls.Clear();
            // Controls are stacked top to bottom with a 2 pixel gap: heights 20 and 30 give tops 1
            // and 23, leaving y at 55.
            foreach (ComponentProperty prop in _listProperty.Value[selectedIndex])
            {
                ComponentPropertyControl propCtrl = Utils.CreateComponentPropertyControl(prop, _toolTip1);
                propCtrl.Top = y;
                propCtrl.Left = 0;
                propCtrl.Width = 335;
                propCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // The matching minimum keeps the control at 335 pixels or wider when the right
                // anchor resizes it with the panel.
                propCtrl.MinimumSize = new Size(335, 0);
                _itemSettingsPanel.Controls.Add(propCtrl);
                y += propCtrl.Height + 2;
            }
        }

        private void _itemsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while nothing is selected; the panel is then left as it is, but
            // the buttons are still updated.
            if (_itemsListBox.SelectedIndex != -1)
                LoadItemSettings(_itemsListBox.SelectedIndex);
            CheckRemoveButton();
        }

        private void _addButton_Click(object sender, EventArgs e)
        {
            ComponentProperty[] propPage = _listProperty.CreateNewItem();
            // Selecting the new last row loads settings from Value at that index, so the array
            // from CreateNewItem must by then be the last entry of Value.
            _itemsListBox.Items.Add(propPage[0].ToString());
            _itemsListBox.SelectedIndex = _itemsListBox.Items.Count - 1;
            CheckRemoveButton();
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            if (_itemsListBox.Items.Count == 0 || _itemsListBox.SelectedIndex == -1)
                return;

            int index = _itemsListBox.SelectedIndex;
            _listProperty.Value.RemoveAt(index);
            _itemsListBox.Items.RemoveAt(index);
            if (_itemsListBox.Items.Count == 0)
            {
                _itemSettingsPanel.Controls.Clear();
            }
            else
            {
                // The previous row is selected, or row 0 if the first was removed: removing row 2
                // of 3 selects row 1, and removing row 0 of 3 selects the new row 0.
                index--;
                if (index < 0)
                    index = 0;
                _itemsListBox.SelectedIndex = index;
                LoadItemSettings(_itemsListBox.SelectedIndex);
            }
            CheckRemoveButton();
        }

        private void CheckRemoveButton()
        {
            // Remove needs a selected row; Up is also off on the first row and Down on the last,
            // so a single row allows Remove only.
            _removeButton.Enabled = (_itemsListBox.SelectedIndex != -1 && _itemsListBox.Items.Count != 0);
            _upButton.Enabled = (_removeButton.Enabled && _itemsListBox.SelectedIndex != 0 );
            _downButton.Enabled = (_removeButton.Enabled && _itemsListBox.SelectedIndex != _itemsListBox.Items.Count - 1 );
        }

        private void _upButton_Click(object sender, EventArgs e)
        {
            MoveItem(true);
        }

        private void _downButton_Click(object sender, EventArgs e)
        {
            MoveItem(false);
        }

        private void MoveItem(bool moveUp)
        {
            if (_itemsListBox.Items.Count == 0 || _itemsListBox.SelectedIndex == -1)
                return;

            int oldNdx = _itemsListBox.SelectedIndex;
            int newNdx = 0;
            if (moveUp)
                newNdx = oldNdx - 1;
            else
                newNdx = oldNdx + 1;

            // Moving past either end does nothing.
            if (newNdx < 0 || newNdx >= _itemsListBox.Items.Count)
                return;

            // Both lists get the same remove and insert, so rows stay matched to Value: with A, B,
            // C and B selected, moving down gives A, C, B.
            ComponentProperty[] propPage = _listProperty.Value[oldNdx];
            _listProperty.Value.RemoveAt(oldNdx);
            _listProperty.Value.Insert(newNdx, propPage);
            _itemsListBox.Items.RemoveAt(oldNdx);
            _itemsListBox.Items.Insert(newNdx, propPage[0].ToString());
            // This raises SelectedIndexChanged, which reloads the panel and updates the buttons
            // for the new position.
            _itemsListBox.SelectedIndex = newNdx;
        }
    }
}
