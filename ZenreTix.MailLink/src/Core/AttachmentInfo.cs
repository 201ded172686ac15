/*
 * Describes one stored document: its id, description, registration date, file name and directory,
 * template name and author, plus a date string used only for display.
 */
using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class AttachmentInfo
    {
        [DataMember(Order = 1)]
        public int DocumentID { get; set; }
        [DataMember(Order = 2)]
        public string Description { get; set; }
        [DataMember(Order = 3)]
        public DateTime RegisteredDate { get; set; }
        [DataMember(Order = 4)]
        public string FileName { get; set; }
        [DataMember(Order = 5)]
        public string Directory { get; set; }
        [DataMember(Order = 6)]
        public string TemplateName { get; set; }
        [DataMember(Order = 7)]
        public string Author { get; set; }

        // derived attribute
        [IgnoreDataMember]
        public string DisplayDate
        {
            // Each read formats the date with the current culture's short date pattern.
            // IgnoreDataMember keeps it off the wire, so a receiver recomputes it from
            // RegisteredDate, and an unset date shows 1 January of year 1.
            get { return RegisteredDate.ToShortDateString(); }
        }
    }
}
