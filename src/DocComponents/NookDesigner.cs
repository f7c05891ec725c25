/*
 * Draws a Nook on a scrollable surface. Each FeedComponent gets a FeedComponentDesigner child
 * control, and each Connector gets a ConnectorDesigner that is kept in a list and painted by this
 * control. Setting Nook rebuilds both sets and subscribes to the nook's add and remove events, so
 * the designers follow later changes. Selection holds one component or one connector, and Deselect
 * runs before every new selection. A mouse press on a connector starts an adjuster that mouse
 * moves drive until the button is released, and then UpdateSize grows the surface to fit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public class NookDesigner : ScrollableControl
    {
        private IContainer components = null;
        private Nook _nook;
        /// <summary>
        /// At most one of these two is non-null, because both selection setters call Deselect
        /// before setting either.
        /// </summary>
        private FeedComponentDesigner _selectedComponentDesigner;
        private ConnectorDesigner _selectedConnectorDesigner;
        /// <summary>
        /// Delegate returned by AdjustFrom. It is non-null only between a mouse press on a
        /// connector and the next mouse release.
        /// </summary>
        private ConnectorDesigner.Adjuster _activeConnectorAdjuster;
        /// <summary>
        /// ConnectorNearPoint tests from index 0 and OnPaint draws from the last index down to 0.
        /// So the entry at index 0 is hit first and painted last.
        /// </summary>
        private IList<ConnectorDesigner> _connectorDesigners = new List<ConnectorDesigner>();

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        public NookDesigner()
        {
            InitializeComponent();

            // Double buffering and user painting let OnPaint draw the connector lines without
            // flicker. Selectable lets the control take focus in Deselect.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.Selectable, true);
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Nook Nook
        {
            get
            {
                return _nook;
            }
            set
            {
                if (_nook != null)
                {
                    // Unhooking the old nook first stops its events from reaching designers that
                    // are about to be removed.
                    _nook.ComponentAdded -= this._nook_ComponentAdded;
                    _nook.ComponentRemoved -= this._nook_ComponentRemoved;
                    _nook.ConnectorAdded -= this._nook_ConnectorAdded;
                    _nook.ConnectorRemoved -= this._nook_ConnectorRemoved;
                    // The selection belongs to the old nook's designers.
                    Deselect();
                    // need to remove designers that exist
                    foreach (Control ctl in new System.Collections.ArrayList(this.Controls))
                        ctl.Dispose();

                    this.Controls.Clear();
                    _connectorDesigners.Clear();
                }
                _nook = value;

                if (_nook != null)
                {
                    foreach (FeedComponent comp in _nook.Components)
                    {
                        FeedComponentDesigner fd = FeedComponentDesignerFactory.CreateDesigner(comp);
                        this.Controls.Add(fd);
                    }
                    // Also covers the case where there was no previous nook, when the clear above
                    // did not run.
                    _connectorDesigners.Clear();
                    foreach (Connector cn in _nook.Connectors)
                    {
                        ConnectorDesigner cd = new ConnectorDesigner(this, cn);
                        _connectorDesigners.Add(cd);
                    }

                    _nook.ComponentAdded += this._nook_ComponentAdded;
                    _nook.ComponentRemoved += this._nook_ComponentRemoved;
                    _nook.ConnectorAdded += this._nook_ConnectorAdded;
                    _nook.ConnectorRemoved += this._nook_ConnectorRemoved;
                }

                // Repaints so the new connector set is drawn.
                this.Invalidate();
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public FeedComponent SelectedComponent
        {
            get
            {
                if (_selectedComponentDesigner == null)
                    return null;

                // The selected component is read from the selected designer and not stored on its
                // own.
                return _selectedComponentDesigner.Component;
            }
            set
            {
                // Setting null, or a component with no designer here, leaves nothing selected.
                Deselect();

                if (value != null)
                {
                    FeedComponentDesigner fcd = FindDesignerFor(value);
                    if (fcd != null)
                    {
                        fcd.Selected = true;
                        // Focus sends keyboard input to the designer that is now selected.
                        fcd.Focus();
                        _selectedComponentDesigner = fcd;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Connector SelectedConnector
        {
            get
            {
                if (_selectedConnectorDesigner == null)
                    return null;

                return _selectedConnectorDesigner.Connector;
            }
            set
            {
                Deselect();

                if (value != null)
                {
                    ConnectorDesigner cd = FindDesignerFor(value);
                    if (cd != null)
                    {
                        cd.Selected = true;
                        // Moves the connector to the front of the list so it is painted on top and
                        // found first by hit tests.
                        BringConnectorToFront(cd);
                        _selectedConnectorDesigner = cd;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Unhooking here stops the nook's events from calling into a disposed control.
                if (_nook != null)
                {
                    _nook.ComponentAdded -= this._nook_ComponentAdded;
                    _nook.ComponentRemoved -= this._nook_ComponentRemoved;
                    _nook.ConnectorAdded -= this._nook_ConnectorAdded;
                    _nook.ConnectorRemoved -= this._nook_ConnectorRemoved;

                    _nook = null;
                }
            }
            base.Dispose(disposing);
        }


        private void _nook_ComponentAdded(object sender, FeedComponentEventArgs e)
        {
            FeedComponentDesigner fc = FeedComponentDesignerFactory.CreateDesigner(e.Component);
            this.Controls.Add(fc);
            // BringToFront puts the new designer at the top of the z-order, above existing
            // children.
            fc.BringToFront();
        }

        private void _nook_ComponentRemoved(object sender, FeedComponentEventArgs e)
        {
            FeedComponentDesigner fc = FindDesignerFor(e.Component);
            // A component that has no designer is ignored.
            if (fc == null)
                return;
            // As for connectors, a removed component is no longer the selection.
            if (SelectedComponent == e.Component)
                Deselect();
            // Plugs are detached before the designer is removed and disposed.
            fc.UnplugAll();

            this.Controls.Remove(fc);
            fc.Dispose();
        }

        private void _nook_ConnectorAdded(object sender, ConnectorEventArgs e)
        {
            ConnectorDesigner cc = new ConnectorDesigner(this, e.Connector);
            // New connectors are added at the end of the list, behind those already present in
            // hit-test order.
            _connectorDesigners.Add(cc);
            cc.Invalidate();
        }

        private void _nook_ConnectorRemoved(object sender, ConnectorEventArgs e)
        {
            ConnectorDesigner cc = FindDesignerFor(e.Connector);
            if (SelectedConnector == e.Connector)
                Deselect();

            cc.UnplugAll();
            // The connector is unplugged and detached before it leaves the list, so it is no
            // longer drawn or hit-tested.
            cc.Detach();

            _connectorDesigners.Remove(cc);
        }

        public void Deselect()
        {
            if (_selectedComponentDesigner != null)
            {
                // Each designer is invalidated so its selection look is repainted after the flag
                // clears.
                _selectedComponentDesigner.Invalidate();
                _selectedComponentDesigner.Selected = false;
                _selectedComponentDesigner = null;
            }

            if (_selectedConnectorDesigner != null)
            {
                _selectedConnectorDesigner.Invalidate();
                _selectedConnectorDesigner.Selected = false;
                _selectedConnectorDesigner = null;
            }
            // Takes focus back to the surface after a selection is cleared.
            this.Focus();
        }

        /// <summary>
        /// Searches the child controls one by one. The 'as' cast skips children that are not
        /// component designers, such as plug controls. It returns the first match or null.
        /// </summary>
        public FeedComponentDesigner FindDesignerFor(FeedComponent fc)
        {
            foreach (Control ctl in this.Controls)
            {
                FeedComponentDesigner designer = ctl as FeedComponentDesigner;
                if (designer != null && designer.Component == fc)
                    return designer;
            }
            return null;
        }

        /// <summary>
        /// Searches the connector list one by one and returns the first match or null.
        /// </summary>
        public ConnectorDesigner FindDesignerFor(Connector connector)
        {
            foreach (ConnectorDesigner cd in _connectorDesigners)
            {
                if (cd.Connector == connector)
                    return cd;
            }
            return null;
        }

        /// <summary>
        /// A null socket gives null. Otherwise the socket's component designer resolves the socket
        /// control.
        /// </summary>
        public SocketControl FindSocketControlForSocket(SocketInfo socket)
        {
            if (socket == null)
                return null;

            FeedComponentDesigner fc = FindDesignerFor(socket.Component);
            return fc.FindSocketControlForSocket(socket);
        }

        /// <summary>
        /// In WinForms, child index 0 is the top of the z-order. With 3 components, both plug
        /// controls are moved to index 3, directly after the first three children.
        /// </summary>
        private void BringConnectorToFront(ConnectorDesigner cd)
        {
            _connectorDesigners.Remove(cd);
            _connectorDesigners.Insert(0, cd);

            this.Controls.SetChildIndex(cd.SourcePlugControl, this.Nook.Components.Count);
            this.Controls.SetChildIndex(cd.SinkPlugControl, this.Nook.Components.Count);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // Connectors are drawn only when a nook is set, and before base painting.
            if (_nook != null) {
                // draw from buttom to top because this will make any overlaping connectors
                // look better in that the items created last get drawn last, on top 
                for (int i = _connectorDesigners.Count - 1; i >= 0; i--) {
                    ConnectorDesigner cd = _connectorDesigners[i];

                    cd.Draw(e.Graphics);
                }
            }

            base.OnPaint(e);
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            ConnectorDesigner cnctr = ConnectorNearPoint(e.Location);
            if (cnctr != null)
            {
                // The adjuster is kept so the following mouse moves reshape this connector.
                // Selecting it then deselects whatever was selected before.
                _activeConnectorAdjuster = cnctr.AdjustFrom(e.Location);
                this.SelectedConnector = cnctr.Connector;
            }
            else
            {
                Deselect();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_activeConnectorAdjuster != null) {
                // While dragging, every move passes the new point to the adjuster.
                this._activeConnectorAdjuster(e.Location);
            }
            else {
                ConnectorDesigner cnctr = ConnectorNearPoint(e.Location);
                if (cnctr != null)
                {
                    // The cursor shows the direction the segment under the mouse can be dragged.
                    // Other adjustment types leave the cursor as it is.
                    switch (cnctr.PointOnAdjustment(e.Location))
                    {
                        case ConnectorDesigner.AdjustmentType.Horizontal:
                            this.Cursor = Cursors.SizeWE;
                            break;
                        case ConnectorDesigner.AdjustmentType.Vertical:
                            this.Cursor = Cursors.SizeNS;
                            break;
                        default:
                            break;
                    }
                }
                else {
                    this.Cursor = Cursors.Default;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing ends the drag, and UpdateSize then grows the surface to fit the new path.
            _activeConnectorAdjuster = null;
            UpdateSize();
            base.OnMouseUp(e);
        }


        private ConnectorDesigner ConnectorNearPoint(Point p)
        {
            // Returns the first connector in list order whose OnPoint accepts the point, or null.
            foreach (ConnectorDesigner cnctr in _connectorDesigners)
            {
                if (cnctr.OnPoint(p))
                    return cnctr;
            }

            return null;
        }

        // need to go through all the children and continuously adjust our size until all
        // children are contained in our bounds. Any adjustments in the width or height of our
        // own sizes need to be sent to the parent when it knows to recalc
        public void UpdateSize()
        {
            // Rectangles are produced lazily, so shifts made for one rectangle already apply to
            // the rectangles read after it.
            foreach (Rectangle cr in EnumerateChildrenRectangles())
            {
                if (cr.Right > this.Width)
                    Width += cr.Right - Width + 16;
                if (cr.Bottom > this.Height)
                    Height += cr.Bottom - Height + 16;
                if (cr.Left < 0)
                {
                    // Example: cr.Left -20 gives an offset of 36. The surface widens by 36 and the
                    // contents move right by 36, so the rectangle ends 16 pixels inside.
                    int offset = -cr.Left + 16;
                    Width += offset;
                    foreach (Control c in this.Controls)
                    {
                        if (!(c is PlugControl) || !((PlugControl)c).Connected)
                        {
                            // we don't want to move the plug controls or else they
                            // would become disconnected from the rest of the connector
                            c.Left += offset;
                        }
                    }
                    // we want to adjust the path points too
                    foreach (ConnectorDesigner cd in _connectorDesigners)
                    {
                        // Moves the connector path points by the same offset as the controls, so
                        // lines stay attached.
                        cd.ShiftAdjustments(offset, 0);
                    }
                }
                if (cr.Top < 0)
                {
                    // Same as the left edge: with cr.Top -10, Height grows by 26 and the contents
                    // move down by 26.
                    int offset = -cr.Top + 16;
                    Height += offset;
                    foreach (Control c in this.Controls)
                    {
                        if (!(c is PlugControl) || !((PlugControl)c).Connected)
                        {
                            // we don't want to move the plug controls or else they
                            // would become disconnected from the rest of the connector
                            c.Top += offset;
                        }
                    }
                    foreach (ConnectorDesigner cd in _connectorDesigners)
                    {
                        cd.ShiftAdjustments(0, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the bounds of the child controls first, then each connector's path rectangle.
        /// </summary>
        private IEnumerable<Rectangle> EnumerateChildrenRectangles()
        {
            // get the children rectangles
            foreach (Control c in this.Controls)
            {
                yield return c.Bounds;
            }
            // get the connector line rectangles
            foreach (ConnectorDesigner cd in _connectorDesigners)
            {
                yield return cd.PathRectangle;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // Passes key presses straight to the base handling.
            base.OnKeyDown(e);
        }

    }
}
