/*
 * Defines a dashboard panel that holds feed components and the connectors between them, the style
 * values it resolves through its owner dashboard and theme, and its XML form. The component and
 * connector lists are EventLists whose callbacks set component Owners, raise the add and remove
 * events and call OnChanged, which raises Changed and marks the owning dashboard dirty.
 * RefreshData pulls every FeedReader and reschedules itself on a Windows Forms timer, while
 * Deliver passes documents along connectors. WriteXml and FromXml keep components in list order
 * and refer to them from connectors by index, so components must be read before connectors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace DraveLin.Common
{
	/// <summary>
	/// Names the nook in Dashboard's NookAdded and NookRemoved events.
	/// </summary>
	public class NookEventArgs : EventArgs
	{
		private readonly Nook _nook;

		public NookEventArgs(Nook nook)
		{
			_nook = nook;
		}

		public Nook Nook
		{
			get { return _nook; }
		}
	}

	/// <summary>
	/// Names the connector in Nook's ConnectorAdded and ConnectorRemoved events.
	/// </summary>
	public class ConnectorEventArgs : EventArgs
	{
		private readonly Connector _connector;

		public ConnectorEventArgs(Connector connector)
		{
			_connector = connector;
		}

		public Connector Connector
		{
			get { return _connector; }
		}
	}

	/// <summary>
	/// A panel of a dashboard: a small pipeline of feed components wired by connectors, with its
	/// own styles. A style left unset (null, Color.Empty) falls back to the dashboard's value,
	/// then to the dashboard's theme.
	/// </summary>
	public class Nook : IDisposable
	{
		public enum NookBorderStyle
		{
			None,
			ThinLine,
			Standard
		}

		/// <summary>
		/// Static, so one 16 by 16 bitmap of each kind is shared by every nook.
		/// </summary>
		private static readonly Image _refreshIcon = new Bitmap(16, 16);
		private static readonly Image _errorIcon = new Bitmap(16, 16);
		private static readonly Image _lockIcon = new Bitmap(16, 16);

		private Dashboard _owner;
		/// <summary>
		/// Fractions of the dashboard view. A new nook starts at the top-left corner and covers a
		/// quarter of the view's width and height.
		/// </summary>
		private RectangleF _bounds = new RectangleF(0, 0, 0.25f, 0.25f);
		private string _title = "Nook";
		private string _description = "";
		private readonly EventList<FeedComponent> _components;
		private readonly EventList<Connector> _connectors;
		private NookBorderStyle? _borderStyle;
		private string _iconFileName;
		private Font _headerFont, _bodyFont;
		private Color _headerForegroundColor, _headerBackgroundColor;
		private Color _bodyForegroundColor, _bodyBackgroundColor;
		private Color _footerForegroundColor, _footerBackgroundColor;
		/// <summary>
		/// In minutes; the default of 2 makes the timer wait 2 × 60000 = 120000 ms after a refresh.
		/// </summary>
		private int _minimumRefreshPeriod = 2;
		/// <summary>
		/// True only while RefreshData or RefreshView is running.
		/// </summary>
		private bool _isRefreshingData, _isRefreshingView;
		/// <summary>
		/// Created on the first RefreshData with a positive period, and kept until Dispose.
		/// </summary>
		private System.Windows.Forms.Timer _refreshTimer;

		public event EventHandler Changed;
		public event EventHandler<FeedComponentEventArgs> ComponentAdded;
		public event EventHandler<FeedComponentEventArgs> ComponentRemoved;
		public event EventHandler<ConnectorEventArgs> ConnectorAdded;
		public event EventHandler<ConnectorEventArgs> ConnectorRemoved;
		public event EventHandler ComponentRefreshDataProcessingStarted;
		public event EventHandler ComponentRefreshDataProcessingCompleted;
		public event EventHandler ComponentRefreshViewProcessingStarted;
		public event EventHandler ComponentRefreshViewProcessingCompleted;

		public Nook()
		{
			// Components learn their nook through Owner, which is cleared on removal; connectors
			// get no owner.
			_components = new EventList<FeedComponent>(
				delegate(FeedComponent c) { c.Owner = this; Raise(ComponentAdded, new FeedComponentEventArgs(c)); OnChanged(); },
				delegate(FeedComponent c) { c.Owner = null; Raise(ComponentRemoved, new FeedComponentEventArgs(c)); OnChanged(); });
			_connectors = new EventList<Connector>(
				delegate(Connector c) { Raise(ConnectorAdded, new ConnectorEventArgs(c)); OnChanged(); },
				delegate(Connector c) { Raise(ConnectorRemoved, new ConnectorEventArgs(c)); OnChanged(); });
		}

		#region Model

		/// <summary>
		/// The dashboard holding this nook; null while it is in none.
		/// </summary>
		public Dashboard Owner
		{
			get { return _owner; }
			// Set by Dashboard's nook list when the nook is added or removed.
			internal set { _owner = value; }
		}

		public IList<FeedComponent> Components
		{
			get { return _components; }
		}

		public IList<Connector> Connectors
		{
			get { return _connectors; }
		}

		/// <summary>
		/// Place and size as fractions (0..1) of the dashboard view.
		/// </summary>
		public RectangleF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; OnChanged(); }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; OnChanged(); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; OnChanged(); }
		}

		/// <summary>
		/// Minutes after a data refresh until the nook refreshes again by itself.
		/// </summary>
		public int MinimumRefreshPeriod
		{
			get { return _minimumRefreshPeriod; }
			set { _minimumRefreshPeriod = value; OnChanged(); }
		}

		/// <summary>
		/// The nook's one view; null when it has none.
		/// </summary>
		public FeedView ViewComponent
		{
			get
			{
				// The first FeedView in list order wins; any later ones are never returned.
				foreach (FeedComponent c in _components)
					if (c is FeedView)
						return (FeedView)c;
				return null;
			}
		}

		public FeedView FindFeedViewComponent()
		{
			return ViewComponent;
		}

		public bool HasErrors
		{
			get
			{
				// True as soon as any component reports errors; false for a nook with no
				// components.
				foreach (FeedComponent c in _components)
					if (c.HasErrors)
						return true;
				return false;
			}
		}

		public bool IsRefreshingData
		{
			get { return _isRefreshingData; }
		}

		public bool IsRefreshingView
		{
			get { return _isRefreshingView; }
		}

		/// <summary>
		/// Has every reader fetch and hand on its feed, then refreshes again by itself after
		/// MinimumRefreshPeriod minutes.
		/// </summary>
		public void RefreshData()
		{
			// The flag and the Started event come first so that handlers see the refresh in
			// progress.
			_isRefreshingData = true;
			Raise(ComponentRefreshDataProcessingStarted, EventArgs.Empty);
			try
			{
				// Walks a copy so that readers which add or remove components do not break the
				// loop; only FeedReader components are called here.
				foreach (FeedComponent c in new List<FeedComponent>(_components))
					if (c is FeedReader)
						((FeedReader)c).RefreshData(false);
			}
			finally
			{
				// Runs even if a reader throws, so the flag is reset and Completed fires; the
				// exception then skips the timer code below.
				_isRefreshingData = false;
				Raise(ComponentRefreshDataProcessingCompleted, EventArgs.Empty);
			}
			// A period of 0 or less starts no timer.
			if (_minimumRefreshPeriod > 0)
			{
				if (_refreshTimer == null)
				{
					// The single handler is attached when the timer is made. It stops the timer so
					// each refresh gets one tick, and RefreshData starts it again.
					_refreshTimer = new System.Windows.Forms.Timer();
					// A nook taken off its dashboard stops refreshing.
					_refreshTimer.Tick += delegate { _refreshTimer.Stop(); if (_owner != null) RefreshData(); };
				}
				// Stopping and then starting resets the countdown, so a manual refresh pushes the
				// next automatic one back by the full period, for example 120000 ms for 2 minutes.
				_refreshTimer.Stop();
				_refreshTimer.Interval = _minimumRefreshPeriod * 60000;
				_refreshTimer.Start();
			}
		}

		public void RefreshView()
		{
			_isRefreshingView = true;
			Raise(ComponentRefreshViewProcessingStarted, EventArgs.Empty);
			try
			{
				// Only the first FeedView is refreshed; with none, only the events fire.
				if (ViewComponent != null)
					ViewComponent.RefreshView();
			}
			finally
			{
				_isRefreshingView = false;
				Raise(ComponentRefreshViewProcessingCompleted, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Hands a document of a component to the inlet at the other end of every connector
		/// plugged into its outlet.
		/// </summary>
		internal void Deliver(FeedComponent from, PffDocument document)
		{
			// A copy, so a receiver that changes the connectors does not break the loop. Both ends
			// must be plugged, the outlet must belong to from, and the inlet's component must
			// still be in this nook; the inlet's MemberIndex is passed along.
			foreach (Connector c in new List<Connector>(_connectors))
				if (c.From != null && c.To != null && c.From.Component == from && _components.Contains(c.To.Component))
					c.To.Component.Receive(document, c.To.MemberIndex);
		}

		public void Dispose()
		{
			// The timer is disposed and dropped, so a later RefreshData would create a new one.
			if (_refreshTimer != null)
			{
				_refreshTimer.Dispose();
				_refreshTimer = null;
			}
			foreach (FeedComponent c in _components)
				c.Dispose();
		}

		internal void OnChanged()
		{
			// Raises this nook's Changed and marks the owner dirty, but does not raise the owner's
			// Changed.
			RaiseChanged();
			if (_owner != null)
				_owner.IsDirty = true;
		}

		internal void RaiseChanged()
		{
			Raise(Changed, EventArgs.Empty);
		}

		private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
		{
			if (handler != null)
				handler(this, e);
		}

		private void Raise(EventHandler handler, EventArgs e)
		{
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region Styles

		private Theme Theme
		{
			// A nook that is not in any dashboard uses ThemeManager.DefaultTheme.
			get { return (_owner == null) ? ThemeManager.DefaultTheme : _owner.Theme; }
		}

		/// <summary>
		/// A value equal to the one it falls back to is kept as unset, so it keeps following the
		/// dashboard and theme.
		/// </summary>
		private static T Unless<T>(T value, T fallback)
		{
			// For Color, default(T) is Color.Empty, and for Font it is null; the getters read both
			// as unset. For example, setting HeaderForegroundColor to exactly its current default
			// stores Color.Empty, so a later change of dashboard colour or theme still reaches it.
			return Equals(value, fallback) ? default(T) : value;
		}

		public string[] BorderStyleOptions
		{
			get { return Enum.GetNames(typeof(NookBorderStyle)); }
		}

		public string NookBorderStyle2String(NookBorderStyle style)
		{
			return style.ToString();
		}

		public NookBorderStyle String2NookBorderStyle(string text)
		{
			// Case-sensitive: the text must match a member name such as "ThinLine", or Enum.Parse
			// throws.
			return (NookBorderStyle)Enum.Parse(typeof(NookBorderStyle), text);
		}

		public NookBorderStyle DefaultBorderStyle
		{
			// Throws if the theme's BorderStyle value is not a member name.
			get { return String2NookBorderStyle(Theme.GetValue("BorderStyle")); }
		}

		public NookBorderStyle BorderStyle
		{
			get { return _borderStyle ?? DefaultBorderStyle; }
			// Choosing the default stores null, so the nook keeps following the theme.
			set { _borderStyle = (value == DefaultBorderStyle) ? (NookBorderStyle?)null : value; OnChanged(); }
		}

		/// <summary>
		/// The theme's icon file; null when it has none.
		/// </summary>
		public string DefaultIcon
		{
			get { return Theme.GetFileName("Icon"); }
		}

		public string IconFileName
		{
			get { return _iconFileName; }
			// Empty is stored as null so that Icon falls through to the theme's icon.
			set { _iconFileName = string.IsNullOrEmpty(value) ? null : value; OnChanged(); }
		}

		/// <summary>
		/// The icon file's image, else the theme's, else a blank placeholder.
		/// </summary>
		public Image Icon
		{
			// Three levels: the nook's own file, then the theme's file, then
			// FeedComponent.BlankIcon when neither loads.
			get { return Dashboard.LoadImage(_iconFileName ?? DefaultIcon) ?? FeedComponent.BlankIcon; }
		}

		/// <summary>
		/// The status images are blank placeholders.
		/// </summary>
		public Image RefreshIcon
		{
			get { return _refreshIcon; }
		}

		public Image ErrorIcon
		{
			get { return _errorIcon; }
		}

		public Image LockIcon
		{
			get { return _lockIcon; }
		}

		private Font DashboardFont(string themeKey)
		{
			// A font set on the dashboard itself covers both header and body. Otherwise the
			// theme's part-specific key is used, for example "HeaderFont" rather than the
			// dashboard's "Font".
			return (_owner != null && _owner.OwnFont != null) ? _owner.OwnFont : Theme.GetFont(themeKey);
		}

		private Color DashboardColor(Color dashboardColor, string themeKey)
		{
			// Example chain: with no header colour of its own, HeaderForegroundColor gives the
			// dashboard's own foreground colour if one is set, else the theme's
			// "HeaderForegroundColor".
			return dashboardColor.IsEmpty ? Theme.GetColor(themeKey) : dashboardColor;
		}

		private Color DashboardForeground(string themeKey)
		{
			// Outside a dashboard, Color.Empty forces the theme's value.
			return DashboardColor((_owner == null) ? Color.Empty : _owner.OwnForegroundColor, themeKey);
		}

		private Color DashboardBackground(string themeKey)
		{
			return DashboardColor((_owner == null) ? Color.Empty : _owner.OwnBackgroundColor, themeKey);
		}

		public Font DefaultHeaderFont
		{
			get { return DashboardFont("HeaderFont"); }
		}

		public Font HeaderFont
		{
			get { return _headerFont ?? DefaultHeaderFont; }
			set { _headerFont = Unless(value, DefaultHeaderFont); OnChanged(); }
		}

		public Font DefaultBodyFont
		{
			get { return DashboardFont("BodyFont"); }
		}

		public Font BodyFont
		{
			get { return _bodyFont ?? DefaultBodyFont; }
			set { _bodyFont = Unless(value, DefaultBodyFont); OnChanged(); }
		}

		public Color DefaultHeaderForegroundColor
		{
			get { return DashboardForeground("HeaderForegroundColor"); }
		}

		public Color HeaderForegroundColor
		{
			get { return _headerForegroundColor.IsEmpty ? DefaultHeaderForegroundColor : _headerForegroundColor; }
			set { _headerForegroundColor = Unless(value, DefaultHeaderForegroundColor); OnChanged(); }
		}

		public Color DefaultHeaderBackgroundColor
		{
			get { return DashboardBackground("HeaderBackgroundColor"); }
		}

		public Color HeaderBackgroundColor
		{
			get { return _headerBackgroundColor.IsEmpty ? DefaultHeaderBackgroundColor : _headerBackgroundColor; }
			set { _headerBackgroundColor = Unless(value, DefaultHeaderBackgroundColor); OnChanged(); }
		}

		public Color DefaultBodyForegroundColor
		{
			get { return DashboardForeground("BodyForegroundColor"); }
		}

		public Color BodyForegroundColor
		{
			get { return _bodyForegroundColor.IsEmpty ? DefaultBodyForegroundColor : _bodyForegroundColor; }
			set { _bodyForegroundColor = Unless(value, DefaultBodyForegroundColor); OnChanged(); }
		}

		public Color DefaultBodyBackgroundColor
		{
			get { return DashboardBackground("BodyBackgroundColor"); }
		}

		public Color BodyBackgroundColor
		{
			get { return _bodyBackgroundColor.IsEmpty ? DefaultBodyBackgroundColor : _bodyBackgroundColor; }
			set { _bodyBackgroundColor = Unless(value, DefaultBodyBackgroundColor); OnChanged(); }
		}

		public Color DefaultFooterForegroundColor
		{
			get { return DashboardForeground("FooterForegroundColor"); }
		}

		public Color FooterForegroundColor
		{
			get { return _footerForegroundColor.IsEmpty ? DefaultFooterForegroundColor : _footerForegroundColor; }
			set { _footerForegroundColor = Unless(value, DefaultFooterForegroundColor); OnChanged(); }
		}

		public Color DefaultFooterBackgroundColor
		{
			get { return DashboardBackground("FooterBackgroundColor"); }
		}

		public Color FooterBackgroundColor
		{
			get { return _footerBackgroundColor.IsEmpty ? DefaultFooterBackgroundColor : _footerBackgroundColor; }
			set { _footerBackgroundColor = Unless(value, DefaultFooterBackgroundColor); OnChanged(); }
		}

		public Brush HeaderBackgroundBrush
		{
			// Each read builds a new SolidBrush from the resolved colour.
			get { return new SolidBrush(HeaderBackgroundColor); }
		}

		public Brush FooterBackgroundBrush
		{
			get { return new SolidBrush(FooterBackgroundColor); }
		}

		public Brush HeaderForegroundBrush
		{
			get { return new SolidBrush(HeaderForegroundColor); }
		}

		/// <summary>
		/// Copies the style properties of source (border, icon, fonts, colours, refresh period).
		/// </summary>
		public void CopyProperties(Nook source)
		{
			// Copies stored fields, not resolved values, so unset styles stay unset and follow
			// this nook's own dashboard. Title, bounds, components and connectors are left alone.
			_borderStyle = source._borderStyle;
			_iconFileName = source._iconFileName;
			_headerFont = source._headerFont;
			_bodyFont = source._bodyFont;
			_headerForegroundColor = source._headerForegroundColor;
			_headerBackgroundColor = source._headerBackgroundColor;
			_bodyForegroundColor = source._bodyForegroundColor;
			_bodyBackgroundColor = source._bodyBackgroundColor;
			_footerForegroundColor = source._footerForegroundColor;
			_footerBackgroundColor = source._footerBackgroundColor;
			_minimumRefreshPeriod = source._minimumRefreshPeriod;
			OnChanged();
		}

		#endregion

		#region Files

		public static Nook FromFile(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			// The root element is read as a nook whatever its name is.
			return FromXml(doc.DocumentElement);
		}

		public static Nook FromString(string text)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text);
			return FromXml(doc.DocumentElement);
		}

		public void Save(string path)
		{
			using (XmlWriter w = XmlWriter.Create(path, XmlSettings))
			{
				w.WriteStartDocument();
				WriteXml(w);
			}
		}

		/// <summary>
		/// The nook file's text, XML declaration first.
		/// </summary>
		public override string ToString()
		{
			// XmlWriter.Create on a StringWriter declares the encoding as utf-16, because the
			// result is a .NET string.
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlWriter w = XmlWriter.Create(text, XmlSettings))
			{
				w.WriteStartDocument();
				WriteXml(w);
			}
			// Read after the using block, so the writer has flushed everything into text.
			return text.ToString();
		}

		internal static XmlWriterSettings XmlSettings
		{
			get
			{
				// A new settings object is built on each read, so no caller can change a shared
				// one.
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				return settings;
			}
		}

		internal static string FontToString(Font font)
		{
			// A null font means unset and returns null, which WriteAttribute then leaves out.
			return (font == null) ? null : TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(font);
		}

		internal static Font StringToFont(string text)
		{
			// Empty or missing text gives null; malformed text makes the converter throw.
			return string.IsNullOrEmpty(text) ? null : (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
		}

		internal static string ColorToString(Color color)
		{
			// ColorTranslator.ToHtml writes known colours by name and others as #RRGGBB; for
			// example, Color.Red becomes "Red".
			return color.IsEmpty ? null : ColorTranslator.ToHtml(color);
		}

		internal static Color StringToColor(string text)
		{
			// FromHtml accepts both the names and the #RRGGBB forms that ColorToString writes.
			return string.IsNullOrEmpty(text) ? Color.Empty : ColorTranslator.FromHtml(text);
		}

		internal static void WriteAttribute(XmlWriter w, string name, string value)
		{
			// A null value writes no attribute, which is how unset styles are left out of the
			// file.
			if (value != null)
				w.WriteAttributeString(name, value);
		}

		private static string Attribute(XmlElement e, string name)
		{
			// A missing attribute gives null, unlike GetAttribute's empty string, so an absent
			// IconFileName stays unset.
			return e.HasAttribute(name) ? e.GetAttribute(name) : null;
		}

		internal void WriteXml(XmlWriter w)
		{
			w.WriteStartElement("Nook");
			w.WriteAttributeString("Title", _title ?? "");
			w.WriteAttributeString("Description", _description ?? "");
			// Invariant culture writes dots as decimal marks, for example "0,0,0.25,0.25", so the
			// commas only separate values.
			w.WriteAttributeString("Bounds", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", _bounds.X, _bounds.Y, _bounds.Width, _bounds.Height));
			w.WriteAttributeString("MinimumRefreshPeriod", _minimumRefreshPeriod.ToString(CultureInfo.InvariantCulture));
			WriteAttribute(w, "BorderStyle", _borderStyle.HasValue ? _borderStyle.Value.ToString() : null);
			WriteAttribute(w, "IconFileName", _iconFileName);
			WriteAttribute(w, "HeaderFont", FontToString(_headerFont));
			WriteAttribute(w, "BodyFont", FontToString(_bodyFont));
			WriteAttribute(w, "HeaderForegroundColor", ColorToString(_headerForegroundColor));
			WriteAttribute(w, "HeaderBackgroundColor", ColorToString(_headerBackgroundColor));
			WriteAttribute(w, "BodyForegroundColor", ColorToString(_bodyForegroundColor));
			WriteAttribute(w, "BodyBackgroundColor", ColorToString(_bodyBackgroundColor));
			WriteAttribute(w, "FooterForegroundColor", ColorToString(_footerForegroundColor));
			WriteAttribute(w, "FooterBackgroundColor", ColorToString(_footerBackgroundColor));

			foreach (FeedComponent c in _components)
			{
				w.WriteStartElement("Component");
				// Full type name plus the assembly's simple name, for example "A.B.Reader, Feeds";
				// FindType resolves it on load.
				w.WriteAttributeString("Type", c.GetType().FullName + ", " + c.GetType().Assembly.GetName().Name);
				WriteAttribute(w, "Title", c.Title);
				WriteAttribute(w, "Description", c.Description);
				w.WriteAttributeString("Location", string.Format(CultureInfo.InvariantCulture, "{0},{1}", c.Location.X, c.Location.Y));
				// For aggregators, only the set of inlet indices is saved, not the documents held
				// in In.
				if (c is FeedAggregator)
					foreach (int index in ((FeedAggregator)c).In.Keys)
					{
						w.WriteStartElement("Inlet");
						w.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));
						w.WriteEndElement();
					}
				// Only public read-write properties marked with Serialize are saved. Null values
				// are skipped, so on load those properties keep the constructor's default.
				foreach (PropertyInfo p in SerializedProperties(c.GetType()))
				{
					object value = p.GetValue(c, null);
					if (value == null)
						continue;
					w.WriteStartElement("Property");
					w.WriteAttributeString("Name", p.Name);
					// The property's TypeConverter must round-trip through invariant strings,
					// because FromXml parses with the same converter.
					w.WriteString(TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(value));
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}

			foreach (Connector c in _connectors)
			{
				w.WriteStartElement("Connector");
				// Each end is written by component index, or as its default point when it is not
				// plugged into a component of this nook.
				WriteEnd(w, "From", c.From, c.DefaultFromPoint);
				WriteEnd(w, "To", c.To, c.DefaultToPoint);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private void WriteEnd(XmlWriter w, string name, SocketInfo socket, Point loosePoint)
		{
			w.WriteStartElement(name);
			// The index is the position in _components, which FromXml rebuilds in the same order.
			if (socket != null && _components.Contains(socket.Component))
			{
				w.WriteAttributeString("Component", _components.IndexOf(socket.Component).ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("Socket", socket.Name);
				if (socket.MemberIndex.HasValue)
					w.WriteAttributeString("MemberIndex", socket.MemberIndex.Value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				w.WriteAttributeString("Point", string.Format(CultureInfo.InvariantCulture, "{0},{1}", loosePoint.X, loosePoint.Y));
			}
			w.WriteEndElement();
		}

		private static IEnumerable<PropertyInfo> SerializedProperties(Type type)
		{
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.CanRead && p.CanWrite && p.IsDefined(typeof(SerializeAttribute), true))
					yield return p;
		}

		private static Type FindType(string name)
		{
			// Drops everything after the first comma, so "A.B.Reader, Feeds" becomes "A.B.Reader",
			// and takes the first loaded assembly that defines it.
			string fullName = name.Split(',')[0].Trim();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = assembly.GetType(fullName);
				if (t != null)
					return t;
			}
			// Falls back to the full string, which Type.GetType may resolve by assembly name; if
			// that also fails, the file is rejected.
			Type type = Type.GetType(name);
			if (type == null)
				throw new InvalidDataException("Unknown feed component type: " + name);
			return type;
		}

		private static int[] ParseNumbers(string text)
		{
			// "12,34" gives {12, 34}; an empty or non-integer part makes int.Parse throw.
			string[] parts = text.Split(',');
			int[] numbers = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				numbers[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
			return numbers;
		}

		internal static Nook FromXml(XmlElement e)
		{
			Nook nook = new Nook();
			// The nook is new and has no Owner or listeners, so the Adds below mark no dashboard
			// dirty.
			nook._title = e.GetAttribute("Title");
			nook._description = e.GetAttribute("Description");
			// Bounds is required and must hold four invariant numbers, or float.Parse throws.
			string[] b = e.GetAttribute("Bounds").Split(',');
			nook._bounds = new RectangleF(float.Parse(b[0], CultureInfo.InvariantCulture), float.Parse(b[1], CultureInfo.InvariantCulture),
				float.Parse(b[2], CultureInfo.InvariantCulture), float.Parse(b[3], CultureInfo.InvariantCulture));
			if (e.HasAttribute("MinimumRefreshPeriod"))
				nook._minimumRefreshPeriod = int.Parse(e.GetAttribute("MinimumRefreshPeriod"), CultureInfo.InvariantCulture);
			if (e.HasAttribute("BorderStyle"))
				nook._borderStyle = nook.String2NookBorderStyle(e.GetAttribute("BorderStyle"));
			nook._iconFileName = Attribute(e, "IconFileName");
			nook._headerFont = StringToFont(Attribute(e, "HeaderFont"));
			nook._bodyFont = StringToFont(Attribute(e, "BodyFont"));
			nook._headerForegroundColor = StringToColor(Attribute(e, "HeaderForegroundColor"));
			nook._headerBackgroundColor = StringToColor(Attribute(e, "HeaderBackgroundColor"));
			nook._bodyForegroundColor = StringToColor(Attribute(e, "BodyForegroundColor"));
			nook._bodyBackgroundColor = StringToColor(Attribute(e, "BodyBackgroundColor"));
			nook._footerForegroundColor = StringToColor(Attribute(e, "FooterForegroundColor"));
			nook._footerBackgroundColor = StringToColor(Attribute(e, "FooterBackgroundColor"));

			foreach (XmlElement ce in e.SelectNodes("Component"))
			{
				// The type must derive from FeedComponent and have a public parameterless
				// constructor, or the call or the cast throws.
				FeedComponent c = (FeedComponent)Activator.CreateInstance(FindType(ce.GetAttribute("Type")));
				c.Title = Attribute(ce, "Title");
				c.Description = Attribute(ce, "Description");
				int[] location = ParseNumbers(ce.GetAttribute("Location"));
				c.Location = new Point(location[0], location[1]);
				if (c is FeedAggregator)
				{
					FeedAggregator aggregator = (FeedAggregator)c;
					// Clears any inlets the constructor made, then restores the saved indices with
					// no document yet.
					aggregator.In.Clear();
					foreach (XmlElement ie in ce.SelectNodes("Inlet"))
						aggregator.In[int.Parse(ie.GetAttribute("Index"), CultureInfo.InvariantCulture)] = null;
				}
				foreach (XmlElement pe in ce.SelectNodes("Property"))
				{
					// Unknown names and properties without SerializeAttribute are ignored rather
					// than failing the load.
					PropertyInfo p = c.GetType().GetProperty(pe.GetAttribute("Name"));
					if (p != null && p.IsDefined(typeof(SerializeAttribute), true))
						p.SetValue(c, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(pe.InnerText), null);
				}
				// Added after its properties are set, so ComponentAdded listeners see a complete
				// component.
				nook._components.Add(c);
			}

			// Connectors are read after all components because their ends refer to components by
			// list index.
			foreach (XmlElement ce in e.SelectNodes("Connector"))
			{
				XmlElement from = (XmlElement)ce.SelectSingleNode("From");
				XmlElement to = (XmlElement)ce.SelectSingleNode("To");
				Connector c;
				// If either end is loose, both points go to the constructor, a missing one as 0,0;
				// plugged ends are then set below.
				if (from.HasAttribute("Point") || to.HasAttribute("Point"))
				{
					int[] fp = ParseNumbers(from.HasAttribute("Point") ? from.GetAttribute("Point") : "0,0");
					int[] tp = ParseNumbers(to.HasAttribute("Point") ? to.GetAttribute("Point") : "0,0");
					c = new Connector(new Point(fp[0], fp[1]), new Point(tp[0], tp[1]));
				}
				else
				{
					// The casts select the socket-based constructor overload.
					c = new Connector((OutletSocketInfo)null, (InletSocketInfo)null);
				}
				if (from.HasAttribute("Component"))
					c.From = new OutletSocketInfo(nook.ReadComponent(from), from.GetAttribute("Socket"), ReadMemberIndex(from));
				if (to.HasAttribute("Component"))
					c.To = new InletSocketInfo(nook.ReadComponent(to), to.GetAttribute("Socket"), ReadMemberIndex(to));
				nook._connectors.Add(c);
			}
			return nook;
		}

		private FeedComponent ReadComponent(XmlElement end)
		{
			// An index outside the list throws ArgumentOutOfRangeException.
			return _components[int.Parse(end.GetAttribute("Component"), CultureInfo.InvariantCulture)];
		}

		private static int? ReadMemberIndex(XmlElement end)
		{
			return end.HasAttribute("MemberIndex") ? int.Parse(end.GetAttribute("MemberIndex"), CultureInfo.InvariantCulture) : (int?)null;
		}

		#endregion
	}
}
