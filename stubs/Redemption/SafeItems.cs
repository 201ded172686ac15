/*
 * Stand-in for Redemption's Safe items (SafeMailItem, SafeMeetingItem, SafeReportItem), address
 * entries, recipients and attachments, over the Outlook stand-in's items. Fields[tag] reads and
 * writes the item's MAPI properties: the ones Outlook's object model shows (sender address type,
 * Internet message id, SMTP address) come from the item, the others are kept in its Properties.
 * SaveAs and Import do the file work of the Outlook stand-in's formats (RFC822 through MimeKit,
 * .msg through MsgKit and MsgReader).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Redemption
{
    public interface _ISafeItem
    {
        dynamic Item { get; set; }
        [IndexerName("Fields")]
        object this[int PropTag] { get; set; }
        SafeRecipients Recipients { get; }
        Attachments Attachments { get; }
        string AuthKey { set; }
        void Send();
        void SaveAs(string Path, [Optional] object Type);
    }

    public interface ISafeMailItem : _ISafeItem
    {
        AddressEntry Sender { get; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        string SenderEmailAddress { get; }
        void Import(string Path, int Type);
    }

    public interface ISafeMeetingItem : _ISafeItem
    {
        AddressEntry Sender { get; }
    }

    public interface ISafeReportItem : _ISafeItem
    {
        string Body { get; set; }
    }

    public interface ISafeRecipient
    {
        string Address { get; }
        AddressEntry AddressEntry { get; set; }
        bool Resolve(bool ShowDialog = false);
    }

    /// <summary>The MAPI property tags the stand-in maps onto the Outlook item.</summary>
    internal static class PropTags
    {
        public const int PR_SENDER_ADDRTYPE = 0x0C1E001E;
        public const int PR_INTERNET_MESSAGE_ID = 0x1035001E;
        public const int PR_SMTP_ADDRESS = 0x39FE001E;

        public static string Key(int tag)
        {
            return "0x" + tag.ToString("X8");
        }
    }

    public abstract class SafeItemBase : _ISafeItem
    {
        private OutlookItem _item;

        /// <summary>The Outlook item this Safe item works on.</summary>
        public dynamic Item
        {
            get { return _item; }
            set
            {
                var item = (object)value as OutlookItem;
                if (value != null && item == null)
                    throw new COMException("The object is not an Outlook item.");
                _item = item;
            }
        }

        internal OutlookItem Target
        {
            get
            {
                if (_item == null)
                    throw new COMException("Item property is not set.");
                return _item;
            }
        }

        public string AuthKey { set { } }

        [IndexerName("Fields")]
        public object this[int PropTag]
        {
            get { return Fields.Get(Target, PropTag); }
            set { Fields.Set(Target, PropTag, value); }
        }

        public AddressEntry Sender
        {
            get
            {
                var item = Target;
                return string.IsNullOrEmpty(item.SenderEmailAddress)
                    ? null
                    : new AddressEntry(item.Session, item.SenderEmailAddress);
            }
        }

        public SafeRecipients Recipients { get { return new SafeRecipients(Target.Session, Target.Recipients); } }
        public Attachments Attachments { get { return new Attachments(Target.Attachments); } }

        public string Body { get { return Target.Body; } set { Target.Body = value; } }
        public string HTMLBody { get { return Target.HTMLBody; } set { Target.HTMLBody = value; } }
        public string SenderEmailAddress { get { return Target.SenderEmailAddress; } }

        /// <summary>Writes the item as .msg (olMSG, olMSGUnicode) or RFC822 (olRFC822*); without a type as .msg.</summary>
        public void SaveAs(string Path, [Optional] object Type)
        {
            Formats.Save(Target, Path, Type);
        }

        /// <summary>Reads an RFC822 or .msg file into the item; the item keeps its sent state.</summary>
        public void Import(string Path, int Type)
        {
            Formats.Import(Target, Path, Type);
        }

        public abstract void Send();
    }

    public class SafeMailItem : SafeItemBase, ISafeMailItem
    {
        public override void Send()
        {
            ((MailItem)Target).Send();
        }
    }

    public class SafeMeetingItem : SafeItemBase, ISafeMeetingItem
    {
        public override void Send()
        {
            ((MeetingItem)Target).Send();
        }
    }

    public class SafeReportItem : SafeItemBase, ISafeReportItem
    {
        public override void Send()
        {
            throw new COMException("A report can't be sent.");
        }
    }

    /// <summary>Reads and writes MAPI properties of an item.</summary>
    internal static class Fields
    {
        public static object Get(OutlookItem item, int tag)
        {
            switch (tag)
            {
                case PropTags.PR_SENDER_ADDRTYPE:
                    return string.IsNullOrEmpty(item.SenderEmailType) ? null : item.SenderEmailType;
                case PropTags.PR_INTERNET_MESSAGE_ID:
                    return item.InternetMessageId;
            }
            object value;
            // Any tag other than the two above gives only a value stored earlier through Set, or
            // null, whereas Redemption reads the property from the message itself.
            return item.Properties.TryGetValue(PropTags.Key(tag), out value) ? value : null;
        }

        public static void Set(OutlookItem item, int tag, object value)
        {
            if (tag == PropTags.PR_INTERNET_MESSAGE_ID)
                item.InternetMessageId = value == null ? null : value.ToString();
            else if (value == null)
                item.Properties.Remove(PropTags.Key(tag));
            else
                item.Properties[PropTags.Key(tag)] = value;
            item.MarkChanged(PropTags.Key(tag));
        }
    }

    /// <summary>An address book entry: a sender or a recipient.</summary>
    public class AddressEntry
    {
        private readonly NameSpace _session;

        internal AddressEntry(NameSpace session, string address)
        {
            _session = session;
            Address = address;
        }

        public string Address { get; private set; }
        internal string Type { get { return Address != null && Address.StartsWith("/o=", StringComparison.OrdinalIgnoreCase) ? "EX" : "SMTP"; } }

        /// <summary>PR_SMTP_ADDRESS: the SMTP address, for an Exchange entry the user's primary one.</summary>
        [IndexerName("Fields")]
        public object this[int PropTag]
        {
            get
            {
                // Tags other than PR_SMTP_ADDRESS give null in this stub, whereas Redemption reads
                // any MAPI property of the entry.
                if (PropTag != PropTags.PR_SMTP_ADDRESS)
                    return null;
                if (Type == "SMTP")
                    return Address;
                var recipient = _session.CreateRecipient(Address);
                if (!recipient.Resolve() || recipient.AddressEntry == null)
                    return null;
                var user = recipient.AddressEntry.GetExchangeUser();
                return user == null ? null : user.PrimarySmtpAddress;
            }
        }

        /// <summary>Lets go of the MAPI object behind the entry; the stand-in holds none.</summary>
        public void Cleanup()
        {
        }
    }

    public class SafeRecipients
    {
        private readonly NameSpace _session;
        private readonly Recipients _recipients;

        internal SafeRecipients(NameSpace session, Recipients recipients)
        {
            _session = session;
            _recipients = recipients;
        }

        public int Count { get { return _recipients.Count; } }

        [IndexerName("Item")]
        public SafeRecipient this[int Index] { get { return new SafeRecipient(_session, _recipients[Index]); } }

        public SafeRecipient Add(string Name)
        {
            return new SafeRecipient(_session, _recipients.Add(Name));
        }

        public void Remove(int Index)
        {
            _recipients.Remove(Index);
        }

        public bool ResolveAll()
        {
            return _recipients.ResolveAll();
        }
    }

    public class SafeRecipient : ISafeRecipient
    {
        private readonly NameSpace _session;
        private readonly Recipient _recipient;
        private AddressEntry _addressEntry;

        internal SafeRecipient(NameSpace session, Recipient recipient)
        {
            _session = session;
            _recipient = recipient;
        }

        public string Address { get { return _recipient.Address; } }

        public AddressEntry AddressEntry
        {
            get { return _addressEntry ?? (_recipient.Resolved ? new AddressEntry(_session, _recipient.Address) : null); }
            set { _addressEntry = value; }
        }

        public bool Resolve(bool ShowDialog = false)
        {
            // ShowDialog is ignored, so no dialog is shown for an ambiguous name, unlike
            // Redemption.
            return _recipient.Resolve();
        }
    }

    public class Attachments : IEnumerable
    {
        private readonly Microsoft.Office.Interop.Outlook.Attachments _attachments;

        internal Attachments(Microsoft.Office.Interop.Outlook.Attachments attachments)
        {
            _attachments = attachments;
        }

        public int Count { get { return _attachments.Count; } }

        [IndexerName("Item")]
        public Attachment this[int Index] { get { return new Attachment(_attachments[Index]); } }

        public IEnumerator GetEnumerator()
        {
            return Enumerable.Range(1, Count).Select(i => this[i]).ToArray().GetEnumerator();
        }

        /// <summary>Removes every attachment.</summary>
        public void Clear()
        {
            while (_attachments.Count > 0)
                _attachments.Remove(1);
        }
    }

    public class Attachment
    {
        private readonly Microsoft.Office.Interop.Outlook.Attachment _attachment;

        internal Attachment(Microsoft.Office.Interop.Outlook.Attachment attachment)
        {
            _attachment = attachment;
        }

        public string DisplayName { get { return _attachment.DisplayName; } set { _attachment.DisplayName = value; } }
        public string FileName { get { return _attachment.FileName; } }
        public int Size { get { return _attachment.Size; } }

        public void SaveAsFile(string Path)
        {
            _attachment.SaveAsFile(Path);
        }
    }

    /// <summary>Redemption's MAPI utilities.</summary>
    public class MAPIUtils
    {
        /// <summary>Lets go of the MAPI objects Redemption keeps; the stand-in keeps none.</summary>
        public void Cleanup()
        {
        }
    }
}
