/*
 * Pairs a usage statistic name with its count; uint keeps the count non-negative, in the range 0
 * to 4294967295.
 */
using System.Runtime.Serialization;
namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class UsageStatReportItem
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public uint Count { get; set; }
    }
}
