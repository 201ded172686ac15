/*
 * Mail is the in-memory form of one email: sender, To, Cc and Bcc lists, subject, HTML and plain
 * bodies, and Attachment objects. The lists start empty rather than null, and AllRecipients and
 * HasAttachments are computed from them whenever they are read. IsInvitation asks each attachment
 * whether it is an invitation file.
 */
using System.Collections.Generic;

namespace ZenreTix.Mail
{
    public class Mail
    {
        private int _documentId;
        /// <summary>
        /// MessageId, Filename and the mail client start as empty strings, while Subject and both
        /// bodies start as null, so callers must check for both.
        /// </summary>
        private string _messageId = string.Empty;
        private string _filename = string.Empty;
        private MailAddress _from;
        /// <summary>
        /// The lists are created up front so callers can Add without a null check. A setter can
        /// still replace a list with null, and HasAttachments, AllRecipients and IsInvitation would
        /// then throw.
        /// </summary>
        private List<MailAddress> _to = new List<MailAddress>();
        private List<MailAddress> _cc = new List<MailAddress>();
        private List<MailAddress> _bcc = new List<MailAddress>();
        private string _subject;
        private string _htmlBody;
        private string _plainBody;
        private List<Attachment> _attachments = new List<Attachment>();
        private string _mailClient = string.Empty;
        private bool _enableArchive;

        public Mail()
            : base()
        {
        }

        public string MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public bool HasAttachments
        {
            get { return _attachments.Count > 0; }
        }

        public int DocumentId
        {
            get { return _documentId; }
            set { _documentId = value; }
        }

        public bool EnableArchive
        {
            get { return _enableArchive; }
            set { _enableArchive = value; }
        }

        public MailAddress From
        {
            get { return _from; }
            set { _from = value; }
        }

        public List<MailAddress> To
        {
            get { return _to; }
            set { _to = value; }
        }

        public List<MailAddress> Cc
        {
            get { return _cc; }
            set { _cc = value; }
        }

        public List<MailAddress> Bcc
        {
            get { return _bcc; }
            set { _bcc = value; }
        }

        /// <summary>
        /// This is a lazy iterator that yields To, then Cc, then Bcc, reading the lists only when
        /// enumerated. An address present in two lists is yielded twice. A list changed during
        /// enumeration makes List's enumerator throw.
        /// </summary>
        public IEnumerable<MailAddress> AllRecipients
        {
            get
            {
                foreach (var na in _to)
                {
                    yield return na;
                }

                foreach (var nca in _cc)
                {
                    yield return nca;
                }

                foreach (var nca in _bcc)
                {
                    yield return nca;
                }
            }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string HTMLBody
        {
            get { return _htmlBody; }
            set { _htmlBody = value; }
        }

        public string PlainBody
        {
            get { return _plainBody; }
            set { _plainBody = value; }
        }

        public List<Attachment> Attachments
        {
            get { return _attachments; }
            set { _attachments = value; }
        }

        /// <summary>
        /// Returns true at the first attachment that reports an invitation. With no attachments it
        /// returns false.
        /// </summary>
        public bool IsInvitation
        {
            get
            {
                foreach (var a in _attachments)
                {
                    if (a.IsInvitation)
                        return true;
                }
                return false;
            }
        }
    }
}
