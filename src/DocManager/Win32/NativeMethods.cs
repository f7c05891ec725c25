using System;
using System.Runtime.InteropServices;

namespace DraveLin.DocManager
{
	/// <summary>
	/// Window messages the manager handles.
	/// </summary>
	internal enum Msgs
	{
		WM_MDIACTIVATE = 0x0222
	}

	/// <summary>
	/// Declarations of user32; they run on Windows only.
	/// </summary>
	internal static class User32
	{
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
	}

	/// <summary>
	/// Declarations of gdi32; they run on Windows only.
	/// </summary>
	internal static class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		[DllImport("gdi32.dll")]
		internal static extern int GetClipBox(IntPtr hdc, ref Win32.RECT rect);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

		[DllImport("gdi32.dll")]
		public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, uint rop);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateBrushIndirect(ref Win32.LOGBRUSH brush);
	}
}
