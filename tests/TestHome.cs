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

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// Answers the dialogs a job opens: each answer waits for an open form it accepts and handles
	/// it, in order. An answer may open the next dialog itself.
	/// </summary>
	public static class Dialogs
	{
		public static void Answer(params Func<Form, Action>[] answers)
		{
			int next = 0;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				if (next >= answers.Length)
				{
					timer.Stop();
					timer.Dispose();
					return;
				}
				foreach (Form form in Application.OpenForms)
				{
					Action act = form.Visible ? answers[next](form) : null;
					if (act != null)
					{
						next++;
						// Run from the message loop, not inside the tick, so that a dialog the
						// answer opens still gets the timer's next ticks.
						form.BeginInvoke(act);
						break;
					}
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Handles the first open form of type T.
		/// </summary>
		public static Func<Form, Action> With<T>(Action<T> answer) where T : Form
		{
			return form => (form is T) ? (Action)(() => answer((T)form)) : null;
		}

		/// <summary>
		/// Clicks the button with that text on a message box, after checking its text.
		/// </summary>
		public static Func<Form, Action> Click(string buttonText, string expectedText = null)
		{
			return delegate(Form form)
			{
				if (!form.GetType().Name.Contains("MessageBox"))
					return null;
				if (expectedText != null)
					Assert.Equal(expectedText, Text(form));
				foreach (Control c in form.Controls)
					if (c is Button && c.Text.Replace("&", "") == buttonText)
						return ((Button)c).PerformClick;
				return null;
			};
		}

		/// <summary>
		/// The text a message box shows.
		/// </summary>
		public static string Text(Form form)
		{
			foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if (field.FieldType == typeof(string) && field.Name.Contains("text"))
					return (string)field.GetValue(form);
			return form.Text;
		}

		public static T Control<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
