using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContractAttribute]
    public class DocumentMetadataInfo
    {
        [DataMember(Order = 1)]
        public string FileName { get; set; }      // the name of the document
        [DataMember(Order = 2)]
        public Int64 DocumentLength { get; set; } // the length of the document
        [DataMember(Order = 3)]
        public int PersonId { get; set; }         // the person associated with the document, if any
        [DataMember(Order = 4)]
        public string PersonName { get; set; }    // the person's name
        [DataMember(Order = 5)]
        public string PersonEmail { get; set; }   // the person's email address
        [DataMember(Order = 6)]
        public int ContactId { get; set; }        // the company ID associated with this person
        [DataMember(Order = 7)]
        public string ContactName { get; set; }   // the company name
        [DataMember(Order = 8)]
        public string ContactEmail { get; set; }  // the company email
        [DataMember(Order = 9)]
        public string ExternalRef { get; set; }   // the external reference we assigned to the document
        [DataMember(Order = 10)]
        public string ArchiveProvider { get; set; } // the archive provider
        [DataMember(Order = 11)]
        public string Title { get; set; }   // the document title
    }

    [DataContractAttribute]
    public class DocumentUpdateInfo
    {
        [DataMember(Order = 1)]
        public string ExternalRef { get; set; }      // the external reference of the document we re updating
        [DataMember(Order = 2)]
        // the document bytes
        public byte[] DocumentBytes { get; set; }
    }
}
