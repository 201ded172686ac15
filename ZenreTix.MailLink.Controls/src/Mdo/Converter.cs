using System.Collections.Generic;
using System.Linq;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Mdo
{
    /// <summary>
    /// Converts between the plain Match lists older servers send and the MdoItem lists the Mdo
    /// pickers show. The Id is a string on a Match and an int on an MdoItem; null gives null.
    /// </summary>
    public static class Converter
    {
        public static Match ToMatch(this MdoItem item)
        {
            if (item == null)
            {
                return null;
            }

            return new Match
            {
                Id = item.Id.ToString(),
                Text = item.Name,
                DisplayValue = item.Name
            };
        }

        public static MdoItem ToMdoItem(Match match)
        {
            if (match == null)
            {
                return null;
            }

            int id;
            int.TryParse(match.Id, out id);

            return new MdoItem
            {
                Id = id,
                Name = match.Text,
                MdoType = MdoType.Item
            };
        }

        public static ICollection<MdoItem> ToMdoItem(ICollection<Match> matches)
        {
            if (matches == null)
            {
                return null;
            }

            return matches.Select(ToMdoItem).ToList();
        }
    }
}
