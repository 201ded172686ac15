/*
 * Names the contact, person, project and sale ids that a query concerns; members that are not set
 * stay 0.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class QueryInfo
    {
        [DataMember(Order = 0)]
        public int ContactId { get; set; }
        [DataMember(Order = 1)]
        public int PersonId { get; set; }
        [DataMember(Order = 2)]
        public int ProjectId { get; set; }
        [DataMember(Order = 3)]
        public int SaleId { get; set; }
    }
}
