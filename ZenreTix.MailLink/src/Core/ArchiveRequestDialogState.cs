/*
 * Serializable data contract carrying the mailbox collection for an archive request dialog; the
 * collection stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
    public class ArchiveRequestDialogState
    {
        [DataMember(Order = 1)]
        public ICollection<MailBox> MailBoxes { get; set; }
    }
}
