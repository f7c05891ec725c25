/*
 * A Win32 RECT: four ints in sequential layout for interop, formatted by ToString as {left=…,
 * top=…, right=…, bottom=…}.
 */
using System.Runtime.InteropServices;

namespace DraveLin.DocManager.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public override string ToString()
		{
			return "{left=" + this.left.ToString()
				+ ", top=" + this.top.ToString()
				+ ", right=" + this.right.ToString()
				+ ", bottom=" + this.bottom.ToString() + "}";
		}
	}
}
