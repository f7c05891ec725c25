using System.Runtime.InteropServices;

namespace DraveLin.DocManager.Win32
{
	/// <summary>
	/// Brush styles of the Win32 LOGBRUSH structure.
	/// </summary>
	internal enum BrushStyles : uint
	{
		BS_PATTERN = 3
	}

	/// <summary>
	/// Win32 LOGBRUSH, as taken by CreateBrushIndirect.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct LOGBRUSH
	{
		public BrushStyles lbStyle;
		public uint lbColor;
		public uint lbHatch;
	}
}
