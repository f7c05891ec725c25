using DraveLin.Common;

namespace DraveLin.DocComponents
{
    /// <summary>
    /// Dummy Component used for inital designer instantiation.
    /// </summary>
    [Serialize]
    public class DummyFeedComponent : FeedComponent
    {
        /// <summary>
        /// Gives the parameterless designer constructor a component to hook events on.
        /// </summary>
        public DummyFeedComponent()
        {
        }
    }
}
