/*
 * Lays out, draws and hit-tests a connector between two movable plug controls on a NookDesigner
 * surface, keeping the user's shape edits in the connector's ConnectorAdjustments object. The
 * constructor reuses or creates those adjustments, snaps the endpoints to any matching socket
 * controls, and adds the two plug controls to the owner. When a plug moves, AdjustEndpoints
 * updates the stored endpoints, clamps HBarTo and chooses a four-point or six-point route through
 * AdjustRoute. GetPath turns the adjustments into a polyline that drawing, hit testing, bounds and
 * invalidation all share. Dragging a bar goes through the closure that AdjustFrom returns, and
 * Detach unhooks and disposes the plug controls.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents {
	public class ConnectorDesigner {

        // The NookDesigner at the root of the control tree.
        private NookDesigner _owner;

        // The runtime connector that we connect together.
        private Connector _connector;

        // How the user has adjusted the connector.
        private ConnectorAdjustments _adjs;

        // Movable source and sink controls.
        private OutletPlugControl _sourcePlugControl;
        private InletPlugControl _sinkPlugControl;

        // Records whether the connector is currently selected.
        private bool _selected;

        // Readonly accessors to the important components.
        public NookDesigner NookDesigner {
            get { return _owner; }
        }
        public Connector Connector {
            get { return _connector; }
        }

        // Can be set to highlight the connector.
        public bool Selected {
            get { return _selected; }
            set {
                _selected = value;
                // Repaints the path area so the new highlight colour appears at once.
                Invalidate();
            }
        }


        // Readonly accessors to the plug controls.
        public OutletPlugControl SourcePlugControl {
            get { return _sourcePlugControl; }
        }
        public InletPlugControl SinkPlugControl {
            get { return _sinkPlugControl; }
        }

        // Return a rectangle that encloses all of the path of the connector.
        public Rectangle PathRectangle {
            get {
                int left, right, top, bottom;
                // GetPath always yields four or six points, so these sentinels are always
                // replaced.
                left = top = int.MaxValue;
                right = bottom = int.MinValue;
                foreach (Point p in GetPath()) {
                    if (p.X < left) left = p.X;
                    if (p.X > right) right = p.X;
                    if (p.Y < top) top = p.Y;
                    if (p.Y > bottom) bottom = p.Y;
                }
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
        }

		public ConnectorDesigner(NookDesigner owner, Connector connector) {
            _owner = owner;
            _connector = connector;
            // Existing adjustments are reused, so a connector keeps its shape each time a designer
            // is built for it.
            _adjs = (ConnectorAdjustments)connector.Adjustments;
            // With no stored adjustments, fresh ones seeded from any non-empty default points are
            // written back to the connector.
            if (_adjs == null) {
                _adjs = new ConnectorAdjustments();
                if (!_connector.DefaultFromPoint.IsEmpty)
                    _adjs.FromPoint = _connector.DefaultFromPoint;
                if (!_connector.DefaultToPoint.IsEmpty)
                    _adjs.ToPoint = _connector.DefaultToPoint;
                connector.Adjustments = _adjs;
            }

            SocketControl sc;

            // A socket control found for either end overrides the stored point with its snap
            // location.
            sc = NookDesigner.FindSocketControlForSocket(_connector.From);
            if (sc != null)
                _adjs.FromPoint = sc.SnapLocation;

            sc = NookDesigner.FindSocketControlForSocket(_connector.To);
            if (sc != null)
                _adjs.ToPoint = sc.SnapLocation;


            // Add the connector plug controls to the designer.
            _sourcePlugControl = new OutletPlugControl();
            _owner.Controls.Add(_sourcePlugControl);
            _sourcePlugControl.ConnectorDesigner = this;
            _sinkPlugControl = new InletPlugControl();
            _owner.Controls.Add(_sinkPlugControl);
            _sinkPlugControl.ConnectorDesigner = this;

            // Move the plug controls to their correct positions.
            _sourcePlugControl.SnapLocation = _adjs.FromPoint;
            // Positions are set before the Move handlers below are attached, so this first
            // placement does not run AdjustEndpoints.
            _sinkPlugControl.SnapLocation = _adjs.ToPoint;

            // Connect movement events so we can track a moved plug control.
            _sourcePlugControl.Move += PlugControl_Move;
            _sinkPlugControl.Move += PlugControl_Move;
		}

        /// <summary>
        /// Handlers are removed before the plug controls are removed and disposed, so later Move
        /// events no longer reach this designer.
        /// </summary>
        public void Detach() {
            _sourcePlugControl.Move -= PlugControl_Move;
            _owner.Controls.Remove(_sourcePlugControl);
            _sourcePlugControl.Dispose();
            _sinkPlugControl.Move -= PlugControl_Move;
            _owner.Controls.Remove(_sinkPlugControl);
            _sinkPlugControl.Dispose();
        }

        // A plug control has moved.  Adjust.
        private void PlugControl_Move(object sender, EventArgs e) {
            AdjustEndpoints();
        }

        // Unplug all control from their sockets on the designer surface.
        public void UnplugAll() {
            SourcePlugControl.Unplug();
            SinkPlugControl.Unplug();
        }

        // Adjust endpoint values for new plug locations.
        private void AdjustEndpoints() {
            // Each end is handled on its own; the route is invalidated before and after the change
            // so both the old and new lines repaint.
            Point from = _sourcePlugControl.SnapLocation;
            Point to = _sinkPlugControl.SnapLocation;
            // Is FROM different?
            // ------------------
            if (from != _adjs.FromPoint) {
                Invalidate();
                // Subtracting the horizontal shift keeps the vertical bar at the same absolute X:
                // moving From from X=100 to X=130 turns VBarFrom 80 into 50, so the bar stays at
                // X=180.
                if (!_adjs.FromPoint.IsEmpty)
                    _adjs.VBarFrom -= (from.X - _adjs.FromPoint.X);
                _adjs.FromPoint = from;
                AdjustHBarTo();
                AdjustRoute();
                Invalidate();
            }
            // Is TO different?
            // ----------------
            if (to != _adjs.ToPoint) {
                Invalidate();
                // Adding the upward shift keeps the horizontal bar (at ToPoint.Y + 32 + HBarTo) at
                // the same absolute Y when the sink moves.
                if (!_adjs.ToPoint.IsEmpty)
                    _adjs.HBarTo += (_adjs.ToPoint.Y - to.Y);
                _adjs.ToPoint = to;
                AdjustHBarTo();
                AdjustRoute();
                Invalidate();
            }

        }

        private void AdjustHBarTo() {
            // Keeps the horizontal bar at least 32 pixels from each end: with From.Y=300 and
            // To.Y=100 the range is 0 to 136, so the bar's Y lies between 132 and 268.
            _adjs.HBarTo = BoundWithin(_adjs.HBarTo, 0, _adjs.FromPoint.Y - _adjs.ToPoint.Y - 64);
        }

        private int BoundWithin(int value, int low, int high) {
            // When high is below low, the result is low; for endpoints fewer than 64 pixels apart
            // vertically, HBarTo becomes 0.
            return Math.Max(low, Math.Min(value, high));
        }

        /// <summary>
        /// Maps the control's centre to screen coordinates and back into the owner's client
        /// coordinates, so nesting depth does not matter.
        /// </summary>
        private Point ControlCentreOnDesignerSurface(Control control) {
            // Be cool about multi-monitor situations!
            Point p1 = control.PointToScreen(new Point(control.Width / 2, control.Height / 2));
            return _owner.PointToClient(p1);
        }

        /// <summary>
        /// Chooses the route from the endpoint heights; the four-point route needs the source at
        /// least 64 pixels below the sink.
        /// </summary>
        private void AdjustRoute() {
            // Try the single line option first.
            if (_adjs.FromPoint.Y >= _adjs.ToPoint.Y + 64) {
                //       |
                //       |
                //       |
                //       +--
                //          |
                //          |
                //          |
                // 
                _adjs.SegmentCount = ConnectorSegmentCount.Single;
                return;
            }
            // Otherwise, use the longer path that goes around.
            if (_adjs.SegmentCount != ConnectorSegmentCount.Triple) {
                // Only on entering the six-point route is the vertical bar placed halfway:
                // From.X=100 and To.X=300 give VBarFrom 100, a bar at X=200; a bar already placed
                // by the user is kept.
                _adjs.VBarFrom = (_adjs.ToPoint.X - _adjs.FromPoint.X) / 2;
            }
            _adjs.SegmentCount = ConnectorSegmentCount.Triple;

        }

        // Work out all the points that we need.
        private Point[] GetPath() {
            // Up from the source, across on a horizontal bar offset by HBarTo, then up into the
            // sink.
            if (_adjs.SegmentCount == ConnectorSegmentCount.Single) {
                return new Point[] {
                    _adjs.FromPoint,
                    new Point(        _adjs.FromPoint.X, _adjs.ToPoint.Y + 32 + _adjs.HBarTo),
                    new Point(        _adjs.ToPoint.X,   _adjs.ToPoint.Y + 32 + _adjs.HBarTo),
                    _adjs.ToPoint
                };
            } else {
                // Up 32 from the source, across to the vertical bar, over to 32 below the sink,
                // across to its X, then up into it.
                return new Point[] {
                    _adjs.FromPoint,
                    new Point(_adjs.FromPoint.X, _adjs.FromPoint.Y - 32),
                    new Point(_adjs.FromPoint.X + _adjs.VBarFrom, _adjs.FromPoint.Y - 32),
                    new Point(_adjs.FromPoint.X + _adjs.VBarFrom, _adjs.ToPoint.Y + 32),
                    new Point(_adjs.ToPoint.X,   _adjs.ToPoint.Y + 32),
                    _adjs.ToPoint
                };
            }
        }

        // Make a reasonable rectangle for detection.
        private Rectangle RectangleAroundLine(Point a, Point b) {
            // Adds a 2-pixel margin on each side, so a horizontal or vertical segment gets a thin
            // band that is easy to hit with the mouse.
            return Rectangle.FromLTRB(
                Math.Min(a.X, b.X) - 2, Math.Min(a.Y, b.Y) - 2,
                Math.Max(a.X, b.X) + 2, Math.Max(a.Y, b.Y) + 2);
        }

        // Check if the mouse point is anywhere interesting.
        public bool OnPoint(Point p) {
            // The segments are axis-aligned, so each segment's bounding band is a close enough hit
            // area.
            Point[] path = GetPath();
            for (int i = 0; i < path.Length - 1; i++) {
                // Check whether "p" lies on a line from path[i] to path[i+1].
                 Rectangle rect = RectangleAroundLine(path[i], path[i+1]);
                if (rect.Contains(p))
                    return true;
            }
            return false;
        }

		// Check if the point is near an editing point.
        public AdjustmentType PointOnAdjustment(Point p) {
            // The draggable bar is the middle horizontal segment on the short route, which moves
            // vertically, and the vertical bar on the long route, which moves horizontally.
            Point[] path = GetPath();
            if (_adjs.SegmentCount == ConnectorSegmentCount.Single) {
                Rectangle rect = RectangleAroundLine(path[1], path[2]);
                if (rect.Contains(p))
                    return AdjustmentType.Vertical;
            } else {
                Rectangle rect = RectangleAroundLine(path[2], path[3]);
                if (rect.Contains(p))
                    return AdjustmentType.Horizontal;
            }
            return AdjustmentType.None;
        }

		public enum AdjustmentType {
			None,
			Vertical,
			Horizontal,
		}

        public delegate void Adjuster(Point adjustTo);

        /// <summary>
        /// Returns null when adjustFrom is off the draggable bar; otherwise the closure captures
        /// the starting bar value and applies the total mouse offset from adjustFrom on each call,
        /// so repeated calls do not build up error.
        /// </summary>
        public Adjuster AdjustFrom(Point adjustFrom) {
            Point[] path = GetPath();
            int startVBarFrom = _adjs.VBarFrom;
            int startHBarTo = _adjs.HBarTo;

            if (_adjs.SegmentCount == ConnectorSegmentCount.Single) {
                Rectangle rect = RectangleAroundLine(path[1], path[2]);
                if (rect.Contains(adjustFrom)) {
                    return (Point adjustTo) => {
                        Invalidate();
                        // The new HBarTo is clamped and the route is checked again, so dragging
                        // cannot push the bar past either end.
                        _adjs.HBarTo = startHBarTo + (adjustTo.Y - adjustFrom.Y);
                        AdjustHBarTo();
                        AdjustRoute();
                        Invalidate();
                    };
                }
            } else {
                Rectangle rect = RectangleAroundLine(path[2], path[3]);
                if (rect.Contains(adjustFrom)) {
                    return (Point adjustTo) => {
                        Invalidate();
                        // Unlike HBarTo, VBarFrom is not clamped here, so the vertical bar may be
                        // dragged past either endpoint.
                        _adjs.VBarFrom = startVBarFrom + (adjustTo.X - adjustFrom.X);
                        AdjustRoute();
                        Invalidate();
                    };
                }
            }
            return null;
        }

        public void Draw(Graphics g) {
            // Uses the system highlight colour when selected and dim gray otherwise, drawn with a
            // 2-pixel pen along the shared path.
            Color color = (Selected)
                ? SystemColors.Highlight
                : Color.DimGray;
            using (Pen p = new Pen(color, 2)) {
                Point[] path = GetPath();
                g.DrawLines(p, path);
            }
        }

        public void Invalidate() {
            // Only the bands around each segment are invalidated, not the whole surface, along
            // with both plug controls.
            Point[] path = GetPath();
            for (int i = 0; i < path.Length - 1; i++) {
                _owner.Invalidate(RectangleAroundLine(path[i], path[i+1]));
            }
            _sinkPlugControl.Invalidate();
            _sourcePlugControl.Invalidate();
        }

        /// <summary>
        /// Shifts both bar offsets without clamping or rerouting; the endpoints themselves are left
        /// unchanged.
        /// </summary>
        public void ShiftAdjustments(int dx, int dy) {
            _adjs.HBarTo += dy;
            _adjs.VBarFrom += dx;
            Invalidate();
        }
	}
}
