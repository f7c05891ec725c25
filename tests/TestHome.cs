using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// Points HOME at a scratch folder before the program's code reads it, and reaches the
	/// program's internal classes.
	/// </summary>
	public static class TestHome
	{
		public static readonly string Folder;
		public static readonly Assembly Program = typeof(DraveLin.MainForm).Assembly;

		static TestHome()
		{
			Folder = Path.Combine(Path.GetTempPath(), "mivania-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("HOME", Folder);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
			DraveLin.Common.ThemeManager.Initialize(Path.Combine(Folder, "Themes"));
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Writes an RSS 2.0 file with one item per (title, pubDate) pair.
		/// </summary>
		public static string WriteFeed(string folder, string name, params string[] items)
		{
			string text = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>" + name + "</title>";
			for (int i = 0; i < items.Length; i += 2)
				text += "<item><title>" + items[i] + "</title><link>http://127.0.0.1/" + i + "</link><description>d</description><pubDate>" + items[i + 1] + "</pubDate></item>";
			string path = Path.Combine(folder, name + ".xml");
			File.WriteAllText(path, text + "</channel></rss>");
			return path;
		}

		public static object Call(Type type, object target, string method, params object[] args)
		{
			return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		public static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}
	}
}
