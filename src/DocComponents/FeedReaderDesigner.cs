/*
 * A design-surface control that stands for a feed-reading component. It shows the component's
 * icon, a title label and an outlet socket centred along the control's width. Dropping a URL onto
 * the title label hands that address to the component through SetUrl. Clicking the icon opens a
 * context menu whose Refresh item makes the component refresh its data. The title text is set at
 * construction and reset whenever a component property changes.
 */
using System;
using System.Text;
using DraveLin.Common;
using System.Drawing;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using DraveLin.Properties;
using System.Runtime.InteropServices;

namespace DraveLin.DocComponents
{
	public class FeedReaderDesigner : FeedComponentDesigner
	{
		#region Fields (4) 

        /// <summary>
        /// Typed view of the same component that is passed to the base constructor, kept so
        /// FeedReader members can be called without casting each time.
        /// </summary>
        private FeedReader _component;
        private OutletSocketControl outletControl1;
        private Panel _iconPanel;
        private Label _titleLabel;

		#endregion Fields 

		#region Constructors (2) 

        /// <summary>
        /// Default constructor
        /// </summary>
        public FeedReaderDesigner()
            : this(new DummyFeedReader())
        {
        }

        /// <summary>
        /// Component constructor
        /// </summary>
        /// <param name="component"></param>
        public FeedReaderDesigner(FeedComponent component) : base(component)
        {
            // Must run first: the lines below read and set outletControl1, _iconPanel and
            // _titleLabel, which are null until InitializeComponent creates them.
            InitializeComponent();

            // The cast throws InvalidCastException if the component is not a FeedReader, so this
            // designer only accepts feed readers.
            _component = (FeedReader)component;

            //initiate the outlet control to be in the middle of the parent win
            outletControl1.Left = this.Width / 2 - outletControl1.Width / 2;

            // Binds the outlet control to the component's output named "Out".
            outletControl1.Socket = new OutletSocketInfo(_component, "Out", null);

            _iconPanel.BackgroundImage = component.Icon;

            _titleLabel.Text = DesignerDisplayTitle;

            this.Menu = new ContextMenu(new MenuItem[]{
                new MenuItem(Resources.FeedComponentMenuShowPff,new EventHandler(showPffMenuItem_Click)),
                new MenuItem(Resources.FeedComponentMenuShowErrors,new EventHandler(showErrorsMenuItem_Click)),
                new MenuItem(Resources.FeedComponentMenuDelete,new EventHandler(deleteMenuItem_Click)),
                new MenuItem("-"),
                new MenuItem(Resources.FeedComponentMenuRefresh,new EventHandler(refreshMenuItem_Click)),
                new MenuItem("-"),
                new MenuItem(Resources.FeedComponentMenuProperties,new EventHandler(propertiesMenuItem_Click))});
        }

		#endregion Constructors 

		#region Methods (8) 

		// Protected Methods (1) 

        /// <summary>
        /// Updates the title when a component property changes
        /// </summary>
        protected override void ComponentPropertyChanged()
        {
            _titleLabel.Text = DesignerDisplayTitle;
        }

		// Other Methods (7) 

        private string GetDisplayText()
        {
            // Uses the component's Title and falls back to its Name when the Title is null or
            // empty.
            string text = _component.Title;

            if (string.IsNullOrEmpty(text))
            {
                text = _component.Name;
            }

            return text;
        }

		/// <summary>
		/// Handles clicking on the feed refresh
		/// </summary>
		protected void refreshMenuItem_Click(object sender, EventArgs e)
		{
			_component.RefreshData(false);
		}

		private void _iconPanel_MouseClick(object sender, MouseEventArgs e)
		{
			// Drops the menu one pixel left of the icon's left edge and one pixel below its
			// bottom, so it opens just under the icon.
			Menu.Show(this, new Point(_iconPanel.Left-1, _iconPanel.Bottom+1));
		}


		private void _iconPanel_MouseEnter(object sender, EventArgs e)
		{
			// The border appears only while the pointer is over the icon, as a hover cue; the
			// MouseLeave handler removes it.
			_iconPanel.BorderStyle = BorderStyle.FixedSingle;
		}

		private void _iconPanel_MouseLeave(object sender, EventArgs e)
		{
			_iconPanel.BorderStyle = BorderStyle.None;
		}

        private void _titleLabel_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent("UniformResourceLocator"))
                {
                    // The cast assumes the URL data comes as a MemoryStream; any other type throws
                    // InvalidCastException, which the catch below logs.
                    MemoryStream stream = (MemoryStream)e.Data.GetData("UniformResourceLocator", true);
                    string uri = System.Text.Encoding.ASCII.GetString(stream.ToArray());
                    if (uri == null)
                    {
                        uri = "";
                    }
                    else
                    {
                        uri = uri.Replace("\0", "").Trim();
                    }
                    // new Uri throws UriFormatException on an empty or relative string, so such
                    // drops reach the catch and the component's URL stays as it was.
                    _component.SetUrl(new Uri(uri));
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failed drop never escapes into the
                // drag-and-drop loop.
                MivaniaTracer.WriteError(this.GetType(), "_titleLabel_DragDrop", "Exception {0}", new object[] { ex.ToString() });
            }
        }

        /// <summary>
        /// Handles drag events for incoming drops
        /// </summary>
        private void _titleLabel_DragEnter(object sender, DragEventArgs e)
        {
            // Only data in the URL format gets the Link effect; with None, Windows Forms does not
            // raise DragDrop, so the drop handler only sees URL data.
            if (e.Data.GetDataPresent("UniformResourceLocator"))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

		#endregion Methods 

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedReaderDesigner));
            outletControl1 = new OutletSocketControl();
            _iconPanel = new Panel();
            _titleLabel = new Label();
            this.SuspendLayout();

            // 
            // outletControl1
            // 
            resources.ApplyResources(outletControl1, "outletControl1");
            outletControl1.Name = "outletControl1";

            // 
            // _iconPanel
            // 
            resources.ApplyResources(this._iconPanel, "_iconPanel");
            this._iconPanel.Name = "_iconPanel";
            this._iconPanel.MouseLeave += new EventHandler(_iconPanel_MouseLeave);
            this._iconPanel.MouseClick += new MouseEventHandler(_iconPanel_MouseClick);
            this._iconPanel.MouseEnter += new EventHandler(_iconPanel_MouseEnter);

            // 
            // _titleLabel
            // 
            this._titleLabel.AllowDrop = true;
            resources.ApplyResources(this._titleLabel, "_titleLabel");
            this._titleLabel.Name = "_titleLabel";
            this._titleLabel.DragEnter += new DragEventHandler(_titleLabel_DragEnter);
            this._titleLabel.DragDrop += new DragEventHandler(_titleLabel_DragDrop);
            this.Controls.Add(this._titleLabel);

            this.Controls.Add(this._iconPanel);
            this.Controls.Add(outletControl1);
            this.Name = "FeedReaderDesigner";
            resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Placeholder reader for the parameterless constructor; not public, so it stays out of
        /// the toolbox. It has no URL, so it never reads.
        /// </summary>
        private class DummyFeedReader : FeedReader
        {
            protected override PffDocument Read(Uri url)
            {
                return new PffDocument();
            }
        }
    }
}
