using System;
using System.Collections.Generic;
using System.Collections;

namespace DraveLin.DocManager
{
    /// <summary>
    /// Read-only to outside callers; only code in this assembly can add, remove or clear entries.
    /// </summary>
    public class ContentCollection : ReadOnlyCollectionBase
    {
        // prevent any outside parties from instantiating this class
        internal ContentCollection() { }

        /// <summary>
        /// Returns null if the stored item is not a Content.
        /// </summary>
        public Content this[int index]
        {
            get { return InnerList[index] as Content; }
        }

        /// <summary>
        /// Duplicates are never stored; adding an existing item returns its current index and
        /// leaves the list unchanged.
        /// </summary>
        internal int Add(Content c)
        {
            // if the passed Content is already in the collection, just return the index
            if (this.Contains(c))
                return IndexOf(c);

            return InnerList.Add(c);
        }

        /// <summary>
        /// Accepts only indexes already occupied (0 to Count - 1), so this never appends at the
        /// end. Out-of-range indexes and duplicates are ignored without notice.
        /// </summary>
        internal void AddAt(Content c, int index)
        {
            // check to see if the index is larger than Count
            if (index < 0 || index > InnerList.Count - 1)
                return;

            // return if the passed content already exists
            if (this.Contains(c))
                return;

            // insert the content at the specified index
            InnerList.Insert(index, c);
        }

        /// <summary>
        /// Inserts c just before beforeContent. Nothing happens if beforeContent is absent or c is
        /// already present.
        /// </summary>
        internal void AddAt(Content c, Content beforeContent)
        {
            // if we can't find beforeContent,
            if (!this.Contains(beforeContent))
                return;

            // if this Collection already has Content c,
            if (this.Contains(c))
                return;

            // get the index of Content beforeContent and call AddAt(Content c, Int32 index);
            AddAt(c, IndexOf(beforeContent));
        }

        internal void Clear()
        {
            InnerList.Clear();
        }

        public bool Contains(Content c)
        {
            return InnerList.Contains(c);
        }

        /// <summary>
        /// Disposes each item from the last to the first, but does not empty the list.
        /// </summary>
        internal void Dispose()
        {
            for (int count = Count - 1; count >= 0; count--)
            {
                this[count].Dispose();
            }
        }

        public int IndexOf(Content c)
        {
            if (!this.Contains(c))
                return -1;

            return InnerList.IndexOf(c);
        }

        internal void Remove(Content c)
        {
            if (!this.Contains(c))
                return;

            InnerList.Remove(c);
        }

        /// <summary>
        /// Counts the matches first so the array is sized exactly, then fills it in a second pass.
        /// If nothing matches, it returns an empty array rather than null.
        /// </summary>
        public Content[] Select(ContentStates stateFilter)
        {
            int count = 0;

            foreach (Content content in this)
            {
                if (DockHelper.IsDockStateValid(content.DockState, stateFilter))
                    count++;
            }

            Content[] ret = new Content[count];

            count = 0;
            foreach (Content content in this)
            {
                if (DockHelper.IsDockStateValid(content.DockState, stateFilter))
                    ret[count++] = content;
            }

            return ret;
        }
    }
}
