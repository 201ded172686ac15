/*
 * Carries a template id, contact, person, project and sale ids, a subject and a language as a data
 * contract under a fixed XML namespace. Order fixes each member's position in the serialized XML,
 * so changing the numbers changes the wire format.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = "http://www.zenretix.net/ws/crm/MailLink/0/")]
    public class DocumentMergeSettings
    {
        [DataMember(Order = 1)]
        public int TemplateId { get; set; }

        [DataMember(Order = 2)]
        public int ContactId { get; set; }

        [DataMember(Order = 3)]
        public int PersonId { get; set; }

        [DataMember(Order = 4)] 
        public int ProjectId { get; set; }

        [DataMember(Order = 5)]
        public int SaleId { get; set; }

        [DataMember(Order = 6)]
        public string Subject { get; set; }

        [DataMember(Order = 7)]
        public string Language { get; set; }
    }
}
