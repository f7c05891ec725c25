using System.Windows.Forms.Design;

namespace DraveLin.DocComponents
{
	// This class handles the interaction between VS designer and FixedSizeControl.
	public class FixedSizeControlDesigner : ControlDesigner
	{
		/// <summary>
		/// Gets the selection rules that indicate the movement capabilities of a component.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			// Returning Moveable without the sizing rules hides the resize grips, so the control can be
			// dragged but never resized; Visible lets the selection be drawn.
			get { return SelectionRules.Moveable | SelectionRules.Visible; }
		}
	}
}
