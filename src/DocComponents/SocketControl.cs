using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// A socket on a component's designer tile that connector plugs snap into. SnapLocation is
	/// in the coordinates of the NookDesigner holding the tile, and SocketMoved fires whenever it
	/// moves, the tile's own moves included.
	/// </summary>
	[Designer(typeof(FixedSizeControlDesigner))]
	public abstract class SocketControl : Control
	{
		private SocketInfo _socket;
		private readonly List<PlugControl> _plugs = new List<PlugControl>();
		private readonly List<Control> _watched = new List<Control>();

		public event EventHandler SocketMoved;

		protected SocketControl()
		{
			Size = new Size(24, 8);
			BackColor = Color.DimGray;
		}

		/// <summary>
		/// The socket this control stands for.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SocketInfo Socket
		{
			get { return _socket; }
			set { _socket = value; }
		}

		public SocketInfo GetSocket()
		{
			return _socket;
		}

		public int PlugCount
		{
			get { return _plugs.Count; }
		}

		/// <summary>
		/// Where a plug meets this socket, in NookDesigner coordinates.
		/// </summary>
		public Point SnapLocation
		{
			get
			{
				Point p = GetSnapPoint();
				for (Control c = this; c != null && !(c is NookDesigner); c = c.Parent)
					p.Offset(c.Location);
				return p;
			}
		}

		/// <summary>
		/// The snap point in this control's own coordinates.
		/// </summary>
		protected abstract Point GetSnapPoint();

		public abstract bool AcceptsPlug(PlugControl plug);

		public void RegisterPlug(PlugControl plug)
		{
			if (!_plugs.Contains(plug))
				_plugs.Add(plug);
		}

		public void UnregisterPlug(PlugControl plug)
		{
			_plugs.Remove(plug);
		}

		protected bool HasPlug(PlugControl plug)
		{
			return _plugs.Contains(plug);
		}

		public void UnplugAll()
		{
			foreach (PlugControl plug in _plugs.ToArray())
				plug.Unplug();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			WatchAncestors();
			base.OnParentChanged(e);
		}

		/// <summary>
		/// Follows the moves of this control and of every control between it and the
		/// NookDesigner, and the parent changes that alter that chain.
		/// </summary>
		private void WatchAncestors()
		{
			foreach (Control c in _watched)
			{
				c.Move -= Ancestor_Moved;
				if (c != this)
					c.ParentChanged -= Ancestor_ParentChanged;
			}
			_watched.Clear();
			for (Control c = this; c != null && !(c is NookDesigner); c = c.Parent)
			{
				c.Move += Ancestor_Moved;
				if (c != this)
					c.ParentChanged += Ancestor_ParentChanged;
				_watched.Add(c);
			}
			OnSocketMoved();
		}

		private void Ancestor_ParentChanged(object sender, EventArgs e)
		{
			WatchAncestors();
		}

		private void Ancestor_Moved(object sender, EventArgs e)
		{
			OnSocketMoved();
		}

		protected void OnSocketMoved()
		{
			if (SocketMoved != null)
				SocketMoved(this, EventArgs.Empty);
		}

		protected override void OnResize(EventArgs e)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(GetOutline());
				Region = new Region(path);
			}
			base.OnResize(e);
		}

		/// <summary>
		/// The socket's shape, matching its plugs.
		/// </summary>
		protected abstract Point[] GetOutline();

		protected override void Dispose(bool disposing)
		{
			foreach (Control c in _watched)
			{
				c.Move -= Ancestor_Moved;
				c.ParentChanged -= Ancestor_ParentChanged;
			}
			_watched.Clear();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// An input socket, on a tile's bottom edge; it takes one inlet plug at a time.
	/// </summary>
	public class InletSocketControl : SocketControl
	{
		protected override Point GetSnapPoint()
		{
			return new Point(Width / 2, Height);
		}

		public override bool AcceptsPlug(PlugControl plug)
		{
			return plug is InletPlugControl && (PlugCount == 0 || HasPlug(plug));
		}

		protected override Point[] GetOutline()
		{
			return new Point[] { new Point(0, 0), new Point(Width, 0), new Point(Width - 4, Height), new Point(4, Height) };
		}
	}

	/// <summary>
	/// An output socket, on a tile's top edge; it takes any number of outlet plugs.
	/// </summary>
	public class OutletSocketControl : SocketControl
	{
		protected override Point GetSnapPoint()
		{
			return new Point(Width / 2, 0);
		}

		public override bool AcceptsPlug(PlugControl plug)
		{
			return plug is OutletPlugControl;
		}

		protected override Point[] GetOutline()
		{
			return new Point[] { new Point(4, 0), new Point(Width - 4, 0), new Point(Width, Height), new Point(0, Height) };
		}
	}
}
