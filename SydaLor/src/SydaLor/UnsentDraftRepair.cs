// Mails archived as unsent drafts can't be replied to or forwarded. This repairs such a
// mail once opened and re-uploads it as its document's content (written for this repo: it was not in it).
using System;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.MailLink.Outlook;

namespace SydaLor
{
    public static class UnsentDraftRepair
    {
        public static int UploadDocumentId { get; private set; }

        public static string UploadFilename { get; private set; }

        /// <summary>Marks an opened mail that shows as unsent as sent; true when it was fixed.</summary>
        public static bool ProbeAndFixEmail(MailItem mail)
        {
            if (mail.Sent)
                return false;
            try
            {
                var rdoMail = SafeItem.GetRDOMailFor(mail);
                rdoMail.Sent = true;
                rdoMail.Save();
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new OutlookDeclinedAccessException(ex);
            }
            return true;
        }

        /// <summary>Remembers the fixed mail's file for an upload in a new process.</summary>
        public static void QueueUploadOfFixedEmail(IMailLinkService2 service, int documentId, string filename)
        {
            UploadDocumentId = documentId;
            UploadFilename = filename;
        }

        /// <summary>Writes the file as the content of the document; bufferSize in KiB.</summary>
        public static void UploadFixedEmail(IMailLinkService2 service, int documentId, string filename, int bufferSize)
        {
            var mailLink = (IMailLinkService)service;
            using (var stream = File.OpenRead(filename))
            {
                string streamId;
                if (!mailLink.BeginWriteDocumentStream(stream.Length, out streamId))
                    throw new SoException("Unable to upload " + filename);
                var buffer = new byte[1024 * Math.Max(bufferSize, 1)];
                long position = 0;
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var part = new byte[read];
                    Array.Copy(buffer, part, read);
                    if (!mailLink.WriteDocumentStreamPart(streamId, position, part))
                        throw new SoException("Error writing data to archive.");
                    position += read;
                }
                var docInfo = new DocumentInfo { DocumentId = documentId, FileName = Path.GetFileName(filename) };
                if (mailLink.EndWriteDocumentStream(streamId, docInfo) == null)
                    throw new SoException("Unable to upload " + filename);
            }
        }
    }
}
