/*
 * An attachment of a mail, meeting request or report as an ISoAttachmentItem: its document info
 * (file name, title, size, and the date and direction of the item it belongs to) and its content.
 */
using System;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Outlook.SoMailItems
{
    public class OutlookAttachmentItem : ISoAttachmentItem
    {
        private Redemption.Attachment _attachment;
        private readonly DocumentInfo _documentInfo;

        public OutlookAttachmentItem(Redemption.Attachment attachment, ISoMailItem owner)
        {
            _attachment = attachment;
            var ownerInfo = owner.DocumentInfo;
            _documentInfo = new DocumentInfo
            {
                Filename = attachment.FileName,
                Title = string.IsNullOrEmpty(attachment.DisplayName) ? attachment.FileName : attachment.DisplayName,
                Size = attachment.Size,
                Date = ownerInfo != null ? ownerInfo.Date : DateTime.Now,
                Direction = ownerInfo != null ? ownerInfo.Direction : DocDirection.kUnknown,
                Completed = true
            };
        }

        public DocumentInfo DocumentInfo { get { return _documentInfo; } }

        public void SaveAsFile(string filename)
        {
            _attachment.SaveAsFile(filename);
        }

        public void Dispose()
        {
            _attachment = null;
        }
    }
}
