/*
 * Reports whether a document is archived, who archived it and when, and the contact, document and
 * appointment ids it is linked to.
 */
using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class DocumentArchivedState
    {
        [DataMember(Order = 1)]
        public bool IsArchived { get; set; }
        [DataMember(Order = 2)]
        public string ArchivedBy { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue unless it is set, so check IsArchived before showing it.
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime ArchivedAt { get; set; }
        [DataMember(Order = 4)]
        public int ContactId { get; set; }
        [DataMember(Order = 5)]
        public int DocumentId { get; set; }
        [DataMember(Order = 6)]
        public int AppointmentId { get; set; }
    }
}
