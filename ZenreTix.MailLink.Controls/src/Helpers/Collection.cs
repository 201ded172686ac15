/*
 * Extension that treats a null collection and one with Count 0 alike.
 */
using System.Collections.Generic;

namespace ZenreTix.MailLink.Controls.Helpers
{
    public static class Collection
    {
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
