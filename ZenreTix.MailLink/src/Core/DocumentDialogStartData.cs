/*
 * Starts a document dialog with an email address, a display name and a unique id for the document
 * being handled.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class DocumentDialogStartData
    {
        [DataMember(Order = 1)]
        public string Email { get; set; }
        [DataMember(Order = 2)]
        public string Name { get; set; }
        [DataMember(Order = 3)]
        public string DocumentUniqueId { get; set; }
    }
}
