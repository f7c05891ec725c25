/*
 * Plug drawn at the outlet ("From") end of a connector, mirroring the inlet plug. The socket it
 * reads and writes is the connector's From socket. It snaps at its bottom centre and is clipped to
 * a trapezoid that widens toward the bottom. Unplugging moves it 4 px up.
 */
using DraveLin.Common;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
    public class OutletPlugControl : PlugControl
    {
        protected override SocketInfo ConnectorSocket
        {
            get
            {
                return ConnectorDesigner.Connector.From;
            }
            set
            {
                // The cast throws InvalidCastException if the value is not an OutletSocketInfo.
                ConnectorDesigner.Connector.From = (OutletSocketInfo)value;
            }
        }

        public OutletPlugControl() : base() { }

        protected override Point GetSnapPoint()
        {
            // The snap point is the bottom edge centre, e.g. (10, 12) for a 20×12 plug.
            return new Point(Width / 2, Height);
        }

        protected override void UpdateRegion()
        {
            using (GraphicsPath regionPath = new GraphicsPath())
            {
                // The top edge is inset 6 px on each side and the bottom edge spans the full
                // width.
                regionPath.AddPolygon(new Point[] { new Point(6, 0),
                                          new Point(Width - 6, 0),
                                          new Point(Width, Height),
                                          new Point(0, Height) });

                this.Region = new Region(regionPath);
            }
        }

        public override void Unplug()
        {
            base.Unplug();

            // Decreasing Top moves the control up, away from the socket it left.
            Top -= 4;
        }
    }
}
