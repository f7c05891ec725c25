/*
 * Plug drawn at the inlet ("To") end of a connector. The socket it reads and writes is the
 * connector's To socket. It snaps at its top centre and is clipped to a trapezoid that narrows
 * toward the bottom. Unplugging moves it 4 px down.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using DraveLin.Common;
using System.Windows.Forms;
using DraveLin.Properties;

namespace DraveLin.DocComponents
{
    public class InletPlugControl : PlugControl
    {
        protected override SocketInfo ConnectorSocket
        {
            get
            {
                return ConnectorDesigner.Connector.To;
            }
            set
            {
                // The cast throws InvalidCastException if the value is not an InletSocketInfo.
                ConnectorDesigner.Connector.To = (InletSocketInfo)value;
            }
        }

        public InletPlugControl() : base() { }

        protected override Point GetSnapPoint()
        {
            // The snap point is the top edge centre, e.g. (10, 0) for a 20 px wide plug.
            return new Point(Width / 2, 0);
        }

        protected override void UpdateRegion()
        {
            using (GraphicsPath regionPath = new GraphicsPath())
            {
                // The points run clockwise: the full-width top edge, then a bottom edge inset 6 px
                // on each side.
                regionPath.AddPolygon(new Point[] { new Point(0, 0),
                                          new Point(Width, 0),
                                          new Point(Width - 6, Height),
                                          new Point(6, Height) });

                this.Region = new Region(regionPath);
            }
        }

        public override void Unplug()
        {
            base.Unplug();

            // A positive change in Top moves the control down, away from the socket it left.
            Top += 4;
        }

    }
}
