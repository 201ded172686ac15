/*
 * Carries the fields for updating a person: the person id and company id, title, salutation, name
 * parts, email address, direct and mobile phone numbers, and whether the email should become the
 * primary address.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class PersonUpdateInfo
    {
        /// <summary>
        /// PersonID identifies the record to change, and ContactID ties the person to a company.
        /// </summary>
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

    }
}
