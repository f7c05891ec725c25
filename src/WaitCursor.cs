/*
 * Sets Cursor.Current to the wait cursor, or to a given one, when constructed, and puts the
 * previous cursor back in Dispose, for use around work in a using block.
 */
using System.Windows.Forms;

namespace DraveLin
{
    public sealed class WaitCursor : System.IDisposable
    {
        private System.Windows.Forms.Cursor oldCursor;

        public WaitCursor()
            : this(Cursors.WaitCursor)
        {
        }

        public WaitCursor(Cursor cursor)
        {
            this.oldCursor = Cursor.Current;

            Cursor.Current = cursor;
        }

        public void Dispose()
        {
            Cursor.Current = this.oldCursor;
        }
    }
}
