using System;
using System.Drawing;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// A toolbox item of the nook designer, and the payload of its drag: a feed component type or
	/// the connector.
	/// </summary>
	public class FeedComponentDesignerProperties
	{
		private static Image _connectorIcon;

		private readonly Type _itemType;
		private readonly string _name;
		private readonly Image _icon;

		public FeedComponentDesignerProperties(Type itemType)
		{
			_itemType = itemType;
			if (IsConnector)
			{
				_name = "Connector";
				if (_connectorIcon == null)
					_connectorIcon = new Bitmap(16, 16);
				_icon = _connectorIcon;
			}
			else
			{
				FeedComponent component = (FeedComponent)Activator.CreateInstance(itemType);
				_name = component.Name;
				_icon = component.Icon;
				component.Dispose();
			}
		}

		public Type ItemType
		{
			get { return _itemType; }
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Never null.
		/// </summary>
		public Image Icon
		{
			get { return _icon; }
		}

		public bool IsReader
		{
			get { return typeof(FeedReader).IsAssignableFrom(_itemType); }
		}

		public bool IsViewer
		{
			get { return FeedView.IsFeedView(_itemType); }
		}

		public bool IsConnector
		{
			get { return _itemType == typeof(Connector); }
		}
	}
}
