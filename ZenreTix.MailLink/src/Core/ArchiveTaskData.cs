/*
 * Defines three data contracts. The first is the input for archiving a task: contact, person,
 * project and sale ids, a due date, a description, a foreign key, a completion flag, a visibility
 * choice and an appointment id. The other two are small results that carry back a new appointment
 * id or document id. Members are written in ascending Order, so renumbering them changes the wire
 * layout.
 */
using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class ArchiveTaskData
    {
        [DataMember(Order = 1)]
        public int Contact { get; set; }
        [DataMember(Order = 2)]
        public int Person { get; set; }
        [DataMember(Order = 3)]
        public int Project { get; set; }
        [DataMember(Order = 4)]
        public int Sale { get; set; }
        [DataMember(Order = 5)]
        public int TaskId { get; set; }
        [DataMember(Order = 6)]
        public Match VisibleFor { get; set; }
        [DataMember(Order = 7)]
        public DateTime DoDate { get; set; }
        [DataMember(Order = 8)]
        public string Description { get; set; }
        [DataMember(Order = 9)]
        public string ForeignKey { get; set; }
        [DataMember(Order = 10)]
        public bool Completed { get; set; }
        [DataMember(Order = 11)]
        public int AppointmentId { get; set; }
    }

    [DataContract]
    public class ArchiveTaskResult
    {
        /// <summary>
        /// Order starts at 0 here rather than 1, which is harmless because the serializer only uses
        /// the relative order.
        /// </summary>
        [DataMember(Order = 0)]
        public int AppointmentId { get; set; }
    }

    [DataContract]
    public class EndWriteDocumentStreamResult
    {
        [DataMember(Order = 0)]
        public int DocumentId { get; set; }
    }
}
