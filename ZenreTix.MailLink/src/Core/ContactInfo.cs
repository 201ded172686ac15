/*
 * Pairs a contact id with a display name and an email address, in the default contract namespace.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class ContactInfo
    {
        [DataMember(Order = 1)]
        public int ContactId { get; set; }                  
        [DataMember(Order = 2)]
        public string Name { get; set; }                    
        [DataMember(Order = 3)]
        public string Email { get; set; }                  
    }
}
