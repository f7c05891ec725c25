#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using DraveLin.Common;

#endregion

namespace DraveLin.DocComponents
{
   /// <summary>
   /// Small geometry helpers and the factory that picks a property editor control.
   /// </summary>
   internal static class Utils
   {
      /// <summary>
      /// Adds two Points
      /// </summary>
      /// <param name="p1">Point 1</param>
      /// <param name="p2">Point 2</param>
      /// <returns>p1 + p2</returns>
      public static Point AddPoint(Point p1, Point p2)
      {
         return new Point(p1.X + p2.X, p1.Y + p2.Y);
      }

      /// <summary>
      /// Subtract two Points
      /// </summary>
      /// <param name="p1">Point 1</param>
      /// <param name="p2">Point 2</param>
      /// <returns>p1 - p2</returns>
      public static Point SubtractPoint(Point p1, Point p2)
      {
         return new Point(p1.X - p2.X, p1.Y - p2.Y);
      }

      /// <summary>
      /// Centers a point within a boundary
      /// </summary>
      /// <param name="pointToCenter">Point to be centered</param>
      /// <param name="boundary">The size of the boundary</param>
      /// <returns>The centered point</returns>
      public static Point CenterPoint(Point pointToCenter, Size boundary)
      {
         // Adds half of the boundary to the point, so the result is the middle of a box whose
         // top-left is the point. Integer division drops the odd pixel, e.g. (10, 20) with 101x51
         // gives (60, 45).
         return new Point(pointToCenter.X + (boundary.Width/2),
                          pointToCenter.Y + (boundary.Height/2));
      }

      /// <summary>
      /// Gets a rounded rectangle GraphicsPath
      /// </summary>
      /// <param name="rectangle">The bounds of the path</param>
      /// <param name="radius">The radius of the corners</param>
      /// <returns>The path</returns>
      public static GraphicsPath GetRoundedRectanglePath(Rectangle rectangle,
                                                         int radius)
      {
         GraphicsPath path = new GraphicsPath();

         // Points are relative to (0, 0); the rectangle's X and Y are ignored, so callers must
         // offset the path. Each corner is cut by a straight 45 degree line rather than an arc.
         // Bottom and right points are one pixel inward, e.g. 100x50 with radius 5 puts the
         // lower-right cut from (100, 44) to (94, 50).
         path.AddLines(new Point[]{new Point(0, radius),
            new Point(radius, 0),
            new Point(rectangle.Width - radius, 0),
            new Point(rectangle.Width, radius),
            new Point(rectangle.Width, rectangle.Height - radius - 1),
            new Point(rectangle.Width - radius - 1, rectangle.Height),
            new Point(radius, rectangle.Height),
            new Point(0, rectangle.Height - radius - 1)});
         // Closing the figure adds the final edge back to (0, radius).
         path.CloseFigure();

         return path;
      }
      /// <summary>
      /// Creates a new ComponentPropertyControl based on the type of property
      /// </summary>
      /// <param name="property">The property to base the control on</param>
      /// <param name="toolTip">The tool tip used by the control</param>
      /// <returns>A new ComponentPropertyControl</returns>
      public static ComponentPropertyControl CreateComponentPropertyControl(
         ComponentProperty property, ToolTip toolTip)
      {
         ComponentPropertyControl componentPropertyControl;
         // The first matching type wins, so a property type that derives from another listed here
         // must be tested before its base.
         if (property is ComponentColorProperty)
         {
            componentPropertyControl = new ComponentColorPropertyControl(
               (ComponentColorProperty) property, toolTip);
         }
         else if (property is ComponentImageProperty)
         {
            componentPropertyControl = new ComponentImagePropertyControl(
               (ComponentImageProperty) property, toolTip);
         }
         else if (property is ComponentTextProperty)
         {
            componentPropertyControl = new ComponentTextPropertyControl(
               (ComponentTextProperty) property, toolTip);
         }
         else if (property is ComponentMaskedTextProperty)
         {
            componentPropertyControl = new ComponentMaskedTextPropertyControl(
               (ComponentMaskedTextProperty) property, toolTip);
         }
         else if (property is ComponentFontProperty)
         {
            componentPropertyControl = new ComponentFontPropertyControl(
               (ComponentFontProperty) property, toolTip);
         }
         else if (property is ComponentDropDownProperty)
         {
            componentPropertyControl = new ComponentDropDownPropertyControl(
               (ComponentDropDownProperty) property, toolTip);
         }
         else if (property is ComponentListProperty)
         {
            componentPropertyControl = new ComponentListPropertyControl(
               (ComponentListProperty) property, toolTip);
         }
         else
         {
            // Any property type not listed here cannot be edited, and this throws rather than
            // returning null.
            throw new ArgumentOutOfRangeException(
               "settings", "Unsupported type: " + property.GetType());
         }
         return componentPropertyControl;
      }
   }
}
