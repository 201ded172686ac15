/*
 * Has the same eleven members as PersonUpdateInfo, in the same order, followed by four ids for our
 * contact, country, business and category, like those in CompanyInfo. Unlike PersonUpdateInfo, it
 * uses the Constants.Namespace contract namespace, so the two types are not interchangeable on the
 * wire even where their members match.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class PersonWithCategoriesInfo
    {
        [DataMember(Order = 1)]
        public int PersonID { get; set; }
        [DataMember(Order = 2)]
        public int ContactID { get; set; }
        [DataMember(Order = 3)]
        public string Title { get; set; }
        [DataMember(Order = 4)]
        public string MrMs { get; set; }
        [DataMember(Order = 5)]
        public string FirstName { get; set; }
        [DataMember(Order = 6)]
        public string MiddleName { get; set; }
        [DataMember(Order = 7)]
        public string LastName { get; set; }
        [DataMember(Order = 8)]
        public string Email { get; set; }
        [DataMember(Order = 9)]
        public bool SetAsPrimaryEmail { get; set; }
        [DataMember(Order = 10)]
        public string DirectPhone { get; set; }
        [DataMember(Order = 11)]
        public string MobilePhone { get; set; }
        /// <summary>
        /// IsRequired = false matches the default, so any of these four ids that is absent
        /// deserializes as 0.
        /// </summary>
        [DataMember(Order = 12, IsRequired = false)]
        public int OurContactId { get; set; }
        [DataMember(Order = 13, IsRequired = false)]
        public int CountryId { get; set; }
        [DataMember(Order = 14, IsRequired = false)]
        public int BusinessId { get; set; }
        [DataMember(Order = 15, IsRequired = false)]
        public int CategoryId { get; set; }
    }
}
