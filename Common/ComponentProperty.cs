using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DraveLin.Common
{
	/// <summary>
	/// One editable setting of a properties dialog. ToString gives the value as text.
	/// </summary>
	public abstract class ComponentProperty
	{
		private readonly string _label;
		private readonly string _toolTip;

		protected ComponentProperty(string label, string toolTip)
		{
			_label = label;
			_toolTip = toolTip;
		}

		public string Label
		{
			get { return _label; }
		}

		public string ToolTip
		{
			get { return _toolTip; }
		}
	}

	/// <summary>
	/// A text setting checked against a regex: setting Value to text that does not match throws
	/// with regexHelp as the message; a null regex accepts any text.
	/// </summary>
	public abstract class ComponentCheckedTextProperty : ComponentProperty
	{
		private readonly string _defaultValue;
		private readonly string _regex;
		private readonly string _regexHelp;
		private string _value;

		protected ComponentCheckedTextProperty(string label, string toolTip, string defaultValue, string value, string regex, string regexHelp)
			: base(label, toolTip)
		{
			_defaultValue = defaultValue;
			_value = value;
			_regex = regex;
			_regexHelp = regexHelp;
		}

		public string DefaultValue
		{
			get { return _defaultValue; }
		}

		public string Value
		{
			get { return _value; }
			set
			{
				if (_regex != null && !Regex.IsMatch(value ?? "", _regex))
					throw new ArgumentException(_regexHelp);
				_value = value;
			}
		}

		public override string ToString()
		{
			return _value ?? "";
		}
	}

	public class ComponentTextProperty : ComponentCheckedTextProperty
	{
		public ComponentTextProperty(string label, string toolTip, string defaultValue, string value, string regex, string regexHelp)
			: base(label, toolTip, defaultValue, value, regex, regexHelp)
		{
		}
	}

	/// <summary>
	/// A text setting edited through a MaskedTextBox. It does not derive from
	/// ComponentTextProperty, so it gets its own editor.
	/// </summary>
	public class ComponentMaskedTextProperty : ComponentCheckedTextProperty
	{
		private readonly string _mask;

		public ComponentMaskedTextProperty(string label, string toolTip, string defaultValue, string value, string regex, string regexHelp, string mask)
			: base(label, toolTip, defaultValue, value, regex, regexHelp)
		{
			_mask = mask;
		}

		public string Mask
		{
			get { return _mask; }
		}
	}

	/// <summary>
	/// Color.Empty means not set.
	/// </summary>
	public class ComponentColorProperty : ComponentProperty
	{
		private readonly Color _defaultValue;
		private Color _value;

		public ComponentColorProperty(string label, string toolTip, Color defaultValue, Color value)
			: base(label, toolTip)
		{
			_defaultValue = defaultValue;
			_value = value;
		}

		public Color DefaultValue
		{
			get { return _defaultValue; }
		}

		public Color Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override string ToString()
		{
			return _value.IsEmpty ? "" : ColorTranslator.ToHtml(_value);
		}
	}

	/// <summary>
	/// Null means not set.
	/// </summary>
	public class ComponentFontProperty : ComponentProperty
	{
		private readonly Font _defaultValue;
		private Font _value;

		public ComponentFontProperty(string label, string toolTip, Font defaultValue, Font value)
			: base(label, toolTip)
		{
			_defaultValue = defaultValue;
			_value = value;
		}

		public Font DefaultValue
		{
			get { return _defaultValue; }
		}

		public Font Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override string ToString()
		{
			Font font = _value ?? _defaultValue;
			return (font == null) ? "" : string.Format("{0}, {1}pt", font.Name, font.SizeInPoints);
		}
	}

	/// <summary>
	/// The value is an image file name; the default is the file shown when none is set (null:
	/// none).
	/// </summary>
	public class ComponentImageProperty : ComponentProperty
	{
		private readonly string _defaultValue;
		private string _value;

		public ComponentImageProperty(string label, string toolTip, string defaultValue, string value)
			: base(label, toolTip)
		{
			_defaultValue = defaultValue;
			_value = value;
		}

		public string DefaultValue
		{
			get { return _defaultValue; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override string ToString()
		{
			return _value ?? "";
		}
	}

	public class ComponentDropDownProperty : ComponentProperty
	{
		private readonly string _defaultValue;
		private readonly string[] _options;
		private string _value;

		public ComponentDropDownProperty(string label, string toolTip, string defaultValue, string value, string[] options)
			: base(label, toolTip)
		{
			_defaultValue = defaultValue;
			_value = value;
			_options = options;
		}

		public string DefaultValue
		{
			get { return _defaultValue; }
		}

		public string[] Options
		{
			get { return _options; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override string ToString()
		{
			return _value ?? "";
		}
	}

	/// <summary>
	/// A list of items, each an array of properties built by the item template.
	/// </summary>
	public class ComponentListProperty : ComponentProperty
	{
		private readonly string _listCountStringFormat;
		private readonly Func<ComponentProperty[]> _itemTemplate;
		private readonly List<ComponentProperty[]> _value;

		/// <param name="listCountStringFormat">Format with one placeholder, {0}, for the count.</param>
		public ComponentListProperty(string label, string toolTip, string listCountStringFormat, Func<ComponentProperty[]> itemTemplate, List<ComponentProperty[]> value)
			: base(label, toolTip)
		{
			_listCountStringFormat = listCountStringFormat;
			_itemTemplate = itemTemplate;
			_value = value;
		}

		public string ListCountStringFormat
		{
			get { return _listCountStringFormat; }
		}

		public List<ComponentProperty[]> Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Builds a new item from the template, appends it to Value and returns it.
		/// </summary>
		public ComponentProperty[] CreateNewItem()
		{
			ComponentProperty[] item = _itemTemplate();
			_value.Add(item);
			return item;
		}

		public override string ToString()
		{
			return string.Format(_listCountStringFormat, _value.Count);
		}
	}
}
