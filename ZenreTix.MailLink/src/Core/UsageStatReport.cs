/*
 * Wraps a collection of usage items as the single member of a data contract.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = "http://www.zenretix.net/ws/crm/MailLink/0/")]
    public class UsageStatReport
    {
        [DataMember(Order = 1)]
        public ICollection<UsageStatReportItem> Items { get; set; }
    }
}
