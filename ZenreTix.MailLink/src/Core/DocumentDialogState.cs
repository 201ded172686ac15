using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    /// <summary>
    /// Everything a document dialog shows: persons, the archived state, document types with a
    /// default, visibility choices, type hierarchy items, and the linked contact, person, project
    /// and sale. Some members are properties and some are public fields, and both kinds are
    /// serialized by Order.
    /// </summary>
    [DataContract(Namespace = Constants.Namespace)]
    public class DocumentDialogState
    {
        [DataMember(Order = 1)]
        public ICollection<Match> Persons { get; set; }

        [DataMember(Order = 2)]
        public DocumentArchivedState ArchivedState { get; set; }

        [DataMember(Order = 3)]
        public ICollection<Match> DocumentTypes;
        [DataMember(Order = 4)]
        public Match DefaultDocumentType;
        [DataMember(Order = 5)]
        public ICollection<Match> VisibleFor;
        [DataMember(Order = 6)]
        public Match Contact;
        [DataMember(Order = 7)]
        public Match Person;
        [DataMember(Order = 8)]
        public Match Project;
        [DataMember(Order = 9)]
        public Match Sale;
        [DataMember(Order = 10)]
        public ICollection<MdoItem> MdoDocumentTypes;

        public DocumentDialogState()
        {
            // Gives instances built in code a non-null ArchivedState. A serializer that skips
            // constructors, as DataContractSerializer does, sets this member only from the
            // incoming data.
            ArchivedState = new DocumentArchivedState();
        }
    }
}
