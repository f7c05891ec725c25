/*
 * Shows text in a single text box, either an indented XML dump of a PffDocument or a list of
 * errors. Each constructor builds the controls first, then fills the box and puts the caret at the
 * start. Layout, the title format and the error line format come from resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DraveLin.Common;

namespace DraveLin.DocComponents {
	public class FeedInspectorForm : Form {
		private IContainer components = null;
		private TextBox textBox1;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FeedInspectorForm));
			this.textBox1 = new TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// FeedInspectorForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.textBox1);
			this.MinimizeBox = false;
			this.Name = "FeedInspectorForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		public FeedInspectorForm(PffDocument docToShow)
		{
			InitializeComponent();

			this.Icon = Properties.Resources.AppLogo;

			// show what's in the doc
			if(docToShow != null)
			{			
				// Indent makes each element start on its own indented line, so the dump is
				// readable in the text box.
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;

				StringBuilder sb = new StringBuilder();
				XmlWriter writer = XmlWriter.Create(sb, settings);
                docToShow.Save(writer);
				// Closing flushes the writer into the StringBuilder, so ToString below sees all of
				// the XML.
				writer.Close();
				textBox1.Text = sb.ToString();
				// Puts the caret at the start with nothing selected, so the text is not shown
				// highlighted.
				textBox1.SelectionStart = 0;
				textBox1.SelectionLength = 0;
			}
		}

		public FeedInspectorForm(string componentTitle, PffErrorCollection errorsToShow)
		{
			InitializeComponent();

            this.Text = String.Format(Properties.Resources.ErrorFormTitle, componentTitle);

			// A null collection leaves the box empty, but the title is still set.
			if(errorsToShow != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach(PffError pffError in errorsToShow)
				{
                    // Each error is appended with the resource format, where message, source and
                    // uid fill slots 0, 1 and 2. Any separator between errors comes only from that
                    // format string.
                    sb.Append(String.Format(Properties.Resources.NookErrorStringFormat, pffError.Message, pffError.Source, pffError.Uid));
				}
				textBox1.Text = sb.ToString();
				textBox1.SelectionStart = 0;
				textBox1.SelectionLength = 0;
			}
		}
	}
}
