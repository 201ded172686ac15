/*
 * Holds mail items in a list that never accepts null entries and disposes every member when the
 * collection itself is disposed. The static GetFor helpers build a collection from one item or
 * from a sequence, so callers can gather items and release them all with one using block.
 */
using System;
using System.Collections.Generic;

namespace ZenreTix.Mail
{
    public class SoMailItemCollection : List<ISoMailItem>, IDisposable
    {
        bool _isDisposed;

        public void AddItem(ISoMailItem item)
        {
            if (item != null)
                Add(item);
        }

        public int Length { get { return this.Count; } }

        #region IDisposable Members

        public void Dispose()
        {
            // A second Dispose call returns here, so no member is disposed twice.
            if (_isDisposed)
                return;

            _isDisposed = true;

            foreach (var s in this)
            {
                s.Dispose();
            }
            Clear();
        }

        #endregion

        public static SoMailItemCollection GetFor(ISoMailItem item)
        {
            var collection = new SoMailItemCollection();
            collection.AddItem(item);
            return collection;
        }

        public static SoMailItemCollection GetFor(IEnumerable<ISoMailItem> items)
        {
            var collection = new SoMailItemCollection();

            if (items != null)
            {
                foreach (var item in items)
                {
                    collection.AddItem(item);
                }
            }
            return collection;
        }
    }
}
