/*
 * Flat display record for a request, built from the two core info types by factory methods; the
 * string ID becomes an int through ParseInt, which gives 0 for any ID that isn't a valid integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class TicketViewModel
    {
        public int TicketId { get; set; }
        public string Title { get; set; }
        public string Owner { get; set; }
        public string Category { get; set; }
        public string Priority { get; set; }
        public string Company { get; set; }
        public string Customer { get; set; }
        public string TicketUrl { get; set; }

        /// <summary>
        /// Maps each element through FromTicketInfo2, so null elements become null entries in the
        /// list. A null collection throws ArgumentNullException from Select.
        /// </summary>
        public static ICollection<TicketViewModel> FromTicketInfoList(ICollection<Core.TicketInfo2> collection)
        {
            return collection.Select(FromTicketInfo2).ToList();
        }

        /// <summary>
        /// Reads members of ti directly, so ti must not be null; the URL comes from the _TicketUrl
        /// member.
        /// </summary>
        public static TicketViewModel FromTicketInfo(Core.TicketInfo ti)
        {
            return new TicketViewModel()
            {
                Category = ti.Category,
                Company = ti.Company,
                Customer = ti.Customer,
                Owner = ti.Owner,
                Priority = ti.Priority,
                TicketId = ParseInt(ti.TicketId),
                TicketUrl = ti._TicketUrl,
                Title = ti.Title
            };
        }

        /// <summary>
        /// Returns null for a null input, so list conversions keep their positions.
        /// </summary>
        public static TicketViewModel FromTicketInfo2(Core.TicketInfo2 ti)
        {
            if (ti == null)
            {
                return null;
            }
            return new TicketViewModel()
            {
                Category = ti.Category,
                Company = ti.Company,
                Customer = ti.Customer,
                Owner = ti.Owner,
                Priority = ti.Priority,
                TicketId = ParseInt(ti.TicketId),
                TicketUrl = ti.TicketUrl,
                Title = ti.Title
            };
        }
        /// <summary>
        /// Example: "42" gives 42; " 7 " gives 7, since TryParse's default integer style allows
        /// surrounding white space; null, "", "abc" and "99999999999", which overflows Int32, all
        /// give 0.
        /// </summary>
        private static int ParseInt(string value)
        {
            int nr;
            if (!String.IsNullOrWhiteSpace(value) && Int32.TryParse(value, out nr))
            { return nr; }
            return 0;
        }
    }
}
