namespace DraveLin {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DraveLin.Common;
    using DraveLin.DocComponents;
    using DraveLin.DocManager;

    partial class MainForm {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._menuStrip1 = new System.Windows.Forms.MenuStrip();
            this._fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileNewDashboardMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileNewNookMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileOpenMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileCloseMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._fileSaveMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileSaveAsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._fileSaveAllMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._filePropertiesMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._fileRecentMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._fileExitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._optionsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._optionsViewLogMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._helpTutorialMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._helpFaqMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this._helpLicenceMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._helpSupportMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this._helpHomeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._helpAboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this._statusStrip1 = new System.Windows.Forms.StatusStrip();
            this._dockManager1 = new DraveLin.DocManager.DockManager();
            this.bodyPanel = new System.Windows.Forms.Panel();
            this._menuStrip1.SuspendLayout();
            this.bodyPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _menuStrip1
            // 
            this._menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._fileMenu,
            this._optionsMenu,
            this._helpToolStripMenuItem});
            resources.ApplyResources(this._menuStrip1, "_menuStrip1");
            this._menuStrip1.Name = "_menuStrip1";
            // 
            // _fileMenu
            // 
            this._fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._fileNewDashboardMenu,
            this._fileNewNookMenu,
            this._fileOpenMenu,
            this._fileCloseMenu,
            this._toolStripSeparator1,
            this._fileSaveMenu,
            this._fileSaveAsMenu,
            this._fileSaveAllMenu,
            this._toolStripSeparator2,
            this._filePropertiesMenu,
            this._toolStripSeparator3,
            this._fileRecentMenu,
            this.toolStripSeparator1,
            this._fileExitMenu});
            this._fileMenu.Name = "_fileMenu";
            resources.ApplyResources(this._fileMenu, "_fileMenu");
            this._fileMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this._fileMenu_MouseDown);
            // 
            // _fileNewDashboardMenu
            // 
            resources.ApplyResources(this._fileNewDashboardMenu, "_fileNewDashboardMenu");
            this._fileNewDashboardMenu.Name = "_fileNewDashboardMenu";
            this._fileNewDashboardMenu.Click += new System.EventHandler(this._fileNewDashboardMenu_Click);
            // 
            // _fileNewNookMenu
            // 
            resources.ApplyResources(this._fileNewNookMenu, "_fileNewNookMenu");
            this._fileNewNookMenu.Name = "_fileNewNookMenu";
            this._fileNewNookMenu.Click += new System.EventHandler(this._fileNewNookMenu_Click);
            // 
            // _fileOpenMenu
            // 
            resources.ApplyResources(this._fileOpenMenu, "_fileOpenMenu");
            this._fileOpenMenu.Name = "_fileOpenMenu";
            this._fileOpenMenu.Click += new System.EventHandler(this._fileOpenMenu_Click);
            // 
            // _fileCloseMenu
            // 
            this._fileCloseMenu.Name = "_fileCloseMenu";
            resources.ApplyResources(this._fileCloseMenu, "_fileCloseMenu");
            this._fileCloseMenu.Click += new System.EventHandler(this._fileCloseMenu_Click);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
            // 
            // _fileSaveMenu
            // 
            resources.ApplyResources(this._fileSaveMenu, "_fileSaveMenu");
            this._fileSaveMenu.Name = "_fileSaveMenu";
            this._fileSaveMenu.Click += new System.EventHandler(this._fileSaveMenu_Click);
            // 
            // _fileSaveAsMenu
            // 
            this._fileSaveAsMenu.Name = "_fileSaveAsMenu";
            resources.ApplyResources(this._fileSaveAsMenu, "_fileSaveAsMenu");
            this._fileSaveAsMenu.Click += new System.EventHandler(this._fileSaveAsMenu_Click);
            // 
            // _fileSaveAllMenu
            // 
            resources.ApplyResources(this._fileSaveAllMenu, "_fileSaveAllMenu");
            this._fileSaveAllMenu.Name = "_fileSaveAllMenu";
            this._fileSaveAllMenu.Click += new System.EventHandler(this._fileSaveAllMenu_Click);
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
            // 
            // _filePropertiesMenu
            // 
            resources.ApplyResources(this._filePropertiesMenu, "_filePropertiesMenu");
            this._filePropertiesMenu.Name = "_filePropertiesMenu";
            this._filePropertiesMenu.Click += new System.EventHandler(this._filePropertiesMenu_Click);
            // 
            // _toolStripSeparator3
            // 
            this._toolStripSeparator3.Name = "_toolStripSeparator3";
            resources.ApplyResources(this._toolStripSeparator3, "_toolStripSeparator3");
            // 
            // _fileRecentMenu
            // 
            this._fileRecentMenu.Name = "_fileRecentMenu";
            resources.ApplyResources(this._fileRecentMenu, "_fileRecentMenu");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _fileExitMenu
            // 
            this._fileExitMenu.Name = "_fileExitMenu";
            resources.ApplyResources(this._fileExitMenu, "_fileExitMenu");
            this._fileExitMenu.Click += new System.EventHandler(this.fileExitMenu_Click);
            // 
            // _optionsMenu
            // 
            this._optionsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._optionsViewLogMenu});
            this._optionsMenu.Name = "_optionsMenu";
            resources.ApplyResources(this._optionsMenu, "_optionsMenu");
            // 
            // _optionsViewLogMenu
            // 
            this._optionsViewLogMenu.Name = "_optionsViewLogMenu";
            resources.ApplyResources(this._optionsViewLogMenu, "_optionsViewLogMenu");
            this._optionsViewLogMenu.Click += new System.EventHandler(this._optionsViewLogMenu_Click);
            // 
            // _helpToolStripMenuItem
            // 
            this._helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._helpTutorialMenu,
            this._helpFaqMenu,
            this._toolStripSeparator5,
            this._helpLicenceMenu,
            this._helpSupportMenu,
            this._toolStripSeparator6,
            this._helpHomeMenu,
            this._helpAboutMenu});
            this._helpToolStripMenuItem.Name = "_helpToolStripMenuItem";
            resources.ApplyResources(this._helpToolStripMenuItem, "_helpToolStripMenuItem");
            // 
            // _helpTutorialMenu
            // 
            this._helpTutorialMenu.Name = "_helpTutorialMenu";
            resources.ApplyResources(this._helpTutorialMenu, "_helpTutorialMenu");
            this._helpTutorialMenu.Click += new System.EventHandler(this._helpTutorialMenu_Click);
            // 
            // _helpFaqMenu
            // 
            this._helpFaqMenu.Name = "_helpFaqMenu";
            resources.ApplyResources(this._helpFaqMenu, "_helpFaqMenu");
            this._helpFaqMenu.Click += new System.EventHandler(this._helpFaqMenu_Click);
            // 
            // _toolStripSeparator5
            // 
            this._toolStripSeparator5.Name = "_toolStripSeparator5";
            resources.ApplyResources(this._toolStripSeparator5, "_toolStripSeparator5");
            // 
            // _helpLicenceMenu
            // 
            this._helpLicenceMenu.Name = "_helpLicenceMenu";
            resources.ApplyResources(this._helpLicenceMenu, "_helpLicenceMenu");
            this._helpLicenceMenu.Click += new System.EventHandler(this._helpLicenceMenu_Click);
            // 
            // _helpSupportMenu
            // 
            this._helpSupportMenu.Name = "_helpSupportMenu";
            resources.ApplyResources(this._helpSupportMenu, "_helpSupportMenu");
            this._helpSupportMenu.Click += new System.EventHandler(this._helpSupportMenu_Click);
            // 
            // _toolStripSeparator6
            // 
            this._toolStripSeparator6.Name = "_toolStripSeparator6";
            resources.ApplyResources(this._toolStripSeparator6, "_toolStripSeparator6");
            // 
            // _helpHomeMenu
            // 
            this._helpHomeMenu.Name = "_helpHomeMenu";
            resources.ApplyResources(this._helpHomeMenu, "_helpHomeMenu");
            this._helpHomeMenu.Click += new System.EventHandler(this._helpHomeMenu_Click);
            // 
            // _helpAboutMenu
            // 
            this._helpAboutMenu.Name = "_helpAboutMenu";
            resources.ApplyResources(this._helpAboutMenu, "_helpAboutMenu");
            this._helpAboutMenu.Click += new System.EventHandler(this._helpAboutMenu_Click);
            // 
            // _statusStrip1
            // 
            resources.ApplyResources(this._statusStrip1, "_statusStrip1");
            this._statusStrip1.Name = "_statusStrip1";
            // 
            // _dockManager1
            // 
            this._dockManager1.ActiveAutoHideContent = null;
            resources.ApplyResources(this._dockManager1, "_dockManager1");
            this._dockManager1.Name = "_dockManager1";
            // 
            // bodyPanel
            // 
            this.bodyPanel.Controls.Add(this._dockManager1);
            resources.ApplyResources(this.bodyPanel, "bodyPanel");
            this.bodyPanel.Name = "bodyPanel";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bodyPanel);
            this.Controls.Add(this._statusStrip1);
            this.Controls.Add(this._menuStrip1);
            this.MainMenuStrip = this._menuStrip1;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this._menuStrip1.ResumeLayout(false);
            this._menuStrip1.PerformLayout();
            this.bodyPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MenuStrip _menuStrip1;
        private ToolStripMenuItem _fileMenu;
        private ToolStripMenuItem _fileNewDashboardMenu;
        private ToolStripMenuItem _fileNewNookMenu;
        private ToolStripMenuItem _fileOpenMenu;
        private ToolStripMenuItem _fileCloseMenu;
        private ToolStripSeparator _toolStripSeparator1;
        private ToolStripMenuItem _fileSaveMenu;
        private ToolStripMenuItem _fileSaveAllMenu;
        private DockManager _dockManager1;
        private StatusStrip _statusStrip1;
        private ToolStripSeparator _toolStripSeparator2;
        private ToolStripSeparator _toolStripSeparator3;
        private ToolStripMenuItem _fileExitMenu;
        private ToolStripMenuItem _fileSaveAsMenu;
        private ToolStripMenuItem _optionsMenu;
        private ToolStripMenuItem _helpToolStripMenuItem;
        private ToolStripMenuItem _helpTutorialMenu;
        private ToolStripMenuItem _helpFaqMenu;
        private ToolStripSeparator _toolStripSeparator5;
        private ToolStripMenuItem _helpLicenceMenu;
        private ToolStripMenuItem _helpSupportMenu;
        private ToolStripSeparator _toolStripSeparator6;
        private ToolStripMenuItem _helpHomeMenu;
        private ToolStripMenuItem _helpAboutMenu;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ToolStripMenuItem _filePropertiesMenu;
        private ToolStripMenuItem _optionsViewLogMenu;
        private ToolStripMenuItem _fileRecentMenu;
        private ToolStripSeparator toolStripSeparator1;
        private Panel bodyPanel;

        List<Dashboard> _dashboards;
    }
}
