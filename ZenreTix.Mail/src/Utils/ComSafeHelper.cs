/*
 * Releases COM wrappers through Marshal.ReleaseComObject, behind a global switch that turns all
 * releasing off, and wraps items in ComSafe<T>.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ZenreTix.Util;

namespace ZenreTix.Mail.Utils
{
    public static class ComSafeHelper
    {
        public static bool DisableComReleaseForTaskProcesses
        {
            get;
            set;
        }

        public static ComSafe<T> For<T>(T item)
        {
            return new ComSafe<T>(item);
        }

        public static void ReleaseItems<T>(IEnumerable<T> items)
        {
            Log.Trace("ComSafeHelper: Releasing objects.");
            foreach (var item in items)
            {
                Release(item);
            }
        }

        public static void Release(object item)
        {
            // When the switch is on, ReleaseItems still walks and logs every item, but nothing is
            // released.
            if (DisableComReleaseForTaskProcesses) return;

            if (item != null)
            {
                try
                {
                    Log.Trace("ComSafeHelper: Releasing object.");
                    // Each call lowers the wrapper's reference count by one. A non-COM object
                    // throws here, and the catch absorbs that too.
                    Marshal.ReleaseComObject(item);
                }
                catch (Exception)
                {
                    //Likely already released, ignore.
                }
            }
        }

    }

}
