using System.Drawing;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// The route of a connector on the designer canvas: a single bend or a loop of three bars.
	/// </summary>
	public enum ConnectorSegmentCount
	{
		Single,
		Triple
	}

	/// <summary>
	/// The route state that a ConnectorDesigner keeps in Connector.Adjustments: the end points
	/// and the offsets of the bars the user dragged.
	/// </summary>
	public class ConnectorAdjustments
	{
		private Point _fromPoint;
		private Point _toPoint;
		private int _vBarFrom;
		private int _hBarTo;
		private ConnectorSegmentCount _segmentCount;

		public Point FromPoint
		{
			get { return _fromPoint; }
			set { _fromPoint = value; }
		}

		public Point ToPoint
		{
			get { return _toPoint; }
			set { _toPoint = value; }
		}

		/// <summary>
		/// Horizontal offset of the looping route's vertical bar from FromPoint.
		/// </summary>
		public int VBarFrom
		{
			get { return _vBarFrom; }
			set { _vBarFrom = value; }
		}

		/// <summary>
		/// Vertical offset of the single route's horizontal bar below the stub of ToPoint.
		/// </summary>
		public int HBarTo
		{
			get { return _hBarTo; }
			set { _hBarTo = value; }
		}

		public ConnectorSegmentCount SegmentCount
		{
			get { return _segmentCount; }
			set { _segmentCount = value; }
		}
	}
}
