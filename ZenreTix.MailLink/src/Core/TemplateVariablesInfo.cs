/*
 * Gathers the record ids used for template variables (contact, person, project, selection,
 * appointment, document and sale) plus free input text.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class TemplateVariablesInfo
    {
        [DataMember(Order = 1)]
        public int ContactId { get; set; }
        [DataMember(Order = 2)]
        public int PersonId { get; set; }
        [DataMember(Order = 3)]
        public int ProjectId { get; set; }
        [DataMember(Order = 4)]
        public int SelectionId { get; set; }
        [DataMember(Order = 5)]
        public int AppointmentId { get; set; }
        [DataMember(Order=6)]
        public int DocumentId { get; set; }
        [DataMember(Order = 7)]
        public int SaleId { get; set; }
        /// <summary>
        /// This is the only member that is not an id; any id left unset is 0.
        /// </summary>
        [DataMember(Order = 8)]
        public string InputText { get; set; }
    }
}
