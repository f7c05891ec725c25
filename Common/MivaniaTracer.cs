using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace DraveLin.Common
{
	/// <summary>
	/// Writes one line per call to System.Diagnostics.Trace: level, type and method, then the
	/// message. A line is written only when the switch level lets its level through and the type
	/// name contains the category filter.
	/// </summary>
	public static class MivaniaTracer
	{
		private static TraceLevel _switchLevel = TraceLevel.Error;
		private static string _categoryFilter = "";

		public static void SetSwitchLevel(TraceLevel level)
		{
			_switchLevel = level;
		}

		/// <summary>
		/// Empty or null lets every type through.
		/// </summary>
		public static void SetCategoryFilter(string filter)
		{
			_categoryFilter = filter ?? "";
		}

		public static void WriteError(Type type, string method, string format, params object[] args)
		{
			Write(TraceLevel.Error, type, method, format, args);
		}

		public static void WriteInfo(Type type, string method, string message)
		{
			Write(TraceLevel.Info, type, method, "{0}", message);
		}

		public static void WriteVerbose(Type type, string method, string message)
		{
			Write(TraceLevel.Verbose, type, method, "{0}", message);
		}

		private static void Write(TraceLevel level, Type type, string method, string format, params object[] args)
		{
			if (level > _switchLevel)
				return;
			string typeName = (type == null) ? "" : type.Name;
			if (typeName.IndexOf(_categoryFilter, StringComparison.OrdinalIgnoreCase) < 0)
				return;
			string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
			Trace.WriteLine(string.Format("{0:HH:mm:ss} [{1}] {2}.{3}: {4}", DateTime.Now, level, typeName, method, message));
		}
	}

	/// <summary>
	/// Keeps what is traced until Read takes it, one message per call. Writes may come from any
	/// thread.
	/// </summary>
	public class MivaniaTraceListener : TraceListener
	{
		private readonly ConcurrentQueue<string> _messages = new ConcurrentQueue<string>();
		private readonly StringBuilder _pending = new StringBuilder();

		public override void Write(string message)
		{
			lock (_pending)
				_pending.Append(message);
		}

		public override void WriteLine(string message)
		{
			lock (_pending)
			{
				_pending.Append(message);
				_messages.Enqueue(_pending.ToString());
				_pending.Length = 0;
			}
		}

		/// <summary>
		/// Returns the oldest waiting message, or null when none is waiting.
		/// </summary>
		public string Read()
		{
			string message;
			return _messages.TryDequeue(out message) ? message : null;
		}
	}

	public static class MivaniaUtils
	{
		/// <summary>
		/// Traces the exception and shows its message in a message box.
		/// </summary>
		public static void ShowErrorMessage(Type type, string method, Exception ex)
		{
			MivaniaTracer.WriteError(type, method, "{0}", ex.ToString());
			MessageBox.Show(ex.Message, "Mivania", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
