using DraveLin.Common;

namespace DraveLin.DocComponents
{
	/// <summary>
	/// Picks the designer tile for a component by its kind.
	/// </summary>
	public static class FeedComponentDesignerFactory
	{
		public static FeedComponentDesigner CreateDesigner(FeedComponent component)
		{
			if (component is FeedReader)
				return new FeedReaderDesigner(component);
			if (component is FeedView)
				return new FeedViewDesigner(component);
			if (component is FeedAggregator)
				return new FeedAggregatorDesigner(component);
			return new FeedComponentDesigner(component);
		}
	}
}
