using System;
using System.Collections.Generic;
using System.Globalization;
using DraveLin.Common;

namespace DraveLin.Components
{
	/// <summary>
	/// Merges the items of all its inputs into one document, newest first, errors included.
	/// </summary>
	[Serialize]
	public class MergeFeedAggregator : FeedAggregator
	{
		public override ComponentProperty[] Settings
		{
			get
			{
				return new ComponentProperty[] {
					new ComponentTextProperty("Inputs", "The number of feeds merged.", "2", EditPropertiesInSocketCount.ToString(CultureInfo.InvariantCulture),
						"^[1-9][0-9]?$", "The number of inputs must be a whole number from 1 to 99.")
				};
			}
			set
			{
				EditPropertiesInSocketCount = int.Parse(((ComponentTextProperty)value[0]).Value, CultureInfo.InvariantCulture);
				base.Settings = value;
			}
		}

		protected override PffDocument Aggregate(IEnumerable<PffDocument> documents)
		{
			PffDocument merged = base.Aggregate(documents);
			List<PffItem> items = new List<PffItem>(merged.Items);
			merged.Items.Clear();
			// A stable sort, so items of the same date keep their input order.
			int order = 0;
			SortedDictionary<Tuple<long, int>, PffItem> sorted = new SortedDictionary<Tuple<long, int>, PffItem>();
			foreach (PffItem item in items)
				sorted.Add(Tuple.Create(-item.Date.Ticks, order++), item);
			merged.Items.AddRange(sorted.Values);
			return merged;
		}
	}
}
