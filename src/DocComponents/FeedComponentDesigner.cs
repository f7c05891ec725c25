using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using DraveLin.Common;
using System.Drawing;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
    /// <summary>
    /// The base Control that must be implemented by any DocComponent
    /// that exposes a visual representation on a Nook builder canvas.
    /// </summary>
    public class FeedComponentDesigner : UserControl
    {
        /// <summary>
        /// Drag positions and sizes snap to multiples of twice this value.
        /// </summary>
        private const int GRID_SIZE = 8;

        private FeedComponent _component;
        private bool _selected;
        private ContextMenu _menu;

        /// <summary>
        /// The <see cref="FeedComponent"/> object associated with
        /// this Control.
        /// </summary>
        public FeedComponent Component
        {
            get { return _component; }
        }

        /// <summary>
        /// Flag indicating if the component is selected on the
        /// designer.
        /// </summary>
        public bool Selected
        {
            // Selected and error state both decide the back color, so changing either must go
            // through SetColor.
            get { return _selected; }
            set 
            { 
                _selected = value; 
                SetColor();
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the parent <see cref="NookDesigner"/> canvas.
        /// </summary>
        protected NookDesigner NookDesigner
        {
            // The designer must be hosted directly on a NookDesigner canvas, or this cast fails.
            get { return (NookDesigner)Parent; }
        }

        /// <summary>
        /// ContextMenu available to the UI.
        /// </summary>
        protected ContextMenu Menu
        {
            get { return _menu; }
            set { _menu = value; }
        }

        /// <summary>
        /// The title of the <see cref="FeedComponent"/>
        /// that is usually presented to the UI.
        /// </summary>
        protected string DesignerDisplayTitle
        {
            get 
            {
                // Falls back to Name when Title is null or empty. Anything longer than 20
                // characters is cut to 20 plus "...", so the result is at most 23 characters long.
                string title = _component.Title;
                if (String.IsNullOrEmpty(title)) title = _component.Name;
                if (title.Length > 20)
                    return title.Substring(0, 20) + "...";
                else
                    return title;
            }
        }

        /// <summary>
        /// Constructor used by the designer.  You should never
        /// instantiate a DocComponent directly.  This constructor
        /// is for the Designer's use only.
        /// </summary>
        public FeedComponentDesigner()
            :this(new DummyFeedComponent()) //DesignMode is always false here
        {
        }

        /// <summary>
        /// Constructor used by runtime DocComponent authors.  You
        /// would pass in a subclass of FeedComponent to switch
        /// the DesignComponent to an initialized state.
        /// </summary>
        /// <param name="component"></param>
        public FeedComponentDesigner(FeedComponent component)
        {
            // Size, color and Location are set after InitializeComponent so they override whatever
            // the resources applied.
            InitializeComponent();

            //DocComponent base dimensions and colors
            Size = new Size(96, 64);
            BackColor = Color.LightSteelBlue;

            //Design data
            _component = component;
            _component.RefreshViewProcessingCompleted += new EventHandler(_component_RefreshViewProcessingCompleted);
            _component.PropertiesChanged += _component_PropertyChanged;
            // Setting Location raises OnMove, which writes the same value back to the component.
            Location = _component.Location;
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooking the component's events lets it outlive this control without calling back
            // into a disposed designer. Afterwards Component returns null and SetColor does
            // nothing.
            if (_component != null)
            {
                _component.RefreshViewProcessingCompleted -= new EventHandler(_component_RefreshViewProcessingCompleted);
                _component.PropertiesChanged -= _component_PropertyChanged;
                _component = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the BackColor of the Designer.
        /// </summary>
        protected void SetColor()
        {
            if (_component == null) return;

            // The error color is assigned last, so errors win over selection.
            Color color = Color.LightSteelBlue;
            if (_selected) 
                color = Color.RoyalBlue;
            if (_component.HasErrors)
                color = Color.Firebrick;
            
            BackColor = color;

            //child controls that have Transparent for BackColor to show the parent color
            //should have a black font.
            Color labelColor = SystemColors.WindowText;
            if (_selected || _component.HasErrors)
                labelColor = Color.White;

            foreach (Control c in Controls)
                if (c is Label) ForeColor = labelColor;
        }

        /// <summary>
        /// OnLoad, we want to glue in all our mouse handlers for any
        /// child control of our own.  This is so we inherit the 
        /// drag/drop behaviors.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Labels and transparent children would otherwise swallow mouse input, so their events
            // are forwarded to this control's handlers and dragging still works when the press
            // lands on them.
            foreach (Control c in Controls)
            {
                if (c.BackColor == Color.Transparent || c is Label)
                {
                    c.MouseDown += new MouseEventHandler(child_MouseDown);
                    c.MouseMove += new MouseEventHandler(child_MouseMove);
                    c.MouseUp += new MouseEventHandler(child_MouseUp);
                    c.MouseDoubleClick += new MouseEventHandler(child_MouseDoubleClick);
                    c.MouseClick += new MouseEventHandler(child_MouseClick);
                }
            }

            SetColor();
            base.OnLoad(e);
        }

        /// <summary>
        /// A child's mouse event moved from the child's coordinates into this control's.
        /// </summary>
        private static MouseEventArgs InDesignerCoordinates(object sender, MouseEventArgs e)
        {
            Control child = (Control)sender;
            return new MouseEventArgs(e.Button, e.Clicks, e.X + child.Left, e.Y + child.Top, e.Delta);
        }

        private void child_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(InDesignerCoordinates(sender, e));
        }

        private void child_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(InDesignerCoordinates(sender, e));
        }

        private void child_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(InDesignerCoordinates(sender, e));
        }

        private void child_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(InDesignerCoordinates(sender, e));
        }

        private void child_MouseClick(object sender, MouseEventArgs e)
        {
            if (_menu != null && e.Button == MouseButtons.Right)
                _menu.Show((Control)sender, e.Location);
        }

        /// <summary>
        /// ContextMenu event handler for menu item to show the
        /// raw xml representation of the <see cref="FeedComponent"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void showPffMenuItem_Click(object sender, EventArgs e)
        {
            FeedInspectorForm inspector = new FeedInspectorForm(_component.LatestFeedDocument);
            inspector.ShowDialog();
        }

        /// <summary>
        /// ContextMenu event handler for menu item to show the
        /// currently known errors in the <see cref="FeedComponent"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void showErrorsMenuItem_Click(object sender, EventArgs e)
        {
            // With no errors or no feed document, control falls through to the "nothing to show"
            // message.
            if (_component.HasErrors)
                if (_component.LatestFeedDocument != null)
                {
                    FeedInspectorForm inspector = new FeedInspectorForm(this.DesignerDisplayTitle, _component.LatestFeedDocument.Errors);
                    inspector.ShowDialog();
                    return;
                }
            MessageBox.Show(Resources.ExceptionNoErrorsToShow, Resources.MessageBoxTitle, MessageBoxButtons.OK);
        }

        /// <summary>
        /// ContextMenu event handler for the delete menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void deleteMenuItem_Click(object sender, EventArgs e)
        {
            // Removal must come before Dispose, because Dispose sets _component to null.
            NookDesigner.Nook.Components.Remove(_component);
            Dispose();
        }

        /// <summary>
        /// ContextMenu event handler for the properties edit menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void propertiesMenuItem_Click(object sender, EventArgs e)
        {
            EditProperties();
        }

        /// <summary>
        /// Method initiates the Component Properties edit dialog.
        /// </summary>
        public void EditProperties()
        {
            using (new WaitCursor())
            {
                ComponentTextProperty titleProp =
                    new ComponentTextProperty(Resources.FeedComponentPropertiesTitleLabel,
                                              String.Format(Resources.FeedComponentPropertiesTitleToolTip, _component.Name),
                                              "", _component.Title,
                                              Resources.FeedComponentPropertiesTitleRegex, Resources.FeedComponentPropertiesTitleRegexHelp);
                ComponentTextProperty descProp =
                    new ComponentTextProperty(Resources.FeedComponentPropertiesDescriptionLabel,
                                              String.Format(Resources.FeedComponentPropertiesDescriptionToolTip, _component.Name),
                                              "", _component.Description, null, null);

                ComponentProperty[] propPage = _component.Settings;
                ComponentPropertiesForm propForm = new ComponentPropertiesForm(String.Format(Resources.FeedComponentPropertiesFormTitle, _component.Name), titleProp, descProp, propPage);
                // Title, description and settings are written back only on OK. Cancel leaves the
                // component as it was.
                if (propForm.ShowDialog() == DialogResult.OK)
                {
                    _component.Title = titleProp.Value;
                    _component.Description = descProp.Value;
                    _component.Settings = propPage;

                    DoPostEditPropertiesProcessing();
                }
                propForm.Dispose();
                propForm = null;
            }
        }

        /// <summary>
        /// Optional post edit properties processing.
        /// </summary>
        protected virtual void DoPostEditPropertiesProcessing()
        {
        }

        /// <summary>
        /// Returns a designer <see cref="SocketControl"/>
        /// given a corresponding <paramref name="socket"/>.
        /// Used by the NookFileFormat loader code to
        /// correctly wire together <see cref="FeedComponent"/>s.
        /// </summary>
        /// <param name="socket">Socket</param>
        /// <returns></returns>
        public SocketControl FindSocketControlForSocket(SocketInfo socket)
        {
            if (socket == null)
                throw new ArgumentNullException("socket");

            // Only direct children are searched, unlike EnumerateSocketControls, which recurses.
            // Returns null when no socket matches.
            foreach (Control c in Controls)
            {
                SocketControl sc = c as SocketControl;
                if (sc != null)
                    if (socket.Equals(sc.Socket))
                        return sc;
            }
            return null;
        }

        /// <summary>
        /// Enumerates over all <see cref="SocketControl"/>s
        /// in this <see cref="FeedComponentDesigner"/>.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SocketControl> EnumerateSocketControls()
        {
            return EnumerateSocketControlsOn(this);
        }

        private static IEnumerable<SocketControl> EnumerateSocketControlsOn(Control control)
        {
            foreach (Control c in control.Controls)
            {
                // A SocketControl is returned without looking inside it. Any other control is
                // searched recursively for nested sockets.
                if (c is SocketControl)
                    yield return (SocketControl)c;
                else
                    foreach (SocketControl sc in EnumerateSocketControlsOn(c))
                        yield return sc;
            }
        }

        /// <summary>
        /// Disconnects all <see cref="SocketControl"/>s.
        /// </summary>
        public void UnplugAll()
        {
            foreach (SocketControl sc in EnumerateSocketControls())
                sc.UnplugAll();
        }

        /// <summary>
        /// Overridden paint handler of the <see cref="FeedComponent"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        private Point _dragFrom = Point.Empty;

        /// <summary>
        /// Overridden to move the <see cref="FeedComponent"/> around
        /// on the <see cref="NookDesigner"/> canvas via dragging.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            BringToFront();
            // The press point is in client coordinates. While dragging, the control moves under
            // the cursor, so each move event yields only the small offset from this point.
            _dragFrom = e.Location;
            Cursor = Cursors.SizeAll;
            NookDesigner.SelectedComponent = this.Component;
        }

        /// <summary>
        /// Overridden to move the <see cref="FeedComponent"/> around
        /// on the <see cref="NookDesigner"/> canvas via dragging.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragFrom != Point.Empty)
            {
                Left += e.X - _dragFrom.X;
                Top += e.Y - _dragFrom.Y;
            }
        }

        /// <summary>
        /// Overridden to complete dragging the <see cref="FeedComponent"/>
        /// around on the <see cref="NookDesigner"/> canvas via dragging.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A tile deleted from its menu while the button was down is gone from the canvas.
            if (_dragFrom != Point.Empty && !IsDisposed)
            {
                // Snaps to a multiple of 16 (for positions of 8 or more). Example: Left 45 gives
                // (37 % 16) = 5, then 45 - 5 + 8 = 48. Any Left from 40 to 55 becomes 48.
                Left = Left - ((Left - GRID_SIZE) % (GRID_SIZE * 2)) + GRID_SIZE;
                Top = Top - ((Top - GRID_SIZE) % (GRID_SIZE * 2)) + GRID_SIZE;
                _dragFrom = Point.Empty;
                Cursor = Cursors.Default;
                // The canvas is resized after snapping so it fits the final position.
                NookDesigner.UpdateSize();
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            EditProperties();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (_menu != null && e.Button == MouseButtons.Right)
                _menu.Show(this, e.Location);
        }

        /// <summary>
        /// Overridden to move the just the Component location when
        /// we change our location
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMove(EventArgs e)
        {
            // Keeps the component's stored Location in step during drags and snapping.
            Component.Location = Location;
            base.OnMove(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Snaps size to a multiple of 16. Example: Width 100 gives (92 % 16) = 12, then 100 -
            // 12 + 8 = 96. Setting Width or Height here raises OnResize again, but a snapped value
            // maps to itself, so the recursion stops.
            Width = Width - ((Width - GRID_SIZE) % (GRID_SIZE * 2)) + GRID_SIZE;
            Height = Height - ((Height - GRID_SIZE) % (GRID_SIZE * 2)) + GRID_SIZE;
            // The rounded region depends on the client size, so it must be rebuilt after every
            // resize.
            UpdateRegion();
            base.OnResize(e);
        }

        /// <summary>
        /// Method for recalculating the window region to exclude rounded corners.
        /// </summary>
        protected virtual void UpdateRegion()
        {
            //draws the background as a round rect
            using (GraphicsPath path = Utils.GetRoundedRectanglePath(ClientRectangle, 2))
                Region = new Region(path);
        }

        //Designer generated code...

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedComponentDesigner));
            this.SuspendLayout();
            // 
            // FeedComponentDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FeedComponentDesigner";
            this.ResumeLayout(false);

        }

        void _component_RefreshViewProcessingCompleted(object sender, EventArgs e)
        {
            SetColor();
        }

        private void _component_PropertyChanged(object sender, EventArgs e)
        {
            this.ComponentPropertyChanged();
        }

        protected virtual void ComponentPropertyChanged()
        {
        }
    }
}
