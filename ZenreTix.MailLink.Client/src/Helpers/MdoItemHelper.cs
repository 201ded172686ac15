/*
 * Searches an MdoItem tree depth-first for the first item with the given type and id. It descends
 * only into Project items, and returns null for a null collection or when nothing matches.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.Helpers
{
    public static class MdoItemHelper
    {
        public static MdoItem FindMdoItemById(ICollection<MdoItem> collection, MdoType type, int id)
        {
            if (collection == null) return null;

            foreach(var item in collection)
            {
                if (item.MdoType == type && item.Id == id) return item;

                if (item.MdoType == MdoType.Project)
                {
                    var foundItem = FindMdoItemById(item.ChildItems, type, id);
                    if (foundItem != null) return foundItem;
                }
            }

            return null;
        }        
    }
}
