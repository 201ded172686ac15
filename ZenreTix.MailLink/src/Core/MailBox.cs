/*
 * Describes one mailbox filter by its id and name, with the category and priority held as text
 * rather than as ids.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class MailBox
    {
        [DataMember(Order = 1)]
        public int FilterId { get; set; }
        [DataMember(Order = 2)]
        public string Name { get; set; }
        [DataMember(Order = 3)]
        public string Category { get; set; }
        [DataMember(Order = 4)]
        public string Priority { get; set; }
    }
}
