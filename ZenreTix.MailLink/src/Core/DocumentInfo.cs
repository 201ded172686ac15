/*
 * Describes a document to save: the contact, person, project and sale ids it links to, a template
 * id, title, description, file name, date and visibility, a completion flag, a foreign key, and
 * the document id.
 */
using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class DocumentInfo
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
        public string Description { get; set; }
        [DataMember(Order = 6)]
        public int Template { get; set; }
        /// <summary>
        /// Order values need not be contiguous; only their relative order sets the element
        /// sequence.
        /// </summary>
        [DataMember(Order = 8)]
        public bool Completed { get; set; }
        [DataMember(Order = 9)]
        public string ForeignKey { get; set; }
        [DataMember(Order = 10)]
        public string Title { get; set; }
        [DataMember(Order = 11)]
        public string FileName { get; set; }
        [DataMember(Order = 12)]
        public Match VisibleFor { get; set; }
        [DataMember(Order = 13)]
        public DateTime Date { get; set; }
        [DataMember(Order = 14)]
        public int DocumentId { get; set; }
    }
}
