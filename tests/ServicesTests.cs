/*
 * Tests three process-wide services: persisted user settings, the tracer with its switch level and
 * category filter, and the single-instance checker, which is found by reflection in the program
 * assembly. The settings test clears the private static _instance field so that GetInstance reads
 * the saved values back instead of returning the same object. The tracing test adds a listener to
 * Trace.Listeners and restores the level, the filter and the listener in finally, since all three
 * outlive the test.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using DraveLin.Common;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// User settings, tracing and the single-instance check.
	/// </summary>
	public class ServicesTests
	{
		private static void ForgetSettings()
		{
			// Reflection sets the static field to null, so this breaks if the field named
			// _instance is renamed.
			typeof(UserSettings).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		[Fact]
		public void SettingsSurviveANewInstance()
		{
			// Fails early unless ApplicationData lies under TestHome.Folder, so Save writes inside
			// the test area.
			Assert.StartsWith(TestHome.Folder, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			UserSettings settings = UserSettings.GetInstance();
			settings.LoadedDashboards.Clear();
			settings.LoadedDashboards.Add("/tmp/a.dash");
			settings.ActiveDashboardTitle = "A";
			settings.RecentlyOpennedFileList = new StringCollection { "/tmp/a.dash", "/tmp/b.dash" };
			UserSettings.Save();
			ForgetSettings();

			UserSettings read = UserSettings.GetInstance();

			Assert.NotSame(settings, read);
			Assert.Equal(new[] { "/tmp/a.dash" }, read.LoadedDashboards.Cast<string>());
			Assert.Equal("A", read.ActiveDashboardTitle);
			Assert.Equal(new[] { "/tmp/a.dash", "/tmp/b.dash" }, read.RecentlyOpennedFileList.Cast<string>());
			// Empties the values and saves again so the next run starts from blank settings.
			read.LoadedDashboards.Clear();
			read.RecentlyOpennedFileList = null;
			read.ActiveDashboardTitle = null;
			UserSettings.Save();
		}

		[Fact]
		public void ListenerGetsWhatTheSwitchAndFilterLetThrough()
		{
			MivaniaTraceListener listener = new MivaniaTraceListener();
			Trace.Listeners.Add(listener);
			try
			{
				MivaniaTracer.SetSwitchLevel(TraceLevel.Verbose);
				MivaniaTracer.WriteVerbose(typeof(ServicesTests), "Run", "verbose line");
				MivaniaTracer.WriteError(typeof(ServicesTests), "Run", "error {0}", "one");
				// Each Read returns one written entry in order and null once none remain; the text
				// holds the level in brackets, the type name, the method and the formatted
				// message.
				string first = listener.Read();
				Assert.Contains("[Verbose] ServicesTests.Run: verbose line", first);
				Assert.Contains("[Error] ServicesTests.Run: error one", listener.Read());
				Assert.Null(listener.Read());

				// At level Off even WriteError lets nothing through.
				MivaniaTracer.SetSwitchLevel(TraceLevel.Off);
				MivaniaTracer.WriteError(typeof(ServicesTests), "Run", "error {0}", new object[] { "two" });
				Assert.Null(listener.Read());

				MivaniaTracer.SetSwitchLevel(TraceLevel.Info);
				// At level Info with filter Nook, only the Info line from type Nook passes: the
				// ServicesTests line fails the filter and the Verbose line is above the level.
				MivaniaTracer.SetCategoryFilter("Nook");
				MivaniaTracer.WriteInfo(typeof(ServicesTests), "Run", "filtered out");
				MivaniaTracer.WriteVerbose(typeof(Nook), "Run", "above the level");
				MivaniaTracer.WriteInfo(typeof(Nook), "Run", "kept");
				Assert.Contains("Nook.Run: kept", listener.Read());
				Assert.Null(listener.Read());
			}
			finally
			{
				// An empty filter and level Error are set back so later tracing is not limited by
				// this test.
				MivaniaTracer.SetCategoryFilter("");
				MivaniaTracer.SetSwitchLevel(TraceLevel.Error);
				Trace.Listeners.Remove(listener);
			}
		}

		[Fact]
		public void CheckerTellsTheFirstInstanceFromASecond()
		{
			Type checkerType = TestHome.Program.GetType("DraveLin.SingleInstanceChecker");
			// A fresh GUID in the id keeps this check apart from other runs and from a running
			// instance.
			string id = "test-" + Guid.NewGuid().ToString("N");
			using (IDisposable checker = (IDisposable)Activator.CreateInstance(checkerType, id))
			{
				Assert.True((bool)checkerType.GetProperty("IsSingleInstance").GetValue(checker));
				// A second checker with the same id, made while the first is alive, must report
				// false.
				using (IDisposable second = (IDisposable)Activator.CreateInstance(checkerType, id))
					Assert.False((bool)checkerType.GetProperty("IsSingleInstance").GetValue(second));
				// WakeupMessage is read with a null target, so it is static, and it is expected to
				// be positive.
				int message = (int)checkerType.GetProperty("WakeupMessage").GetValue(null);
				Assert.True(message > 0);
			}
		}
	}
}
