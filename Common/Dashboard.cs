/*
 * Holds a dashboard's nooks and its own style values, resolves unset styles through the active
 * theme, and reads and writes the whole set as one XML file. Nooks join and leave only through the
 * EventList. Its callbacks set each nook's Owner, mark the dashboard dirty and raise NookAdded or
 * NookRemoved. A style setter stores a value only when it differs from the theme default, then
 * makes every nook raise Changed, since nooks use the dashboard's own values as their fallbacks.
 * Save and FromFile both end by recording the path and clearing the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace DraveLin.Common
{
	/// <summary>
	/// The program's document: a set of nooks with common styles. A style left unset (null,
	/// Color.Empty) falls back to the active theme.
	/// </summary>
	public class Dashboard : IDisposable
	{
		public enum ImageLayout
		{
			none,
			Tile,
			Center
		}

		/// <summary>
		/// Decoded images shared by every dashboard and nook, keyed by file name without regard to
		/// case, so "a.png" and "A.PNG" share one entry.
		/// </summary>
		private static readonly Dictionary<string, Image> _images = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

		private readonly EventList<Nook> _nooks;
		private string _title;
		private string _description = "";
		private bool _isLocked;
		private bool _isDirty;
		private string _savedFilePath;
		private Font _font;
		private Color _foregroundColor, _backgroundColor;
		private string _backgroundImageFileName;
		private ImageLayout? _backgroundImageLayout;
		private string _activeThemeName;

		public event EventHandler Changed;
		public event EventHandler<NookEventArgs> NookAdded;
		public event EventHandler<NookEventArgs> NookRemoved;

		public Dashboard(string name)
		{
			_title = name;
			// The callbacks run after the list has changed. They set _isDirty directly, so adding
			// or removing a nook does not raise Changed.
			_nooks = new EventList<Nook>(
				delegate(Nook n) { n.Owner = this; _isDirty = true; if (NookAdded != null) NookAdded(this, new NookEventArgs(n)); },
				delegate(Nook n) { n.Owner = null; _isDirty = true; if (NookRemoved != null) NookRemoved(this, new NookEventArgs(n)); });
		}

		#region Model

		public IList<Nook> Nooks
		{
			get { return _nooks; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; OnChanged(true); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; OnChanged(true); }
		}

		public bool IsLocked
		{
			get { return _isLocked; }
			set { _isLocked = value; OnChanged(true); }
		}

		/// <summary>
		/// Set by any change to the dashboard or its nooks; cleared by Save and FromFile.
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty; }
			// Nook.OnChanged sets this to true on its owner; setting it raises no event.
			set { _isDirty = value; }
		}

		/// <summary>
		/// The path last saved to or loaded from; null for a new dashboard.
		/// </summary>
		public string SavedFilePath
		{
			get { return _savedFilePath; }
		}

		/// <summary>
		/// Raises Changed; with markDirty the dashboard also counts as changed.
		/// </summary>
		public void OnChanged(bool markDirty)
		{
			// With markDirty false only the listeners are told, and IsDirty stays as it was.
			if (markDirty)
				_isDirty = true;
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises Changed and lets every nook show the styles now in force.
		/// </summary>
		private void OnStyleChanged()
		{
			// Nooks fall back on the dashboard's own font and colours, so each nook must redraw
			// when one of them changes.
			OnChanged(true);
			foreach (Nook n in _nooks)
				n.RaiseChanged();
		}

		public void RefreshData()
		{
			// Iterates a copy so that a nook refresh which adds or removes nooks does not break
			// the loop.
			foreach (Nook n in new List<Nook>(_nooks))
				n.RefreshData();
		}

		public void Dispose()
		{
			foreach (Nook n in _nooks)
				n.Dispose();
		}

		#endregion

		#region Styles

		internal Theme Theme
		{
			// Resolved again on every read rather than stored, so the name is looked up each time.
			get { return ThemeManager.GetTheme(_activeThemeName); }
		}

		/// <summary>
		/// OwnFont and the two Own colours return only what this dashboard set (null or Color.Empty
		/// otherwise). This lets nooks skip to the theme's part-specific keys instead of the
		/// dashboard's theme defaults.
		/// </summary>
		internal Font OwnFont
		{
			get { return _font; }
		}

		internal Color OwnForegroundColor
		{
			get { return _foregroundColor; }
		}

		internal Color OwnBackgroundColor
		{
			get { return _backgroundColor; }
		}

		/// <summary>
		/// The theme's name; null or an unknown name means Default.
		/// </summary>
		public string ActiveThemeName
		{
			// Returns the resolved theme's name, which can differ from the string last set, for
			// example when null was set.
			get { return Theme.Name; }
			set { _activeThemeName = value; OnStyleChanged(); }
		}

		public Font DefaultFont
		{
			get { return Theme.GetFont("Font"); }
		}

		public Font Font
		{
			get { return _font ?? DefaultFont; }
			// Setting the theme's font stores null, so the dashboard keeps following the theme;
			// Font.Equals compares font values, not references.
			set { _font = Equals(value, DefaultFont) ? null : value; OnStyleChanged(); }
		}

		public Color DefaultForegroundColor
		{
			get { return Theme.GetColor("ForegroundColor"); }
		}

		public Color ForegroundColor
		{
			get { return _foregroundColor.IsEmpty ? DefaultForegroundColor : _foregroundColor; }
			// Choosing the default colour stores Color.Empty, which the getter reads as unset.
			set { _foregroundColor = (value == DefaultForegroundColor) ? Color.Empty : value; OnStyleChanged(); }
		}

		public Color DefaultBackgroundColor
		{
			get { return Theme.GetColor("BackgroundColor"); }
		}

		public Color BackgroundColor
		{
			get { return _backgroundColor.IsEmpty ? DefaultBackgroundColor : _backgroundColor; }
			set { _backgroundColor = (value == DefaultBackgroundColor) ? Color.Empty : value; OnStyleChanged(); }
		}

		/// <summary>
		/// The theme's background image file; null when it has none.
		/// </summary>
		public string DefaultBackgroundImage
		{
			get { return Theme.GetFileName("BackgroundImage"); }
		}

		public string BackgroundImageFileName
		{
			get { return _backgroundImageFileName; }
			// An empty name is stored as null so that the ?? in BackgroundImage reaches the
			// theme's image.
			set { _backgroundImageFileName = string.IsNullOrEmpty(value) ? null : value; OnStyleChanged(); }
		}

		public Image BackgroundImage
		{
			// Uses the dashboard's own file, else the theme's; null when neither names a loadable
			// file.
			get { return LoadImage(_backgroundImageFileName ?? DefaultBackgroundImage); }
		}

		public string[] BackgroundImageLayoutOptions
		{
			get { return Enum.GetNames(typeof(ImageLayout)); }
		}

		public string ImageLayout2String(ImageLayout layout)
		{
			return layout.ToString();
		}

		public ImageLayout String2ImageLayout(string text)
		{
			// Enum.Parse is case-sensitive here, so the text must match a member name exactly,
			// such as "Tile"; any other text throws.
			return (ImageLayout)Enum.Parse(typeof(ImageLayout), text);
		}

		public ImageLayout DefaultBackgroundImageLayout
		{
			// The theme's BackgroundImageLayout value must be a member name, or this getter
			// throws.
			get { return String2ImageLayout(Theme.GetValue("BackgroundImageLayout")); }
		}

		public ImageLayout BackgroundImageLayout
		{
			get { return _backgroundImageLayout ?? DefaultBackgroundImageLayout; }
			// The cast gives both branches the type ImageLayout?; a value equal to the default is
			// stored as null.
			set { _backgroundImageLayout = (value == DefaultBackgroundImageLayout) ? (ImageLayout?)null : value; OnStyleChanged(); }
		}

		/// <summary>
		/// The image of a file, read once; null when there is no such file.
		/// </summary>
		internal static Image LoadImage(string fileName)
		{
			// Checked on every call, so a cached file that has since been deleted returns null.
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
				return null;
			Image image;
			if (!_images.TryGetValue(fileName, out image))
			{
				try
				{
					// Reading all the bytes first means the Image is built on a memory stream
					// rather than holding the file open.
					image = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)));
				}
				catch (Exception ex)
				{
					// A decoding failure is written out through WriteError, and image stays null.
					MivaniaTracer.WriteError(typeof(Dashboard), "LoadImage", "{0}: {1}", fileName, ex.Message);
				}
				// The null from a failed read is cached too, so that file is not tried again.
				_images[fileName] = image;
			}
			return image;
		}

		#endregion

		#region Files

		public static Dashboard FromFile(string path)
		{
			XmlDocument doc = new XmlDocument();
			// Load throws for a missing file or malformed XML.
			doc.Load(path);
			XmlElement e = doc.DocumentElement;
			if (e.Name != "Dashboard")
				throw new InvalidDataException(path + " is not a dashboard: its root element is <" + e.Name + ">, not <Dashboard>.");
			// Missing attributes read as empty strings. Title becomes "", and StringToFont and
			// StringToColor turn "" into null and Color.Empty, which means unset.
			Dashboard dashboard = new Dashboard(e.GetAttribute("Title"));
			// Fields are assigned directly rather than through the properties, so loading raises
			// no Changed.
			dashboard._description = e.GetAttribute("Description");
			// Only the exact text "true" locks the dashboard; "True" or a missing attribute leaves
			// it unlocked.
			dashboard._isLocked = e.GetAttribute("IsLocked") == "true";
			dashboard._font = Nook.StringToFont(e.GetAttribute("Font"));
			dashboard._foregroundColor = Nook.StringToColor(e.GetAttribute("ForegroundColor"));
			dashboard._backgroundColor = Nook.StringToColor(e.GetAttribute("BackgroundColor"));
			// HasAttribute keeps a missing value null, so the theme still applies.
			if (e.HasAttribute("BackgroundImageFileName"))
				dashboard._backgroundImageFileName = e.GetAttribute("BackgroundImageFileName");
			if (e.HasAttribute("BackgroundImageLayout"))
				dashboard._backgroundImageLayout = dashboard.String2ImageLayout(e.GetAttribute("BackgroundImageLayout"));
			if (e.HasAttribute("ActiveThemeName"))
				dashboard._activeThemeName = e.GetAttribute("ActiveThemeName");
			foreach (XmlElement ne in e.SelectNodes("Nook"))
				dashboard._nooks.Add(Nook.FromXml(ne));
			dashboard._savedFilePath = path;
			dashboard._isDirty = false;
			return dashboard;
		}

		/// <summary>
		/// Writes the dashboard and every nook to path as XML.
		/// </summary>
		public void Save(string path)
		{
			using (XmlWriter w = XmlWriter.Create(path, Nook.XmlSettings))
			{
				w.WriteStartDocument();
				w.WriteStartElement("Dashboard");
				// Title, Description and IsLocked are always written. Style attributes are left
				// out when unset, and FromFile reads them back as unset.
				w.WriteAttributeString("Title", _title ?? "");
				w.WriteAttributeString("Description", _description ?? "");
				w.WriteAttributeString("IsLocked", _isLocked ? "true" : "false");
				Nook.WriteAttribute(w, "Font", Nook.FontToString(_font));
				Nook.WriteAttribute(w, "ForegroundColor", Nook.ColorToString(_foregroundColor));
				Nook.WriteAttribute(w, "BackgroundColor", Nook.ColorToString(_backgroundColor));
				Nook.WriteAttribute(w, "BackgroundImageFileName", _backgroundImageFileName);
				Nook.WriteAttribute(w, "BackgroundImageLayout", _backgroundImageLayout.HasValue ? _backgroundImageLayout.Value.ToString() : null);
				Nook.WriteAttribute(w, "ActiveThemeName", _activeThemeName);
				foreach (Nook n in _nooks)
					n.WriteXml(w);
				w.WriteEndElement();
			}
			// Reached only if writing succeeded; a throwing writer leaves the old path and the
			// dirty flag as they were.
			_savedFilePath = path;
			_isDirty = false;
		}

		#endregion
	}
}
