using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Editor row for a ComponentFontProperty: the font and a change panel that opens a font
	/// dialog.
	/// </summary>
	public class ComponentFontPropertyControl : ComponentDialogPropertyControl
	{
		private ComponentFontProperty _fontProperty;

		public ComponentFontPropertyControl(ComponentFontProperty fontProperty, ToolTip toolTip)
		{
			_fontProperty = fontProperty;
			Bind(fontProperty.Label, fontProperty.ToolTip, toolTip);
		}

		public override void RestoreDefaults()
		{
			_fontProperty.Value = null;
			ShowValue();
		}

		/// <summary>
		/// An unset value shows the default font, but the property itself stays unset.
		/// </summary>
		protected override string ValueText
		{
			get { return _fontProperty.ToString(); }
		}

		protected override bool ChangeValue()
		{
			using (FontDialog fd = new FontDialog())
			{
				fd.Font = _fontProperty.Value ?? _fontProperty.DefaultValue;
				if (fd.ShowDialog() != DialogResult.OK)
					return false;
				_fontProperty.Value = fd.Font;
				return true;
			}
		}
	}
}
