using System.IO;
using System.Windows.Forms;
using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Editor row for a ComponentImageProperty: the image file name and a change panel that opens
	/// a file dialog.
	/// </summary>
	public class ComponentImagePropertyControl : ComponentDialogPropertyControl
	{
		private ComponentImageProperty _imageProperty;

		public ComponentImagePropertyControl(ComponentImageProperty imageProperty, ToolTip toolTip)
		{
			_imageProperty = imageProperty;
			Bind(imageProperty.Label, imageProperty.ToolTip, toolTip);
		}

		public override void RestoreDefaults()
		{
			_imageProperty.Value = null;
			ShowValue();
		}

		protected override string ValueText
		{
			get
			{
				// An unset value shows the default file, but the property itself stays unset.
				string fileName = _imageProperty.Value ?? _imageProperty.DefaultValue;
				return string.IsNullOrEmpty(fileName) ? "(none)" : Path.GetFileName(fileName);
			}
		}

		protected override bool ChangeValue()
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = "Images|*.png;*.gif;*.jpg;*.jpeg;*.bmp;*.ico|All Files|*";
				ofd.FileName = _imageProperty.Value ?? "";
				if (ofd.ShowDialog() != DialogResult.OK)
					return false;
				_imageProperty.Value = ofd.FileName;
				return true;
			}
		}
	}
}
