/*
 * Keeps one UserSettings object for the process: GetInstance builds it on first call and fills it
 * from UserSettings.xml under the user's application data folder if that file exists, and Save
 * writes the whole object back, replacing the file. All state lives on that single instance, so
 * the properties only mean something after GetInstance has run. Save calls GetInstance itself, so
 * a save before any load still reads the existing file first. The active title, the loaded
 * dashboard files and the recent-file list use the same attribute and element names in both
 * directions, so what Save writes GetInstance reads back unchanged.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace DraveLin.Common
{
	/// <summary>
	/// The user's settings, kept from one run to the next in the application data folder's
	/// Mivania/UserSettings.xml.
	/// </summary>
	public class UserSettings
	{
		/// <summary>
		/// Null until the first GetInstance call; from then on every caller shares this object.
		/// </summary>
		private static UserSettings _instance;

		private StringCollection _loadedDashboards = new StringCollection();
		private string _activeDashboardTitle;
		/// <summary>
		/// Stays null when the file has no RecentFiles element, and Save then writes no such
		/// element, so the null survives a save and reload.
		/// </summary>
		private StringCollection _recentlyOpennedFileList;

		private UserSettings()
		{
		}

		/// <summary>
		/// Files of the dashboards open at the last exit; never null.
		/// </summary>
		public StringCollection LoadedDashboards
		{
			get { return _loadedDashboards; }
		}

		public string ActiveDashboardTitle
		{
			get { return _activeDashboardTitle; }
			set { _activeDashboardTitle = value; }
		}

		/// <summary>
		/// Null until a file is first recorded.
		/// </summary>
		public StringCollection RecentlyOpennedFileList
		{
			get { return _recentlyOpennedFileList; }
			set { _recentlyOpennedFileList = value; }
		}

		/// <summary>
		/// Recomputed on each use from the current user's application data folder.
		/// </summary>
		private static string FilePath
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mivania"), "UserSettings.xml"); }
		}

		public static UserSettings GetInstance()
		{
			if (_instance == null)
			{
				_instance = new UserSettings();
				// With no file yet, the new instance keeps its defaults: no loaded dashboards, a
				// null title and a null recent list.
				if (File.Exists(FilePath))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(FilePath);
					XmlElement root = doc.DocumentElement;
					// A missing attribute gives null rather than GetAttribute's empty string, so
					// Save's null check drops it again on the next write.
					_instance._activeDashboardTitle = root.HasAttribute("ActiveDashboardTitle") ? root.GetAttribute("ActiveDashboardTitle") : null;
					foreach (XmlElement e in root.SelectNodes("LoadedDashboard"))
						_instance._loadedDashboards.Add(e.InnerText);
					// An empty RecentFiles element still yields an empty, non-null list, unlike no
					// element at all.
					if (root.SelectSingleNode("RecentFiles") != null)
					{
						_instance._recentlyOpennedFileList = new StringCollection();
						foreach (XmlElement e in root.SelectNodes("RecentFiles/File"))
							_instance._recentlyOpennedFileList.Add(e.InnerText);
					}
				}
			}
			return _instance;
		}

		/// <summary>
		/// Stores the settings for the next run.
		/// </summary>
		public static void Save()
		{
			UserSettings settings = GetInstance();
			// CreateDirectory does nothing when the folder exists, and on a first save it makes
			// the folder that XmlWriter.Create needs.
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			XmlWriterSettings xws = new XmlWriterSettings();
			xws.Indent = true;
			using (XmlWriter w = XmlWriter.Create(FilePath, xws))
			{
				w.WriteStartElement("UserSettings");
				if (settings._activeDashboardTitle != null)
					w.WriteAttributeString("ActiveDashboardTitle", settings._activeDashboardTitle);
				// Null entries in LoadedDashboards are skipped, so they are gone after the next
				// load.
				foreach (string file in settings._loadedDashboards)
					if (file != null)
						w.WriteElementString("LoadedDashboard", file);
				if (settings._recentlyOpennedFileList != null)
				{
					w.WriteStartElement("RecentFiles");
					foreach (string file in settings._recentlyOpennedFileList)
						w.WriteElementString("File", file);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
		}
	}
}
