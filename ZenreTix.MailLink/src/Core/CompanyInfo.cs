/*
 * Holds the values chosen for a company: name, department, and the ids picked for our contact,
 * country, business and category, which are the same four choices that CompanyDialogState offers
 * as lists.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class CompanyInfo
    {
        [DataMember(Order = 0)]
        public string CompanyName { get; set; }
        [DataMember(Order = 1)]
        public string Department { get; set; }
        [DataMember(Order = 2)]
        public int OurContactId { get; set; }
        [DataMember(Order = 3)]
        public int CountryId { get; set; }
        [DataMember(Order = 4)]
        public int BusinessId { get; set; }
        [DataMember(Order = 5)]
        public int CategoryId { get; set; }
    }
}
