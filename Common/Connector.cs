using System;
using System.Drawing;

namespace DraveLin.Common
{
	/// <summary>
	/// A named socket of a component; member index tells apart the sockets of one name (an
	/// aggregator's inlets), and is null otherwise. Two socket infos are equal when component,
	/// name and member index are.
	/// </summary>
	public class SocketInfo
	{
		private readonly FeedComponent _component;
		private readonly string _name;
		private readonly int? _memberIndex;

		public SocketInfo(FeedComponent component, string socketName, int? memberIndex)
		{
			_component = component;
			_name = socketName;
			_memberIndex = memberIndex;
		}

		public FeedComponent Component
		{
			get { return _component; }
		}

		public string Name
		{
			get { return _name; }
		}

		public int? MemberIndex
		{
			get { return _memberIndex; }
		}

		public override bool Equals(object obj)
		{
			SocketInfo other = obj as SocketInfo;
			return other != null && other.GetType() == GetType() && other._component == _component
				&& other._name == _name && other._memberIndex == _memberIndex;
		}

		public override int GetHashCode()
		{
			return (_component == null ? 0 : _component.GetHashCode()) ^ (_name ?? "").GetHashCode() ^ _memberIndex.GetHashCode();
		}
	}

	/// <summary>
	/// A socket that takes documents in.
	/// </summary>
	public class InletSocketInfo : SocketInfo
	{
		public InletSocketInfo(FeedComponent component, string socketName, int? memberIndex)
			: base(component, socketName, memberIndex)
		{
		}
	}

	/// <summary>
	/// A socket that hands documents on.
	/// </summary>
	public class OutletSocketInfo : SocketInfo
	{
		public OutletSocketInfo(FeedComponent component, string socketName, int? memberIndex)
			: base(component, socketName, memberIndex)
		{
		}
	}

	/// <summary>
	/// Carries the documents of an outlet to an inlet. An end is null while it is unplugged.
	/// </summary>
	public class Connector
	{
		private OutletSocketInfo _from;
		private InletSocketInfo _to;
		private readonly Point _defaultFromPoint;
		private readonly Point _defaultToPoint;
		private object _adjustments;

		public Connector(OutletSocketInfo from, InletSocketInfo to)
		{
			_from = from;
			_to = to;
		}

		/// <summary>
		/// An unplugged connector lying between two points of the designer canvas.
		/// </summary>
		public Connector(Point from, Point to)
		{
			_defaultFromPoint = from;
			_defaultToPoint = to;
		}

		public OutletSocketInfo From
		{
			get { return _from; }
			set { _from = value; }
		}

		public InletSocketInfo To
		{
			get { return _to; }
			set { _to = value; }
		}

		public Point DefaultFromPoint
		{
			get { return _defaultFromPoint; }
		}

		public Point DefaultToPoint
		{
			get { return _defaultToPoint; }
		}

		/// <summary>
		/// A slot where the designer keeps its own route state.
		/// </summary>
		public object Adjustments
		{
			get { return _adjustments; }
			set { _adjustments = value; }
		}
	}
}
