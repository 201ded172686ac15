/*
 * Stand-in for Redemption's RDO objects: the session (Logon, RDO objects for Outlook items,
 * messages from .msg files, the address book), messages (RDOMail, RDOMeetingItem, RDOReportItem)
 * and the address book's entries and contacts, over the Outlook stand-in. Files are written and
 * read as the Outlook stand-in writes them: RFC822 through MimeKit, .msg through MsgKit; .msg
 * files are read back through MsgReader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using MimeKit;

namespace Redemption
{
    public enum rdoSaveAsType
    {
        olTXT = 0,
        olRTF = 1,
        olTemplate = 2,
        olMSG = 3,
        olDoc = 4,
        olHTML = 5,
        olVCard = 6,
        olVCal = 7,
        olICal = 8,
        olMSGUnicode = 9,
        olMHTML = 10,
        olRFC822 = 1024,
        olTNEF = 1025,
        olRTFNoHeaders = 1026,
        _olMHTML = 1027,
        olMHTMLNoHeaders = 1028,
        olVToDo = 1029,
        olRFC822_Outlook = 1030,
        olRFC822_Redemption = 1031,
        olMHTMLWithAddresses = 1032,
        olHTMLEmbeddedImages = 1033,
        olFTS = 1034,
        olMsgWithSummary = 1035,
        olRFC822_Tnef = 1036,
        olHTMLEmbeddedImagesNoHeaders = 1037
    }

    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18,
        olFolderConflicts = 19,
        olFolderSyncIssues = 20,
        olFolderLocalFailures = 21,
        olFolderServerFailures = 22,
        olFolderJunk = 23,
        olFolderRssSubscriptions = 25,
        olFolderToDo = 28,
        olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30,
        olPublicFoldersFavorites = 9029,
        olFolderArchive = 9031,
        olFolderAllItemsSearch = 9032
    }

    /// <summary>Reads and writes items in the file formats Redemption names.</summary>
    internal static class Formats
    {
        private static bool IsMsg(object type, string path)
        {
            if (type == null || type is Missing)
                return !new[] { ".eml", ".somail" }.Contains(Path.GetExtension(path).ToLowerInvariant());
            var kind = (rdoSaveAsType)Convert.ToInt32(type);
            if (kind == rdoSaveAsType.olMSG || kind == rdoSaveAsType.olMSGUnicode)
                return true;
            if (kind == rdoSaveAsType.olRFC822 || kind == rdoSaveAsType.olRFC822_Outlook || kind == rdoSaveAsType.olRFC822_Redemption)
                return false;
            // Of Redemption's save types only the .msg and RFC822 kinds are handled, and the rest
            // (olTXT, olHTML, olVCard and others) throw NotSupportedException here, whereas
            // Redemption writes those formats too.
            throw new NotSupportedException("The format " + kind + " is not supported.");
        }

        public static void Save(OutlookItem item, string path, object type)
        {
            if (IsMsg(type, path))
                ItemFormats.SaveAsMsg(item, path);
            else
                ItemFormats.SaveAsMime(item, path);
        }

        public static void Import(OutlookItem item, string path, object type)
        {
            if (!File.Exists(path))
                throw new COMException("Cannot open file: " + path);
            var sent = item.Sent;
            ItemFormats.Fill(item, IsMsg(type, path) ? LoadMsg(path) : MimeMessage.Load(path));
            item.Sent = sent;
        }

        /// <summary>A .msg file as an RFC822 message.</summary>
        public static MimeMessage LoadMsg(string path)
        {
            using (var msg = new MsgReader.Outlook.Storage.Message(path))
            {
                var message = new MimeMessage();
                if (msg.Sender != null && !string.IsNullOrEmpty(msg.Sender.Email))
                    message.From.Add(new MailboxAddress(msg.Sender.DisplayName ?? "", msg.Sender.Email));
                foreach (var recipient in msg.Recipients)
                {
                    var address = new MailboxAddress(recipient.DisplayName == recipient.Email ? "" : recipient.DisplayName ?? "", recipient.Email ?? "");
                    if (recipient.Type == MsgReader.Outlook.RecipientType.Cc)
                        message.Cc.Add(address);
                    else if (recipient.Type == MsgReader.Outlook.RecipientType.Bcc)
                        message.Bcc.Add(address);
                    else
                        message.To.Add(address);
                }
                message.Subject = msg.Subject ?? "";
                if (msg.SentOn.HasValue)
                    message.Date = msg.SentOn.Value;
                if (!string.IsNullOrEmpty(msg.Id))
                    message.MessageId = msg.Id.Trim('<', '>');
                var builder = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
                foreach (var attachment in msg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>())
                    builder.Attachments.Add(attachment.FileName, attachment.Data);
                message.Body = builder.ToMessageBody();
                return message;
            }
        }
    }

    public interface IRDOSession
    {
        object MAPIOBJECT { get; set; }
        RDOAddressBook AddressBook { get; }
        void Logon([Optional] object ProfileName, [Optional] object Password, [Optional] object ShowDialog, [Optional] object NewSession, [Optional] object ParentWindowHandle, [Optional] object NoMailbox);
        dynamic GetRDOObjectFromOutlookObject(object OutlookObject, [Optional] object ReturnCachedObject);
        RDOMail GetMessageFromMsgFile(string FileName, [Optional] object CreateNew);
        RDOAddressEntry GetAddressEntryFromID(string EntryID, [Optional] object Flags);
    }

    public class RDOSession : IRDOSession
    {
        private NameSpaceClass _session;
        private RDOAddressBook _addressBook;

        /// <summary>The Outlook session the RDO session works in (Outlook's NameSpace.MAPIOBJECT).</summary>
        public object MAPIOBJECT
        {
            get { return _session; }
            set
            {
                _session = value as NameSpaceClass;
                if (_session == null)
                    throw new COMException("The object is not a MAPI session.");
            }
        }

        internal NameSpaceClass Session
        {
            get
            {
                if (_session == null)
                    throw new COMException("The session is not logged on.");
                return _session;
            }
        }

        /// <summary>Logs on to the running Outlook's profile.</summary>
        public void Logon([Optional] object ProfileName, [Optional] object Password, [Optional] object ShowDialog, [Optional] object NewSession, [Optional] object ParentWindowHandle, [Optional] object NoMailbox)
        {
            // Every argument is ignored and the session is the one of the Outlook that Interop
            // starts or attaches to; Redemption's Logon instead opens the MAPI profile named by
            // ProfileName and can show the profile dialog.
            if (_session == null)
                MAPIOBJECT = new Microsoft.Office.Interop.Outlook.Application().Session.MAPIOBJECT;
        }

        public RDOAddressBook AddressBook
        {
            get { return _addressBook ?? (_addressBook = new RDOAddressBook(RDOAddressBook.Of(Session))); }
        }

        /// <summary>The RDO object for an Outlook item or for a Safe item's item: an RDOMeetingItem, RDOReportItem or RDOMail.</summary>
        public dynamic GetRDOObjectFromOutlookObject(object OutlookObject, [Optional] object ReturnCachedObject)
        {
            var safe = OutlookObject as SafeItemBase;
            var item = (safe != null ? (object)safe.Item : OutlookObject) as OutlookItem;
            // Only items are taken here, so folders, stores and other Outlook objects throw,
            // whereas Redemption turns those into their RDO counterparts as well;
            // ReturnCachedObject is ignored and a new wrapper is built on every call.
            if (item == null)
                throw new COMException("The object is not an Outlook item.");
            if (item is MeetingItem)
                return new RDOMeetingItem(item);
            if (item is ReportItem)
                return new RDOReportItem(item);
            return new RDOMail(item);
        }

        /// <summary>A message read from a .msg file; it is in no folder. CreateNew makes an empty one.</summary>
        public RDOMail GetMessageFromMsgFile(string FileName, [Optional] object CreateNew)
        {
            // With CreateNew true this stub only makes an empty message in memory and writes no
            // file, whereas Redemption creates a new .msg file at FileName for the returned
            // message.
            var item = new MailItemClass(Session);
            if (!(CreateNew is bool && (bool)CreateNew))
            {
                ItemFormats.Fill(item, Formats.LoadMsg(FileName));
            }
            return new RDOMail(item);
        }

        public RDOAddressEntry GetAddressEntryFromID(string EntryID, [Optional] object Flags)
        {
            // Only the entries a host added to the default list are searched, and Flags is
            // ignored, whereas Redemption opens any address entry by its entry ID through MAPI.
            var entry = AddressBook.DefaultAddressList.AddressEntries.Entries.FirstOrDefault(e => e.EntryID == EntryID);
            if (entry == null)
                throw new COMException("The address entry could not be found.");
            return entry;
        }
    }

    public interface IRDOMail
    {
        RDOAttachments Attachments { get; }
        bool Sent { get; set; }
        void Save();
        void SaveAs(string Path, [Optional] object Type);
        void Import(string Path, [Optional] object Type);
        void Send();
    }

    public class RDOMail : IRDOMail
    {
        internal RDOMail(OutlookItem item)
        {
            Item = item;
        }

        internal OutlookItem Item { get; private set; }

        public RDOAttachments Attachments { get { return new RDOAttachments(Item.Attachments); } }

        /// <summary>Whether the message is a sent one; may be set while the message was never saved.</summary>
        public bool Sent
        {
            get { return Item.Sent; }
            set
            {
                if (Item.EntryID != null && value != Item.Sent)
                    throw new COMException("Sent can only be set before the message is first saved.");
                Item.Sent = value;
            }
        }

        public void Save()
        {
            Item.Save();
        }

        public void SaveAs(string Path, [Optional] object Type)
        {
            Formats.Save(Item, Path, Type);
        }

        public void Import(string Path, [Optional] object Type)
        {
            Formats.Import(Item, Path, Type);
        }

        public virtual void Send()
        {
            ((MailItem)Item).Send();
        }
    }

    public class RDOMeetingItem : RDOMail
    {
        internal RDOMeetingItem(OutlookItem item)
            : base(item)
        {
        }

        public override void Send()
        {
            ((MeetingItem)Item).Send();
        }
    }

    public class RDOReportItem : RDOMail
    {
        internal RDOReportItem(OutlookItem item)
            : base(item)
        {
        }

        public override void Send()
        {
            throw new COMException("A report can't be sent.");
        }
    }

    public class RDOAttachments : Attachments
    {
        internal RDOAttachments(Microsoft.Office.Interop.Outlook.Attachments attachments)
            : base(attachments)
        {
        }
    }

    #region Address book

    public class RDOAddressBook
    {
        /// <summary>
        /// Each session's list starts empty and holds only what a host adds through
        /// RDOAddressEntries.Add, whereas Redemption's address book reads the profile's own address
        /// lists.
        /// </summary>
        private static readonly Dictionary<NameSpaceClass, RDOAddressList> Lists = new Dictionary<NameSpaceClass, RDOAddressList>();

        internal RDOAddressBook(RDOAddressList defaultList)
        {
            DefaultAddressList = defaultList;
        }

        /// <summary>The default address list (the global address list, or the contacts) of a session; a host fills it.</summary>
        public static RDOAddressList Of(NameSpaceClass session)
        {
            lock (Lists)
            {
                RDOAddressList list;
                if (!Lists.TryGetValue(session, out list))
                    Lists[session] = list = new RDOAddressList();
                return list;
            }
        }

        public RDOAddressList DefaultAddressList { get; private set; }
    }

    public class RDOAddressList
    {
        public RDOAddressList()
        {
            AddressEntries = new RDOAddressEntries();
        }

        public RDOAddressEntries AddressEntries { get; private set; }
    }

    public class RDOAddressEntries
    {
        internal readonly List<RDOAddressEntry> Entries = new List<RDOAddressEntry>();

        public int Count { get { return Entries.Count; } }

        /// <summary>The entry at a 1-based index.</summary>
        public RDOAddressEntry Item(object Index)
        {
            int index = Convert.ToInt32(Index);
            if (index < 1 || index > Entries.Count)
                throw new COMException("Array index out of bounds.");
            return Entries[index - 1];
        }

        /// <summary>Adds an entry (for a host that fills the address book).</summary>
        public RDOAddressEntry Add(RDOAddressEntry entry)
        {
            if (entry.EntryID == null)
                entry.EntryID = NameSpaceClass.NewEntryID();
            Entries.Add(entry);
            return entry;
        }
    }

    public class RDOAddressEntry
    {
        private RDOContactItem _contact;

        public string EntryID { get; set; }
        /// <summary>0 for a mail user; other values for lists, rooms and the like.</summary>
        public int DisplayType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string SMTPAddress { get; set; }
        public string JobTitle { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Department { get; set; }
        public string Comments { get; set; }

        public void SetContact(RDOContactItem contact)
        {
            _contact = contact;
        }

        /// <summary>The contact behind the entry, or null for an entry that is not a contact.</summary>
        public RDOContactItem GetContact()
        {
            return _contact;
        }
    }

    public class RDOContactItem
    {
        public string EntryID { get; set; }
        public string MiddleName { get; set; }
        public string Email1AddressType { get; set; }
        public string Email1EntryID { get; set; }
        public string Email1Address { get; set; }
        public string Email2AddressType { get; set; }
        public string Email2EntryID { get; set; }
        public string Email2Address { get; set; }
        public string Email3AddressType { get; set; }
        public string Email3EntryID { get; set; }
        public string Email3Address { get; set; }
        public DateTime Birthday { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string WebPage { get; set; }
        public string Categories { get; set; }
        public string IMAddress { get; set; }
        public string Profession { get; set; }
        public string Title { get; set; }
    }

    #endregion
}
