/*
 * Declares the mail-item contract given to archive providers. It gives read-only access to
 * direction, subject, body, ids and attachments, alongside the archive and document metadata. It
 * also offers actions that export, send, address, attach, focus, close or delete the message.
 * Unlike the info interfaces, it has no ComVisible attribute or Guid, and it extends IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    // If the object that is hooked into Outlook must be exposed to COM as a generic object (Object, _Object, IDispatch,
    // or dynamic), you can omit the ClassInterface attribute from the class. If no attributes are applied to the class,
    // the IClassInterface::None value is automatically applied.
    // http://msdn.microsoft.com/en-us/library/ms956838.aspx

    /// <summary>
    /// Provides an interface for the SOMailItem (that the archive providers are receiving).
    /// </summary>
    public interface ISoMailItem : IDisposable
    {
        bool IsOutgoing { get; }

        ArchiveInfo ArchiveInfo { get; }

        DocumentInfo DocumentInfo { get; }

        string ExportedFileExtension { get; }

        string ExportMail(string exportStrategyName, bool includeAttachments);

        void Delete();

        /// <summary>
        /// The only settable member; everything else here is read-only.
        /// </summary>
        bool HasAutoArchiveFlag { get; set; }

        bool HasAttachments { get; }

        string EntryID { get; }

        /// <summary>
        /// Entry ID independent of item store.
        /// </summary>
        string UniqueID { get; }

        void Focus();

        string Subject { get; }

        void ResolveRecipients();

        void Send();

        string Body { get; }

        ISoAttachmentItem[] Attachments { get; }

        string GetSentItemsFolderId();

        void AddAttachment(string fileName, string description);

        void AddRecipients(string to, string cc, string bcc);

        void ExportRFC(string fileName);

        void Close(bool discard = false);
    }
}
