/*
 * Borderless splash window showing a logo and a single status line. Setting StatusInfo stores the
 * text and pushes it to the label. When that happens on another thread, the update is marshalled
 * onto the form's own thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using DraveLin.Properties;

namespace DraveLin
{
    public class SplashForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label _statusLabel;
        private System.Windows.Forms.PictureBox pictureBox1;

        private string _statusInfo;
        public string StatusInfo
        {
            get { return _statusInfo; }
            set
            {
                _statusInfo = value;
                ChangeStatusText();
            }
        }

        public SplashForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set after InitializeComponent, so it takes precedence over any icon applied there.
            this.Icon = DraveLin.Properties.Resources.AppLogo;
        }

        public void ChangeStatusText()
        {
            // Exceptions, such as from Invoke once the form's window is gone, are swallowed, so a
            // late update is lost and the text stays only in _statusInfo.
            try
            {
                // From another thread the method re-runs itself through Invoke on the form's
                // thread, and that second call writes the label.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(ChangeStatusText));
                    return;
                }

                _statusLabel.Text = _statusInfo;
            }
            catch (Exception)
            {
                //Ok. The form is closed.
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._statusLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.SeaShell;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this._statusLabel);
            this.panel1.Cursor = System.Windows.Forms.Cursors.AppStarting;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::DraveLin.Properties.Resources.MivaniaLogo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _statusLabel
            // 
            resources.ApplyResources(this._statusLabel, "_statusLabel");
            this._statusLabel.Name = "_statusLabel";
            // 
            // SplashForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashForm";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
