/*
 * A serializable ticket record with settable string properties for id, title, owner, category,
 * priority, company, customer and ticket URL, written in ascending Order.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class TicketInfo2
    {
        [DataMember(Order = 1)]
        public string TicketId { get; set; }
        [DataMember(Order = 2)]
        public string Title { get; set; }
        [DataMember(Order = 3)]
        public string Owner { get; set; }
        [DataMember(Order = 4)]
        public string Category { get; set; }
        [DataMember(Order = 5)]
        public string Priority { get; set; }
        [DataMember(Order = 6)]
        public string Company { get; set; }
        [DataMember(Order = 7)]
        public string Customer { get; set; }
        /// <summary>
        /// Auto-properties serialize directly, so no backing fields are needed here, unlike in
        /// TicketInfo.
        /// </summary>
        [DataMember(Order = 8)]
        public string TicketUrl { get; set; }
        
    }
}
