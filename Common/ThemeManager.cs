using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace DraveLin.Common
{
	/// <summary>
	/// A named set of style values for dashboards and nooks. A value the theme does not give is
	/// taken from the built-in Default theme.
	/// </summary>
	public class Theme
	{
		private readonly string _name;
		private readonly string _folder;
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
		private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();

		internal Theme(string name, string folder)
		{
			_name = name;
			_folder = folder;
		}

		public string Name
		{
			get { return _name; }
		}

		internal Dictionary<string, string> Values
		{
			get { return _values; }
		}

		/// <summary>
		/// The text of one style value, or the Default theme's when this theme has none.
		/// </summary>
		public string GetValue(string key)
		{
			string value;
			if (_values.TryGetValue(key, out value))
				return value;
			return (this == ThemeManager.DefaultTheme) ? "" : ThemeManager.DefaultTheme.GetValue(key);
		}

		public Color GetColor(string key)
		{
			string value = GetValue(key);
			return string.IsNullOrEmpty(value) ? Color.Empty : ColorTranslator.FromHtml(value);
		}

		/// <summary>
		/// The font is made once per key: nooks read their fonts on every paint.
		/// </summary>
		public Font GetFont(string key)
		{
			Font font;
			if (!_fonts.TryGetValue(key, out font))
			{
				font = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(GetValue(key));
				_fonts[key] = font;
			}
			return font;
		}

		/// <summary>
		/// An image file named by the theme, relative to the theme's folder; null when none.
		/// </summary>
		public string GetFileName(string key)
		{
			string value = GetValue(key);
			if (string.IsNullOrEmpty(value))
				return null;
			return (_folder == null) ? value : Path.Combine(_folder, value);
		}
	}

	/// <summary>
	/// Knows the built-in Default theme and every theme file (*.theme) of the themes folder.
	/// </summary>
	public static class ThemeManager
	{
		public const string DEFAULT_THEME_NAME = "Default";

		private static readonly Dictionary<string, Theme> _themes = new Dictionary<string, Theme>(StringComparer.OrdinalIgnoreCase);
		private static readonly Theme _defaultTheme = CreateDefaultTheme();

		private static Theme CreateDefaultTheme()
		{
			Theme theme = new Theme(DEFAULT_THEME_NAME, null);
			string[] values = {
				"Font", "Tahoma, 8.25pt",
				"ForegroundColor", "Black",
				"BackgroundColor", "AppWorkspace",
				"BackgroundImage", "",
				"BackgroundImageLayout", "Tile",
				"BorderStyle", "ThinLine",
				"Icon", "",
				"HeaderFont", "Tahoma, 8.25pt, style=Bold",
				"HeaderForegroundColor", "White",
				"HeaderBackgroundColor", "SteelBlue",
				"BodyFont", "Tahoma, 8.25pt",
				"BodyForegroundColor", "Black",
				"BodyBackgroundColor", "White",
				"FooterForegroundColor", "SteelBlue",
				"FooterBackgroundColor", "LightSteelBlue" };
			for (int i = 0; i < values.Length; i += 2)
				theme.Values[values[i]] = values[i + 1];
			_themes[DEFAULT_THEME_NAME] = theme;
			return theme;
		}

		public static Theme DefaultTheme
		{
			get { return _defaultTheme; }
		}

		public static string[] ThemeNames
		{
			get
			{
				List<string> names = new List<string>(_themes.Keys);
				names.Sort(StringComparer.OrdinalIgnoreCase);
				return names.ToArray();
			}
		}

		/// <summary>
		/// Creates the folder when missing and loads every theme file in it.
		/// </summary>
		public static void Initialize(string themesDirectory)
		{
			Directory.CreateDirectory(themesDirectory);
			foreach (string file in Directory.GetFiles(themesDirectory, "*.theme"))
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					XmlElement root = doc.DocumentElement;
					string name = root.HasAttribute("Name") ? root.GetAttribute("Name") : Path.GetFileNameWithoutExtension(file);
					Theme theme = new Theme(name, themesDirectory);
					foreach (XmlAttribute a in root.Attributes)
						if (a.Name != "Name")
							theme.Values[a.Name] = a.Value;
					if (!_themes.ContainsKey(name) || _themes[name] != _defaultTheme)
						_themes[name] = theme;
				}
				catch (Exception ex)
				{
					MivaniaTracer.WriteError(typeof(ThemeManager), "Initialize", "{0}: {1}", file, ex.Message);
				}
			}
		}

		/// <summary>
		/// The theme of that name; Default for an unknown or empty name.
		/// </summary>
		public static Theme GetTheme(string name)
		{
			Theme theme;
			if (name != null && _themes.TryGetValue(name, out theme))
				return theme;
			return _defaultTheme;
		}
	}
}
