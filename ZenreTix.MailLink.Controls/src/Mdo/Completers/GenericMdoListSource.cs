using System;
using System.Collections.Generic;
using System.Linq;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Mdo.Completers
{
    /// <summary>
    /// An Mdo list held in memory: either given, or read once from the service's list of that
    /// name. ApplyFilter keeps the items whose name contains the text, and the groups that still
    /// hold such items; a blank text shows the whole list again.
    /// </summary>
    public class GenericMdoListSource : IMdoListSource
    {
        private readonly ICollection<MdoItem> _allItems;

        public GenericMdoListSource(ICollection<MdoItem> items)
        {
            _allItems = items ?? new List<MdoItem>();
            Items = _allItems;
        }

        public GenericMdoListSource(IMailLinkService service, string listName)
            : this(service.GetMdoList(listName, false, string.Empty))
        {
        }

        public ICollection<MdoItem> Items { get; private set; }

        public void ApplyFilter(string text)
        {
            Items = string.IsNullOrWhiteSpace(text) ? _allItems : Filter(_allItems, text.Trim());
        }

        private static ICollection<MdoItem> Filter(IEnumerable<MdoItem> items, string text)
        {
            var result = new List<MdoItem>();
            foreach (var item in items)
            {
                if (item == null || item.MdoType == MdoType.Separator)
                {
                    continue;
                }

                var children = item.ChildItems == null ? null : Filter(item.ChildItems, text);
                var nameMatches = item.Name != null && item.Name.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;

                if (children != null && children.Count > 0)
                {
                    result.Add(new MdoItem { Id = item.Id, Name = item.Name, Rank = item.Rank, MdoType = item.MdoType, FileName = item.FileName, ChildItems = children });
                }
                else if (nameMatches && item.MdoType != MdoType.Group)
                {
                    result.Add(item);
                }
            }

            return result;
        }
    }
}
