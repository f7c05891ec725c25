/*
 * Draws drag outlines straight onto the screen by inverting pixels. CreateDragFrame builds a
 * region for each rectangle, a border of width indent, and combines several rectangles with XOR.
 * DrawDragFrame clips a screen DC to that region and inverts it with a checkered halftone pattern.
 * Because the drawing is an inversion, drawing the same region again restores the screen. The
 * pattern brush is built on first use and kept in a static field.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DraveLin.DocManager;

namespace DraveLin.DocManager {
	internal class DrawHelper {
		
		private static IntPtr m_halfToneBrush = IntPtr.Zero;
		
		public static Region CreateDragFrame(Rectangle rect, int indent) {
			
			return CreateRectangleDragFrame(rect, indent);
		}
		
		public static Region CreateDragFrame(Rectangle[] rects, int indent) {
			// Needs at least one rectangle; where frames overlap, XOR cancels the parts covered
			// twice.
			Region r = CreateRectangleDragFrame(rects[0], indent);
			for(int i=1; i<rects.Length; i++) {
				using(Region s = CreateRectangleDragFrame(rects[i], indent)) {
					r.Xor(s);
				}
			}
			return r;
		}
		
		private static Region CreateRectangleDragFrame(Rectangle rect, int indent) {
			Region region = new Region(rect);
			// For a 100x60 rectangle with indent 4, the inner 92x52 rectangle at +4,+4 is cut out,
			// leaving a 4-pixel frame. If the indent is zero or too large, the whole rectangle
			// stays filled.
			if(indent > 0 && rect.Width > 2*indent && rect.Height > 2*indent) {
				rect.X += indent;
				rect.Y += indent;
				rect.Width -= 2*indent;
				rect.Height -= 2*indent;
				region.Xor(rect);
			}
			return region;
		}
		
		public static void DrawDragFrame(Region region) {
			if(region == null) {
				return;
			}
							
			// A DC for the whole screen, so the outline can be drawn over any window.
			IntPtr dc = User32.GetDC(IntPtr.Zero);
			IntPtr hrgn;
			using(Graphics g = Graphics.FromHdc(dc)) {
				hrgn = region.GetHrgn(g);
			}
			// The DC keeps its own copy of the clip region, so the handle is freed at once.
			Gdi32.SelectClipRgn(dc, hrgn);
			region.ReleaseHrgn(hrgn);
			Win32.RECT clipBox = new Win32.RECT(); 
			// The clip box bounds the region, so one PatBlt covers it while the clip limits the
			// inversion to the frame itself.
			Gdi32.GetClipBox(dc, ref clipBox);
					
			IntPtr brush = GetHalfToneBrush();
			IntPtr oldBrush = Gdi32.SelectObject(dc, brush);
			
			// PATINVERT
			Gdi32.PatBlt(dc, clipBox.left, clipBox.top, clipBox.right-clipBox.left, clipBox.bottom - clipBox.top, 0x005A0049);
			
			// Restores the brush, clears the clip and releases the DC, so the screen DC is
			// returned in its original state.
			Gdi32.SelectObject(dc, oldBrush);
			Gdi32.SelectClipRgn(dc, IntPtr.Zero);
			User32.ReleaseDC(IntPtr.Zero, dc);
		}

		private static IntPtr GetHalfToneBrush() {
			if(m_halfToneBrush == IntPtr.Zero) {
				Bitmap dotPattern = new Bitmap(8, 8, PixelFormat.Format32bppArgb);
				Color white = Color.FromArgb(255,255,255,255);
				Color black = Color.FromArgb(255,0,0,0);
					
				// Each pixel flips the color, and so does the end of each 8-pixel column, so the
				// next column starts on the opposite color. (0,0) is white, while (0,1) and (1,0)
				// are black, giving a checkerboard.
				bool isWhite = true;
				for(int x=0; x<8; x++) {
					for(int y=0; y<8; y++) {
						dotPattern.SetPixel(x, y, isWhite ? white : black); 
						isWhite = !isWhite;
					}
					isWhite = !isWhite;
				}

				IntPtr HBITMAP = dotPattern.GetHbitmap();
				
				Win32.LOGBRUSH brushInfo = new Win32.LOGBRUSH();
				brushInfo.lbStyle = Win32.BrushStyles.BS_PATTERN;
				// With BS_PATTERN, the bitmap handle is passed in lbHatch.
				brushInfo.lbHatch = (uint)(int)HBITMAP;
				m_halfToneBrush = Gdi32.CreateBrushIndirect(ref brushInfo);
			}
			// Built once and reused by every later call.
			return m_halfToneBrush;
		}
	}
}
