namespace DraveLin.DocManager
{
    internal class MeasureContentWindow
    {
        /// <summary>
        /// Constants only; the shown code gives no units or use.
        /// </summary>
        public const int DragSize = 4;
        public const int MinSize = 24;
    }
}
