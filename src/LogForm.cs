/*
 * A trace-viewer window that collects the application's trace output into a list box.
 * StartListening sets the trace switch level from the level combo, registers a
 * MivaniaTraceListener in Trace.Listeners and starts a 500 ms timer. Each tick calls LogMessage,
 * which reads the listener until Read returns null. StopListening turns the switch off and removes
 * and disposes the listener. Saving and clearing stop listening around their work and then start
 * again. Closing the form stops listening, and the finalizer removes this form's listener.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using DraveLin.Common;
using System.IO;
using DraveLin.Properties;

namespace DraveLin
{
	public class LogForm : Form
	{
		#region Constants (1) 

        /// <summary>
        /// StopListening looks the listener up in Trace.Listeners by this name when removing it.
        /// </summary>
        private const string LISTENSER_NAME = "MivaniaTraceListener";

		#endregion Constants 

		#region Fields (1) 

        /// <summary>
        /// Null whenever the form is not listening; LogMessage and the finalizer both check this
        /// before use.
        /// </summary>
        private MivaniaTraceListener _listener;

		#endregion Fields 

		#region Constructors (2) 

        /// <summary>
        /// Standard constructor
        /// </summary>
        public LogForm()
        {
            InitializeComponent();
            // Listening starts as soon as the form is built, so trace output is captured before
            // the form is shown.
            StartListening();
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~LogForm()
        {
            // The finalizer thread may not touch the controls or the timer, nor switch tracing
            // off for other windows, so only this form's listener is taken out.
            if (_listener != null)
                Trace.Listeners.Remove(_listener);
        }

		#endregion Constructors 

		#region Methods (16) 

		// Public Methods (1) 

        /// <summary>
        /// Moves pending trace messages into the list
        /// </summary>
        public void LogMessage()
        {
            // A timer tick that arrives after StopListening finds no listener and does nothing.
            if (_listener == null)
            {
                return;
            }

            // The trim runs before new lines are added. For example, 1001 items drop to 801 before
            // reading starts, so one call can still push the list past 1000.
            const int CLEANUP_COUNT = 200;

            //if list box is too full, delete the 200 oldest records
            if (_logListBox.Items.Count > 1000)
            {
                for (int i = 0; i < CLEANUP_COUNT; i++)
                {
                    _logListBox.Items.RemoveAt(0);
                }
            }

            string strMessage = _listener.Read();
            while (strMessage != null)
            {
                // A multi-line message becomes one row per line; a trailing '\n' gives an empty
                // last row, and a "\r\n" ending leaves the '\r' on the row.
                string[] messages = strMessage.Split(new char[] { '\n' });
                foreach (string message in messages)
                {
                    _logListBox.Items.Add(message);
                }
                // Selecting the newest row scrolls the list so the latest output stays in view.
                _logListBox.SelectedIndex = _logListBox.Items.Count - 1;
                strMessage = _listener.Read();
            }
        }

		// Private Methods (13) 

        private void LogForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            StopListening();
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            // Stopping first disables the timer, so LogMessage cannot add rows while the list is
            // being written out.
            StopListening();
            //save log
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Text (*.txt)|*.txt|All files (*.*)|*.*";
            dlg.DefaultExt = ".txt";

            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                StartListening();
                return;
            }

            string path = dlg.FileName;
            // The second argument false makes the writer overwrite an existing file rather than
            // append to it.
            StreamWriter writer = new StreamWriter(path, false);
            foreach (string message in _logListBox.Items)
            {
                writer.WriteLine(message);
            }
            writer.Close();

            StartListening();
        }

        private void _closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void StartListening()
        {
            // On the first start the combo has no selection, so Verbose (index 4) is chosen.
            // Setting SelectedIndex also raises SelectedIndexChanged, which applies the level as
            // well.
            if (_traceLevelComboBox.SelectedIndex == -1)
            {
                // The five combo items must stay in TraceLevel order, Off through Verbose,
                // because the index is cast directly.
                _traceLevelComboBox.SelectedIndex = (int)TraceLevel.Verbose;
            }

            MivaniaTracer.SetSwitchLevel((TraceLevel)_traceLevelComboBox.SelectedIndex);

            // A listener is created once per listening period, because StopListening sets the
            // field back to null.
            if (_listener == null)
            {
                _listener = new MivaniaTraceListener();
                _listener.Name = LISTENSER_NAME;
                Trace.Listeners.Add(_listener);
            }

            _startButton.Enabled = false;
            _stopButton.Enabled = true;
            // The timer is what drives LogMessage; while it is disabled, messages stay in the
            // listener unread.
            _timer1.Enabled = true;
        }

        private void StopListening()
        {
            _startButton.Enabled = true;
            _stopButton.Enabled = false;
            _timer1.Enabled = false;

            // The switch stays Off while the form is stopped.
            MivaniaTracer.SetSwitchLevel(TraceLevel.Off);

            if (_listener != null)
            {
                Trace.Listeners.Remove(LISTENSER_NAME);
                _listener.Dispose();
                _listener = null;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            LogMessage();
        }

        private void _traceLevelComboBox_Click(object sender, EventArgs e)
        {
        }

        private void _traceLevelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen level is applied at once, whether or not the form is listening.
            MivaniaTracer.SetSwitchLevel((TraceLevel)_traceLevelComboBox.SelectedIndex);
        }

        private void _traceFilterTextBox_TextChanged(object sender, EventArgs e)
        {
            // The filter is passed on at every keystroke, including when the text is cleared to
            // empty.
            MivaniaTracer.SetCategoryFilter(_traceFilterTextBox.Text);
        }

        private void _clearButton_Click(object sender, EventArgs e)
        {
            // Stopping disposes the current listener, so messages it still held are dropped along
            // with the rows, and a fresh listener starts clean.
            StopListening();
            _logListBox.Items.Clear();
            StartListening();
        }

        private void _startButton_Click(object sender, EventArgs e)
        {
            StartListening();
        }

        private void _stopButton_Click(object sender, EventArgs e)
        {
            StopListening();
        }

        private void _logListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Shows the selected row's full text, which can be wider than the list box.
            if (_logListBox.SelectedItem != null)
            {
                MessageBox.Show((string)_logListBox.SelectedItem, Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

		#endregion Methods 

        #region Windows Form Designer generated code

        private IContainer components;
        private ToolStrip _toolStrip1;
        private ListBox _logListBox;
        private ToolStripButton _saveButton;
        private ToolStripButton _startButton;
        private Timer _timer1;
        private ToolStripSeparator _toolStripSeparator1;
        private ToolStripLabel _filterToolStripLabel;
        private ToolStripTextBox _traceFilterTextBox;
        private ToolStripSeparator _toolStripSeparator2;
        private ToolStripLabel _levelTolStripLabel;
        private ToolStripComboBox _traceLevelComboBox;
        private ToolStripButton _stopButton;
        private ToolStripButton _clearButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the timer, which was created inside that
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogForm));
            this._toolStrip1 = new ToolStrip();
            this._startButton = new ToolStripButton();
            this._stopButton = new ToolStripButton();
            this._clearButton = new ToolStripButton();
            this._saveButton = new ToolStripButton();
            this._toolStripSeparator1 = new ToolStripSeparator();
            this._filterToolStripLabel = new ToolStripLabel();
            this._traceFilterTextBox = new ToolStripTextBox();
            this._toolStripSeparator2 = new ToolStripSeparator();
            this._levelTolStripLabel = new ToolStripLabel();
            this._traceLevelComboBox = new ToolStripComboBox();
            this._logListBox = new ListBox();
            this._timer1 = new Timer(this.components);
            this._toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip1
            // 
            this._toolStrip1.Items.AddRange(new ToolStripItem[] {
                this._startButton,
                this._stopButton,
                this._clearButton,
                this._saveButton,
                this._toolStripSeparator1,
                this._filterToolStripLabel,
                this._traceFilterTextBox,
                this._toolStripSeparator2,
                this._levelTolStripLabel,
                this._traceLevelComboBox});
            resources.ApplyResources(this._toolStrip1, "_toolStrip1");
            this._toolStrip1.Name = "_toolStrip1";
            // 
            // _startButton
            // 
            this._startButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._startButton, "_startButton");
            this._startButton.Name = "_startButton";
            this._startButton.Click += new EventHandler(this._startButton_Click);
            // 
            // _stopButton
            // 
            this._stopButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._stopButton, "_stopButton");
            this._stopButton.Name = "_stopButton";
            this._stopButton.Click += new EventHandler(this._stopButton_Click);
            // 
            // _clearButton
            // 
            this._clearButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._clearButton, "_clearButton");
            this._clearButton.Name = "_clearButton";
            this._clearButton.Click += new EventHandler(this._clearButton_Click);
            // 
            // _saveButton
            // 
            this._saveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._saveButton, "_saveButton");
            this._saveButton.Name = "_saveButton";
            this._saveButton.Click += new EventHandler(this._saveButton_Click);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
            // 
            // _filterToolStripLabel
            // 
            this._filterToolStripLabel.Name = "_filterToolStripLabel";
            resources.ApplyResources(this._filterToolStripLabel, "_filterToolStripLabel");
            // 
            // _traceFilterTextBox
            // 
            this._traceFilterTextBox.Name = "_traceFilterTextBox";
            resources.ApplyResources(this._traceFilterTextBox, "_traceFilterTextBox");
            this._traceFilterTextBox.TextChanged += new EventHandler(this._traceFilterTextBox_TextChanged);
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
            // 
            // _levelTolStripLabel
            // 
            this._levelTolStripLabel.Name = "_levelTolStripLabel";
            resources.ApplyResources(this._levelTolStripLabel, "_levelTolStripLabel");
            // 
            // _traceLevelComboBox
            // 
            this._traceLevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._traceLevelComboBox.Items.AddRange(new object[] {
                resources.GetString("_traceLevelComboBox.Items"),
                resources.GetString("_traceLevelComboBox.Items1"),
                resources.GetString("_traceLevelComboBox.Items2"),
                resources.GetString("_traceLevelComboBox.Items3"),
                resources.GetString("_traceLevelComboBox.Items4")});
            this._traceLevelComboBox.Name = "_traceLevelComboBox";
            resources.ApplyResources(this._traceLevelComboBox, "_traceLevelComboBox");
            this._traceLevelComboBox.SelectedIndexChanged += new EventHandler(this._traceLevelComboBox_SelectedIndexChanged);
            this._traceLevelComboBox.Click += new EventHandler(this._traceLevelComboBox_Click);
            // 
            // _logListBox
            // 
            resources.ApplyResources(this._logListBox, "_logListBox");
            this._logListBox.FormattingEnabled = true;
            this._logListBox.Name = "_logListBox";
            this._logListBox.MouseDoubleClick += new MouseEventHandler(this._logListBox_MouseDoubleClick);
            // 
            // _timer1
            // 
            this._timer1.Interval = 500;
            this._timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // LogForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._logListBox);
            this.Controls.Add(this._toolStrip1);
            this.Name = "LogForm";
            this.FormClosed += new FormClosedEventHandler(this.LogForm_FormClosed);
            this._toolStrip1.ResumeLayout(false);
            this._toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
	}
}
