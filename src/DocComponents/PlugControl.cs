/*
 * An abstract draggable plug that snaps into SocketControl instances found among its parent's
 * controls. OnMouseDown starts a drag and selects the connector. Each OnMouseMove assigns
 * SnapLocation, which looks near the new position for an accepting socket and either plugs in or
 * unplugs and moves freely. While plugged in, the plug follows the socket's SocketMoved event, and
 * OnMouseUp ends the drag and asks the parent NookDesigner to update its size. Subclasses supply
 * the snap-point offset, the ConnectorSocket storage and the region shape, and painting shows the
 * state: gray, green when selected, red with "?" when not connected.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
    public abstract class PlugControl : Control
    {
        #region Constructor

        public PlugControl()
            : base()
        {
            InitializeComponent();

            // Changing Size raises OnResize, so the subclass's UpdateRegion already runs from this
            // base constructor.
            this.Size = new System.Drawing.Size(24, 16);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The snap point in parent coordinates: Location plus the subclass offset, so Location
        /// (100,50) with offset (0,8) gives (100,58).
        /// </summary>
        public Point SnapLocation
        {
            get
            {
                return Utils.AddPoint(this.Location, GetSnapPoint());
            }
            set
            {
                // Converts a requested snap point back to a top-left position before searching for
                // a socket.
                Point location = Utils.SubtractPoint(value, GetSnapPoint());

                // The search area is the plug's own rectangle widened 4 pixels above and below; at
                // (100,50) with size 24x16 it is Rectangle(100,46,24,24).
                Rectangle nearPoint = new Rectangle(
                    location.X,
                    location.Y - 4,
                    Width,
                    Height + 8);

                SocketControl sc = FindAcceptingSocketControl(
                    this.Parent, nearPoint);

                // On a match the position comes from PlugInTo through the socket's snap location,
                // so Location is not set here.
                if (sc != null)
                {
                    PlugInTo(sc);
                    return;
                }

                // No accepting socket is near, so any old connection is dropped and the plug moves
                // freely to the requested spot.
                if (Connected)
                {
                    Unplug();
                }

                this.Location = location;
            }
        }

        public bool Connected
        {
            get
            {
                return (_pluggedInTo != null);
            }
        }

        #endregion

        #region Public virtual/abstract

        /// <summary>
        /// Does nothing when not connected; otherwise leaves the socket, stops following it, clears
        /// ConnectorSocket and repaints in the disconnected colors.
        /// </summary>
        public virtual void Unplug()
        {
            if (_pluggedInTo == null)
            {
                // bail out, we're not connected!
                return;
            }

            _pluggedInTo.UnregisterPlug(this);
            // Removing through a new delegate works because delegates compare equal by target and
            // method.
            _pluggedInTo.SocketMoved -= new EventHandler(_pluggedInTo_SocketMoved);
            _pluggedInTo = null;

            this.ConnectorSocket = null;
            Invalidate();
        }

        protected abstract SocketInfo ConnectorSocket
        {
            get;
            set;
        }

        protected abstract Point GetSnapPoint();

        protected abstract void UpdateRegion();

        #endregion


        #region Private methods

        /// <summary>
        /// Leaves any earlier socket first, so the plug is registered with at most one socket and
        /// follows only that socket's moves.
        /// </summary>
        private void PlugInTo(SocketControl sc)
        {
            //Checks
            if (sc == null) throw new ArgumentNullException("sc");

            if (_pluggedInTo != null)
            {
                _pluggedInTo.UnregisterPlug(this);
                //Remove events
                _pluggedInTo.SocketMoved -= new EventHandler(_pluggedInTo_SocketMoved);
            }

            _pluggedInTo = sc;

            if (_pluggedInTo != null)
            {
                _pluggedInTo.RegisterPlug(this);
                //Register event
                _pluggedInTo.SocketMoved += new EventHandler(_pluggedInTo_SocketMoved);

                // Runs the move handler once at once, so the plug jumps onto the socket's snap
                // point without waiting for the socket to move.
                _pluggedInTo_SocketMoved(null, EventArgs.Empty);
            }

            this.ConnectorSocket = sc.GetSocket();
            Invalidate();
        }

        private void _pluggedInTo_SocketMoved(object sender, EventArgs e)
        {
            // Places the plug so that its own snap point lies on the socket's snap location.
            Location = Utils.SubtractPoint(_pluggedInTo.SnapLocation, GetSnapPoint());
        }

        protected override void OnResize(EventArgs e)
        {
            // The region is reshaped before the base class raises Resize, so handlers see the new
            // shape.
            UpdateRegion();
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //paint everything here

            Color ttop = Color.Gainsboro;
            Color tbot = Color.DimGray;

            // ConnectorDesigner must be assigned before the control paints. Disconnected red is
            // checked last, so it wins over selected green, which in turn replaces the default
            // gray.
            if (this.ConnectorDesigner.Selected)
            {
                ttop = Color.PaleGreen;
                tbot = Color.ForestGreen;
            }

            if (!Connected)
            {
                ttop = Color.Red;
                tbot = Color.DarkRed;
            }


            // A horizontal gradient across the full width; only the clip rectangle is filled.
            using (Brush top = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0),
                                                              new Point(Width, 0),
                                                              ttop,
                                                              tbot))
            {


                e.Graphics.FillRectangle(top, e.ClipRectangle);
            }

            if (!Connected)
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    // A centered white "?" marks a plug that is not in any socket.
                    e.Graphics.DrawString("?", this.Font, Brushes.White, this.ClientRectangle, sf);
                }
            }
        }

        /// <summary>
        /// Used to find out if the plug fits into any socket 
        /// position we are currently dragging.
        /// </summary>
        private SocketControl FindAcceptingSocketControl(Control parent, Rectangle at)
        {
            // go thru all sockets, not just the closest one, as it is
            // possible to be within range of another socket, and we need
            // to retain the possibility of not plugging in.
            foreach (Control c in parent.Controls)
            {
                // A control that is not a socket is searched recursively, with the area moved into
                // its coordinates: an area at (100,46) inside a child at (30,10) becomes (70,36).
                // The first match in Controls order wins.
                SocketControl scCheck = c as SocketControl;
                if (scCheck == null)
                {
                    //Check its children
                    SocketControl result = FindAcceptingSocketControl(c, new Rectangle(new Point(at.Location.X - c.Left, at.Location.Y - c.Top), at.Size));
                    if (result != null)
                        return result;
                    continue;
                }

                // a little lee-way for magnetic attraction
                Rectangle inflated = Rectangle.FromLTRB(
                    scCheck.Left,
                    scCheck.Top - 2,
                    scCheck.Right,
                    scCheck.Bottom + 2);

                // A socket's bounds are grown 2 pixels above and below, and the socket must also
                // accept this plug.
                if (inflated.IntersectsWith(at) && scCheck.AcceptsPlug(this))
                {
                    // gotcha
                    return scCheck;
                }

            }

            // Null means no accepting socket is in range, so the caller moves the plug freely.
            return null;
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            SendToBack();
            _dragging = true;
            this.Cursor = Cursors.SizeAll;

            // Pressing the plug also makes its connector the selected one in the designer.
            this.ConnectorDesigner.NookDesigner.SelectedConnector = this.ConnectorDesigner.Connector;
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (_dragging)
            {
                // move us around until mouse button is released
                Point here = Utils.AddPoint(e.Location, this.Location);
                // The cursor is converted to parent coordinates and used as the new snap point, so
                // the plug's snap point follows the mouse.
                SnapLocation = here;
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (_dragging)
            {
                // The parent must be a NookDesigner here, because it is cast directly to update
                // its size after the drop.
                _dragging = false;
                this.Cursor = Cursors.Default;
                ((NookDesigner)this.Parent).UpdateSize();
            }
        }

        #endregion

        #region Private members

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Read when painting and on mouse down, so it has to be set before either happens.
        /// </summary>
        private ConnectorDesigner _connectorDesigner;
        /// <summary>
        /// Null when not plugged in; Connected is derived from it.
        /// </summary>
        private SocketControl _pluggedInTo;
        private bool _dragging;

        #endregion

        #region Public properties
        public ConnectorDesigner ConnectorDesigner
        {
            get
            {
                return _connectorDesigner;
            }
            set
            {
                _connectorDesigner = value;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion


    }
}
