using System;
using System.Runtime.InteropServices;

namespace DraveLin
{
	/// <summary>
	/// Contains native methods abstracted from the Win32 API.
	/// </summary>
	internal class NativeMethods
	{
		#region User32 Methods
		/// <summary>
		/// Registers a window message
		/// </summary>
		/// <param name="lpString">The message string</param>
		/// <returns>The message id as an integer greater than zero, or zero if an error occurred.</returns>
		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern uint RegisterWindowMessage(string lpString);
		
		/// <summary>
		/// Posts a message to a window (asynchronous).
		/// </summary>
		/// <param name="hWnd">The window's handle</param>
		/// <param name="Msg">The message</param>
		/// <param name="wParam">WParam of the message</param>
		/// <param name="lParam">LParam of the message</param>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		#endregion
	}
}
