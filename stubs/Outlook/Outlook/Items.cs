/*
 * Stand-in for Outlook's items, held in memory: mails, meeting requests, appointments and
 * delivery reports. An item gets its EntryID when it is first saved or put into a folder; Save puts
 * a new item into Drafts (an appointment into Calendar); Move and Delete move it between folders;
 * Send moves a mail to Sent Items. The item events (Send, Write, Open, Close, PropertyChange,
 * BeforeDelete) are raised where Outlook raises them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Base of the in-memory items. Property setters go through Change, which ignores an equal
    /// value and otherwise clears Saved and raises PropertyChange. Save raises the cancelable Write
    /// event and stamps LastModificationTime; for an item in no folder it then calls MoveTo, which
    /// gives the item its EntryID and adds it to the folder's items. Delete raises BeforeDelete,
    /// then either moves the item to Deleted Items or sets IsDeleted, after which Save and MoveTo
    /// throw. Sending runs BeginSend (recipient checks, the Send event, closing the inspector) and
    /// then MarkSent, which moves the item to SaveSentMessageFolder.
    /// </summary>
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        /// <summary>What Outlook shows for a date that is not set.</summary>
        public static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        private readonly NameSpaceClass _session;
        private string _subject, _body, _htmlBody, _messageClass;
        private bool _unRead;
        private InspectorClass _inspector;

        private ItemEvents_10_SendEventHandler _send;
        private ItemEvents_10_WriteEventHandler _write;
        private ItemEvents_10_OpenEventHandler _open;
        private ItemEvents_10_CloseEventHandler _close;
        private ItemEvents_10_PropertyChangeEventHandler _propertyChange;
        private ItemEvents_10_CustomPropertyChangeEventHandler _customPropertyChange;
        private ItemEvents_10_BeforeDeleteEventHandler _beforeDelete;

        protected OutlookItem(NameSpaceClass session, string messageClass)
        {
            _session = session;
            _messageClass = messageClass;
            _subject = "";
            _body = "";
            _htmlBody = "";
            RecipientsImpl = new RecipientsClass(session, this);
            AttachmentsImpl = new AttachmentsClass(this);
            CreationTime = DateTime.Now;
            LastModificationTime = CreationTime;
            ReceivedTime = NoDate;
            SentOn = NoDate;
            Properties = new Dictionary<string, object>();
        }

        public Application Application { get { return _session.Application; } }
        public NameSpace Session { get { return _session; } }
        internal NameSpaceClass SessionImpl { get { return _session; } }

        /// <summary>The folder the item is in (null while it is in none).</summary>
        public object Parent { get { return Folder; } }
        internal MAPIFolderClass Folder { get; private set; }
        internal bool IsDeleted { get; private set; }

        public string EntryID { get; private set; }

        public string MessageClass { get { return _messageClass; } set { Change(ref _messageClass, value, "MessageClass"); } }
        public string Subject { get { return _subject; } set { Change(ref _subject, value ?? "", "Subject"); } }
        public string Body { get { return _body; } set { Change(ref _body, value ?? "", "Body"); } }
        public string HTMLBody { get { return _htmlBody; } set { Change(ref _htmlBody, value ?? "", "HTMLBody"); } }
        public bool UnRead { get { return _unRead; } set { Change(ref _unRead, value, "UnRead"); } }

        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        /// <summary>"SMTP", or "EX" for an Exchange (X500) sender.</summary>
        public string SenderEmailType { get { return string.IsNullOrEmpty(SenderEmailAddress) ? "" : RecipientClass.IsX500(SenderEmailAddress) ? "EX" : "SMTP"; } }

        public Recipients Recipients { get { return RecipientsImpl; } }
        internal RecipientsClass RecipientsImpl { get; private set; }
        public Attachments Attachments { get { return AttachmentsImpl; } }
        internal AttachmentsClass AttachmentsImpl { get; private set; }

        public DateTime CreationTime { get; private set; }
        public DateTime LastModificationTime { get; private set; }
        public DateTime ReceivedTime { get; set; }
        public DateTime SentOn { get; set; }
        public bool Saved { get; private set; }
        public bool Sent { get; internal set; }

        /// <summary>The RFC822 Message-ID and the ids it answers (In-Reply-To and References).</summary>
        public string InternetMessageId { get; set; }
        public string InReplyTo { get; set; }
        public List<string> References { get; } = new List<string>();

        /// <summary>MAPI and user properties by tag or name, for what works below Outlook's object model (Redemption).</summary>
        public Dictionary<string, object> Properties { get; private set; }

        private MAPIFolder _saveSentMessageFolder;
        public MAPIFolder SaveSentMessageFolder
        {
            get { return _saveSentMessageFolder ?? _session.Folder(OlDefaultFolders.olFolderSentMail); }
            set { _saveSentMessageFolder = value; }
        }

        /// <summary>
        /// Counts only the UTF-8 bytes of the subject, the bodies, the recipients' names and
        /// addresses, and the attachment sizes. It therefore comes out smaller than the size
        /// Outlook reports for a stored item, which includes its other properties.
        /// </summary>
        public int Size
        {
            get
            {
                var size = Encoding.UTF8.GetByteCount(_subject) + Encoding.UTF8.GetByteCount(_body) + Encoding.UTF8.GetByteCount(_htmlBody);
                foreach (RecipientClass recipient in RecipientsImpl)
                    size += Encoding.UTF8.GetByteCount(recipient.Name + recipient.Address);
                foreach (AttachmentClass attachment in AttachmentsImpl)
                    size += attachment.Size;
                return size;
            }
        }

        /// <summary>The folder Save puts an item into when it is in none.</summary>
        protected virtual OlDefaultFolders SaveFolder { get { return OlDefaultFolders.olFolderDrafts; } }

        protected void Change<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            MarkChanged(name);
        }

        internal void MarkChanged(string name)
        {
            Saved = false;
            Sinks.Raise(_propertyChange, "PropertyChange", name);
        }

        public void Save()
        {
            if (IsDeleted)
                throw new COMException("The item has been moved or deleted.");
            if (!Sinks.RaiseCancelable(_write, "Write", false))
                return;

            LastModificationTime = DateTime.Now;
            if (Folder == null)
                MoveTo(_session.Folder(SaveFolder));
            Saved = true;
        }

        /// <summary>Writes the item as .msg (olMSG, olMSGUnicode) or, when no type is given, by the path's extension: .eml/.somail as RFC822, else .msg.</summary>
        public void SaveAs(string Path, [Optional] object Type)
        {
            // Any Type that is given writes .msg here, where Outlook writes the format the
            // OlSaveAsType names, such as text, HTML or iCalendar. With no Type, an .eml or
            // .somail path gets RFC822 here, while Outlook saves .msg.
            bool rfc822 = (Type == null || Type is Missing)
                && new[] { ".eml", ".somail" }.Contains(System.IO.Path.GetExtension(Path).ToLowerInvariant());
            if (rfc822)
                ItemFormats.SaveAsMime(this, Path);
            else
                ItemFormats.SaveAsMsg(this, Path);
        }

        public Inspector GetInspector { get { return InspectorImpl; } }

        internal InspectorClass InspectorImpl
        {
            get { return _inspector ?? (_inspector = new InspectorClass(_session.ApplicationImpl, this)); }
        }

        /// <summary>The item's inspector while it is shown, else null.</summary>
        internal InspectorClass VisibleInspector
        {
            get { return _inspector != null && _inspector.Visible ? _inspector : null; }
        }

        internal void InspectorClosed()
        {
            _inspector = null;
        }

        public void Display([Optional] object Modal)
        {
            InspectorImpl.Display(Modal);
        }

        public void Close(OlInspectorClose SaveMode)
        {
            if (_inspector != null)
                _inspector.Close(SaveMode);
            else if (RaiseClose())
                SaveOnClose(SaveMode);
        }

        internal void SaveOnClose(OlInspectorClose saveMode)
        {
            if (saveMode != OlInspectorClose.olDiscard && !Saved && !IsDeleted)
                Save();
        }

        public object Move(MAPIFolder DestFldr)
        {
            var folder = DestFldr as MAPIFolderClass;
            if (folder == null)
                throw new COMException("The destination folder is not a folder of this Outlook.");
            MoveTo(folder);
            return this;
        }

        internal void MoveTo(MAPIFolderClass folder)
        {
            if (IsDeleted)
                throw new COMException("The item has been moved or deleted.");
            if (Folder == folder)
                return;
            if (Folder != null)
                Folder.ItemsImpl.Remove(this);
            if (EntryID == null)
                EntryID = NameSpaceClass.NewEntryID();
            Folder = folder;
            Saved = true;
            folder.ItemsImpl.Add(this);
        }

        /// <summary>Moves the item to Deleted Items; an item that is in Deleted Items, or in no folder, is gone for good.</summary>
        public void Delete()
        {
            if (!Sinks.RaiseCancelable(_beforeDelete, "BeforeDelete", this, false))
                return;

            if (_inspector != null)
                _inspector.CloseWindow();

            var trash = _session.Folder(OlDefaultFolders.olFolderDeletedItems);
            if (Folder != null && Folder != trash)
            {
                MoveTo(trash);
                return;
            }

            if (Folder != null)
                Folder.ItemsImpl.Remove(this);
            Folder = null;
            IsDeleted = true;
        }

        /// <summary>One line that tells what an inspector on this item shows.</summary>
        public abstract string Describe();

        public override string ToString()
        {
            return Describe();
        }

        /// <summary>Resolves the recipients, raises Send and closes the item's inspector; false when a handler cancelled.</summary>
        internal bool BeginSend()
        {
            if (RecipientsImpl.Count == 0)
                throw new COMException("There must be at least one name or contact group in the To, Cc, or Bcc box.");
            if (!RecipientsImpl.ResolveAll())
                throw new COMException("Outlook does not recognize one or more names.");
            if (!RaiseSend())
                return false;
            if (VisibleInspector != null)
                VisibleInspector.CloseWindow();
            return true;
        }

        /// <summary>Stamps the item as sent by the current user and moves it to Sent Items.</summary>
        internal void MarkSent()
        {
            SenderName = SessionImpl.CurrentUserName;
            SenderEmailAddress = SessionImpl.CurrentUserAddress;
            SentOn = ReceivedTime = DateTime.Now;
            Sent = true;
            Console.WriteLine("Outlook: sent " + Describe());
            // Outlook hands a sent item to the Outbox and transport, and the sent object then
            // fails with "moved or deleted" on use. Here the item goes straight to
            // SaveSentMessageFolder, stays usable, and the send is only written to the console.
            MoveTo((MAPIFolderClass)SaveSentMessageFolder);
        }

        #region Events

        internal bool RaiseOpen() { return Sinks.RaiseCancelable(_open, "Open", false); }
        internal bool RaiseClose() { return Sinks.RaiseCancelable(_close, "Close", false); }
        internal bool RaiseSend() { return Sinks.RaiseCancelable(_send, "Send", false); }

        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add { _send += value; } remove { _send -= value; } }
        event ItemEvents_10_WriteEventHandler ItemEvents_10_Event.Write { add { _write += value; } remove { _write -= value; } }
        event ItemEvents_10_OpenEventHandler ItemEvents_10_Event.Open { add { _open += value; } remove { _open -= value; } }
        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
        event ItemEvents_10_PropertyChangeEventHandler ItemEvents_10_Event.PropertyChange { add { _propertyChange += value; } remove { _propertyChange -= value; } }
        event ItemEvents_10_CustomPropertyChangeEventHandler ItemEvents_10_Event.CustomPropertyChange { add { _customPropertyChange += value; } remove { _customPropertyChange -= value; } }
        event ItemEvents_10_BeforeDeleteEventHandler ItemEvents_10_Event.BeforeDelete { add { _beforeDelete += value; } remove { _beforeDelete -= value; } }

        #endregion

        internal string SenderText
        {
            get { return string.IsNullOrEmpty(SenderName) || SenderName == SenderEmailAddress ? SenderEmailAddress : SenderName + " <" + SenderEmailAddress + ">"; }
        }

        internal string RecipientsText(OlMailRecipientType type)
        {
            return string.Join("; ", RecipientsImpl.OfType(type).Select(r => r.Name));
        }

        internal void SetRecipientsText(OlMailRecipientType type, string text)
        {
            RecipientsImpl.RemoveAll(type);
            foreach (var part in (text ?? "").Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                RecipientsImpl.Add(part).Type = (int)type;
            MarkChanged(type == OlMailRecipientType.olTo ? "To" : type == OlMailRecipientType.olCC ? "CC" : "BCC");
        }

        internal string AttachmentsText
        {
            get { return AttachmentsImpl.Count == 0 ? "" : ", " + AttachmentsImpl.Count + " attachment(s): " + string.Join(", ", AttachmentsImpl.Items.Select(a => a.DisplayName)); }
        }
    }

    public class MailItemClass : OutlookItem, MailItem
    {
        public MailItemClass(NameSpaceClass session)
            : base(session, "IPM.Note")
        {
        }

        public UserProperties UserProperties { get { return new UserPropertiesClass(this); } }
        /// <summary>The account the mail is sent with (null: the session's default account).</summary>
        public Account SendUsingAccount { get; set; }

        public string To { get { return RecipientsText(OlMailRecipientType.olTo); } set { SetRecipientsText(OlMailRecipientType.olTo, value); } }
        public string CC { get { return RecipientsText(OlMailRecipientType.olCC); } set { SetRecipientsText(OlMailRecipientType.olCC, value); } }
        public string BCC { get { return RecipientsText(OlMailRecipientType.olBCC); } set { SetRecipientsText(OlMailRecipientType.olBCC, value); } }

        /// <summary>Resolves the recipients, raises Send, closes the mail's inspector and moves the mail to Sent Items.</summary>
        public void Send()
        {
            if (Sent)
                throw new COMException("This message has already been sent.");
            if (BeginSend())
                CompleteSend();
        }

        internal void CompleteSend()
        {
            InternetMessageId = InternetMessageId ?? "<" + Guid.NewGuid().ToString("N") + "@" + Environment.MachineName.ToLowerInvariant() + ">";
            UnRead = false;
            MarkSent();
        }

        public MailItem Reply()
        {
            var reply = Answer("RE: ");
            reply.To = SenderText;
            return reply;
        }

        public MailItem Forward()
        {
            var forward = Answer("FW: ");
            foreach (AttachmentClass attachment in AttachmentsImpl)
                forward.AttachmentsImpl.AddData(attachment.FileName, attachment.DisplayName, attachment.Data);
            return forward;
        }

        private MailItemClass Answer(string prefix)
        {
            var answer = new MailItemClass(SessionImpl);
            answer.Subject = prefix + Subject;
            var header = "From: " + SenderText + "\r\nSent: " + SentOn + "\r\nTo: " + To + "\r\nSubject: " + Subject;
            answer.Body = "\r\n\r\n-----Original Message-----\r\n" + header + "\r\n\r\n" + Body;
            if (!string.IsNullOrEmpty(HTMLBody))
                answer.HTMLBody = "<p></p><hr>" + System.Net.WebUtility.HtmlEncode(header).Replace("\r\n", "<br>") + "<br>" + HTMLBody;
            answer.InReplyTo = InternetMessageId;
            if (InternetMessageId != null)
                answer.References.AddRange(References.Concat(new[] { InternetMessageId }));
            return answer;
        }

        public override string Describe()
        {
            var what = Sent
                ? "mail \"" + Subject + "\" from " + SenderText + " to " + To
                : "new mail \"" + Subject + "\" to " + To;
            if (CC.Length > 0)
                what += ", cc " + CC;
            return what + AttachmentsText;
        }
    }

    public class MeetingItemClass : OutlookItem, MeetingItem
    {
        private readonly AppointmentItemClass _appointment;

        public MeetingItemClass(NameSpaceClass session, AppointmentItemClass appointment)
            : base(session, "IPM.Schedule.Meeting.Request")
        {
            _appointment = appointment;
        }

        /// <summary>The meeting's appointment; AddToCalendar puts it into Calendar.</summary>
        public AppointmentItem GetAssociatedAppointment(bool AddToCalendar)
        {
            if (_appointment == null)
                return null;
            if (AddToCalendar && _appointment.Folder == null)
                _appointment.Save();
            return _appointment;
        }

        internal AppointmentItemClass Appointment { get { return _appointment; } }

        private byte[] _rtfBody;
        public object RTFBody { get { return _rtfBody; } set { Change(ref _rtfBody, value as byte[], "RTFBody"); } }

        /// <summary>Sends the request to its recipients and moves it to Sent Items.</summary>
        public void Send()
        {
            if (BeginSend())
                MarkSent();
        }

        public override string Describe()
        {
            var when = _appointment == null ? "" : " " + _appointment.Start.ToString("g") + " - " + _appointment.End.ToString("g");
            return "meeting request \"" + Subject + "\"" + when + " from " + SenderText + " to " + RecipientsText(OlMailRecipientType.olTo) + AttachmentsText;
        }
    }

    public class AppointmentItemClass : OutlookItem, AppointmentItem
    {
        public AppointmentItemClass(NameSpaceClass session)
            : base(session, "IPM.Appointment")
        {
            Start = End = NoDate;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; }
        public string GlobalAppointmentID { get; set; }
        /// <summary>The iCalendar RRULE of a recurring appointment, else null.</summary>
        public string RecurrenceRule { get; set; }
        public bool IsRecurring { get { return !string.IsNullOrEmpty(RecurrenceRule); } }

        protected override OlDefaultFolders SaveFolder { get { return OlDefaultFolders.olFolderCalendar; } }

        public override string Describe()
        {
            return "appointment \"" + Subject + "\" " + Start.ToString("g") + " - " + End.ToString("g")
                + (string.IsNullOrEmpty(Location) ? "" : " at " + Location) + (IsRecurring ? " (recurring)" : "");
        }
    }

    public class ReportItemClass : OutlookItem, ReportItem
    {
        /// <summary>
        /// Every report here carries the non-delivery class. Outlook's report classes vary, for
        /// example REPORT.IPM.Note.DR for a delivery receipt.
        /// </summary>
        public ReportItemClass(NameSpaceClass session)
            : base(session, "REPORT.IPM.Note.NDR")
        {
        }

        /// <summary>The Message-ID of the mail the report is about.</summary>
        public string OriginalMessageId { get; set; }

        /// <summary>The report's conversation: its root is the reported mail when it is in a folder, else the report.</summary>
        public Conversation GetConversation()
        {
            OutlookItem root = null;
            if (!string.IsNullOrEmpty(OriginalMessageId))
                root = SessionImpl.FindItem(i => i != this && i.InternetMessageId == OriginalMessageId);
            return new ConversationClass(root ?? this);
        }

        public override string Describe()
        {
            return "report \"" + Subject + "\"" + AttachmentsText;
        }
    }

    public class ConversationClass : Conversation
    {
        private readonly OutlookItem _root;

        internal ConversationClass(OutlookItem root)
        {
            _root = root;
        }

        public SimpleItems GetRootItems()
        {
            return new SimpleItemsClass(new object[] { _root });
        }
    }

    public class SimpleItemsClass : SimpleItems
    {
        private readonly object[] _items;

        internal SimpleItemsClass(object[] items)
        {
            _items = items;
        }

        public int Count { get { return _items.Length; } }
        public object this[object Index] { get { return _items[Convert.ToInt32(Index) - 1]; } }
        public System.Collections.IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }
}
