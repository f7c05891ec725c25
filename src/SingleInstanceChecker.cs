using System;
using System.Diagnostics;
using System.Threading;

namespace DraveLin
{
	/// <summary>
	/// Holds a named mutex so that a second start of the program can find the first and wake it
	/// instead of running again. Under Mono on Linux named mutexes do not reach other processes,
	/// so there every start runs.
	/// </summary>
	internal class SingleInstanceChecker : IDisposable
	{
		/// <summary>
		/// Used where user32 has no RegisterWindowMessage (Mono on Linux); in the WM_APP range.
		/// </summary>
		private const int FALLBACK_WAKEUP_MESSAGE = 0x8000 + 0x3A5;

		private static int? _wakeupMessage;

		private Mutex _mutex;
		private readonly bool _isSingleInstance;

		public SingleInstanceChecker(string id)
		{
			_mutex = new Mutex(true, "Mivania-" + id, out _isSingleInstance);
		}

		public bool IsSingleInstance
		{
			get { return _isSingleInstance; }
		}

		/// <summary>
		/// The window message that wakes the running instance.
		/// </summary>
		public static int WakeupMessage
		{
			get
			{
				if (!_wakeupMessage.HasValue)
				{
					try
					{
						_wakeupMessage = (int)NativeMethods.RegisterWindowMessage("Mivania-Wakeup");
					}
					catch (EntryPointNotFoundException)
					{
						_wakeupMessage = FALLBACK_WAKEUP_MESSAGE;
					}
					catch (DllNotFoundException)
					{
						_wakeupMessage = FALLBACK_WAKEUP_MESSAGE;
					}
				}
				return _wakeupMessage.Value;
			}
		}

		/// <summary>
		/// Posts WakeupMessage to the main window of the other running instance.
		/// </summary>
		public void RaiseOtherProcess()
		{
			Process current = Process.GetCurrentProcess();
			foreach (Process process in Process.GetProcessesByName(current.ProcessName))
			{
				if (process.Id != current.Id && process.MainWindowHandle != IntPtr.Zero)
				{
					NativeMethods.PostMessage(process.MainWindowHandle, (uint)WakeupMessage, IntPtr.Zero, IntPtr.Zero);
				}
			}
		}

		public void Dispose()
		{
			if (_mutex != null)
			{
				if (_isSingleInstance)
					_mutex.ReleaseMutex();
				_mutex.Close();
				_mutex = null;
			}
		}
	}
}
