/*
 * Tests the property classes used by the property dialogs. Text properties check each new value
 * against their regex and throw an ArgumentException carrying the given message, while a null
 * regex accepts any text. A list property builds new items from its factory and formats its count
 * into its ToString pattern.
 */
using System;
using System.Collections.Generic;
using DraveLin.Common;
using Xunit;

namespace Mivania.Dashboard.Tests
{
	/// <summary>
	/// The property classes behind the property dialogs.
	/// </summary>
	public class PropertyTests
	{
		[Fact]
		public void TextPropertyRejectsTextOutsideItsRegex()
		{
			ComponentTextProperty property = new ComponentTextProperty("Name", "tip", "", "old", "^[a-z]+$", "Lower case only.");

			// The rejected value is never stored, so Value keeps "old".
			ArgumentException ex = Assert.Throws<ArgumentException>(() => property.Value = "Bad 1");
			Assert.Equal("Lower case only.", ex.Message);
			Assert.Equal("old", property.Value);
			property.Value = "good";
			Assert.Equal("good", property.ToString());

			ComponentTextProperty free = new ComponentTextProperty("Any", "tip", "", "", null, null);
			free.Value = "anything at all";
			Assert.Equal("anything at all", free.Value);
		}

		[Fact]
		public void MaskedPropertyChecksItsRegexToo()
		{
			ComponentMaskedTextProperty property = new ComponentMaskedTextProperty("Refresh", "tip", "2", "2", "^[0-9]+$", "Minutes.", "999");

			// An empty string fails ^[0-9]+$, so the setter throws with the given message.
			Assert.Equal("Minutes.", Assert.Throws<ArgumentException>(() => property.Value = "").Message);
			property.Value = "15";
			Assert.Equal("15", property.Value);
		}

		[Fact]
		public void CreateNewItemAppendsToValue()
		{
			List<ComponentProperty[]> items = new List<ComponentProperty[]>();
			ComponentListProperty list = new ComponentListProperty("Columns", "tip", "{0} columns",
				() => new ComponentProperty[] { new ComponentTextProperty("Header", "tip", "", "New", null, null) }, items);

			// The factory's array is appended to the list's value, and the count of 1 fills "{0}
			// columns" to give "1 columns".
			ComponentProperty[] item = list.CreateNewItem();

			Assert.Single(list.Value);
			Assert.Same(item, list.Value[0]);
			Assert.Equal("1 columns", list.ToString());
		}
	}
}
