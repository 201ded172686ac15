/*
 * State for a new-document dialog: the person, document types with a default, visibility choices,
 * and an optional company, project and sale.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class NewDocumentDialogState
    {
        [DataMember(Order = 1)]
        public Match Person { get; set; }

        [DataMember(Order = 2)]
        public ICollection<Match> DocumentTypes;
        [DataMember(Order = 3)]
        public Match DefaultDocumentType;
        [DataMember(Order = 4)]
        public ICollection<Match> VisibleFor;
        /// <summary>
        /// IsRequired = false is the default, so a message without Company, Project or Sale still
        /// deserializes and leaves them null.
        /// </summary>
        [DataMember(Order = 5, IsRequired = false)]
        public Match Company { get; set; }
        [DataMember(Order = 6, IsRequired = false)]
        public Match Project { get; set; }
        [DataMember(Order = 7, IsRequired = false)]
        public Match Sale { get; set; }
    }
}
