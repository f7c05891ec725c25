namespace DraveLin.DocManager
{
    internal class MeasureContentWindow
    {
        /// <summary>
        /// Sizes in pixels: DragSize is the thickness of a splitter bar, MinSize the smallest
        /// width or height a splitter drag leaves a tab window.
        /// </summary>
        public const int DragSize = 4;
        public const int MinSize = 24;
    }
}
