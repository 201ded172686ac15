/*
 * Stand-in for Outlook's recipients and attachments. A recipient resolves "Name <address>" and
 * plain addresses (parsed by MimeKit), and an X500 address through the Exchange users the session
 * knows. Attachments.Add copies the file into the item; SaveAsFile writes it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class RecipientsClass : Recipients
    {
        private readonly NameSpaceClass _session;
        private readonly OutlookItem _owner;
        private readonly List<RecipientClass> _list = new List<RecipientClass>();

        internal RecipientsClass(NameSpaceClass session, OutlookItem owner)
        {
            _session = session;
            _owner = owner;
        }

        public int Count { get { return _list.Count; } }

        public Recipient this[object Index]
        {
            get
            {
                int index = Convert.ToInt32(Index);
                if (index < 1 || index > _list.Count)
                    throw new COMException("Array index out of bounds.");
                return _list[index - 1];
            }
        }

        public IEnumerator GetEnumerator() { return _list.ToArray().GetEnumerator(); }

        /// <summary>Adds an unresolved To recipient.</summary>
        public Recipient Add(string Name)
        {
            var recipient = new RecipientClass(_session, Name, (int)OlMailRecipientType.olTo);
            _list.Add(recipient);
            _owner.MarkChanged("Recipients");
            return recipient;
        }

        public void Remove(int Index)
        {
            // An index outside 1 to Count throws ArgumentOutOfRangeException from the list in this
            // stub, where Outlook raises a COM error.
            _list.RemoveAt(Index - 1);
            _owner.MarkChanged("Recipients");
        }

        /// <summary>Resolves every recipient; true when all are resolved.</summary>
        public bool ResolveAll()
        {
            bool all = true;
            foreach (var recipient in _list)
                all &= recipient.Resolve();
            return all;
        }

        internal IEnumerable<RecipientClass> OfType(OlMailRecipientType type)
        {
            return _list.Where(r => r.Type == (int)type);
        }

        internal void RemoveAll(OlMailRecipientType type)
        {
            _list.RemoveAll(r => r.Type == (int)type);
        }
    }

    public class RecipientClass : Recipient
    {
        private readonly NameSpaceClass _session;
        private readonly string _text;
        private ExchangeUserClass _exchangeUser;

        internal RecipientClass(NameSpaceClass session, string text, int type)
        {
            _session = session;
            _text = (text ?? "").Trim();
            Type = type;
            Name = _text;
            MimeKit.MailboxAddress mailbox;
            if (!IsX500(_text) && MimeKit.MailboxAddress.TryParse(_text, out mailbox) && mailbox.Address.Contains("@"))
            {
                Name = string.IsNullOrEmpty(mailbox.Name) ? mailbox.Address : mailbox.Name;
                Address = mailbox.Address;
            }
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public int Type { get; set; }
        public bool Resolved { get; private set; }

        public AddressEntry AddressEntry
        {
            get { return Resolved ? new AddressEntryClass(Name, Address, _exchangeUser) : null; }
        }

        /// <summary>Resolves an SMTP address ("Name &lt;address&gt;" or plain) or a known Exchange user's X500 address.</summary>
        public bool Resolve()
        {
            if (IsX500(_text))
            {
                _exchangeUser = _session.FindExchangeUser(_text);
                if (_exchangeUser != null)
                {
                    Name = _exchangeUser.Name;
                    Address = _text;
                }
            }
            // A recipient resolves here only when the constructor parsed an SMTP address from its
            // text or the text is the X500 address of an Exchange user the session knows; unlike
            // Outlook, a plain name is never looked up in contacts or an address book.
            Resolved = _exchangeUser != null || !string.IsNullOrEmpty(Address);
            return Resolved;
        }

        internal static bool IsX500(string address)
        {
            return address != null && address.StartsWith("/o=", StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Address) || Name == Address ? Name : Name + " <" + Address + ">";
        }
    }

    public class AddressEntryClass : AddressEntry
    {
        private readonly ExchangeUserClass _exchangeUser;

        internal AddressEntryClass(string name, string address, ExchangeUserClass exchangeUser)
        {
            Name = name;
            Address = address;
            _exchangeUser = exchangeUser;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public string Type { get { return _exchangeUser != null ? "EX" : "SMTP"; } }

        /// <summary>The Exchange user behind an "EX" entry, else null.</summary>
        public ExchangeUser GetExchangeUser()
        {
            return _exchangeUser;
        }
    }

    public class ExchangeUserClass : ExchangeUser
    {
        internal ExchangeUserClass(string name, string address, string primarySmtpAddress)
        {
            Name = name;
            Address = address;
            PrimarySmtpAddress = primarySmtpAddress;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public string PrimarySmtpAddress { get; private set; }
    }

    public class AttachmentsClass : Attachments
    {
        private readonly OutlookItem _owner;
        internal readonly List<AttachmentClass> Items = new List<AttachmentClass>();

        internal AttachmentsClass(OutlookItem owner)
        {
            _owner = owner;
        }

        public int Count { get { return Items.Count; } }

        public Attachment this[object Index]
        {
            get
            {
                int index = Convert.ToInt32(Index);
                if (index < 1 || index > Items.Count)
                    throw new COMException("Array index out of bounds.");
                return Items[index - 1];
            }
        }

        public IEnumerator GetEnumerator() { return Items.ToArray().GetEnumerator(); }

        /// <summary>Copies the file Source into the item.</summary>
        public Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName)
        {
            // Only a file path is taken as Source, and Type and Position are ignored, unlike
            // Outlook, which can also attach an Outlook item or add an attachment by reference.
            var path = Source as string;
            if (path == null || !File.Exists(path))
                throw new COMException("Cannot find this file. Verify the path and file name are correct: " + Source);
            var name = DisplayName == null || DisplayName is Missing ? null : DisplayName.ToString();
            return AddData(System.IO.Path.GetFileName(path), name, File.ReadAllBytes(path));
        }

        /// <summary>Adds an attachment with the given content.</summary>
        public AttachmentClass AddData(string fileName, string displayName, byte[] data)
        {
            var attachment = new AttachmentClass(fileName, string.IsNullOrEmpty(displayName) ? fileName : displayName, data);
            Items.Add(attachment);
            _owner.MarkChanged("Attachments");
            return attachment;
        }

        public void Remove(int Index)
        {
            // An index outside 1 to Count throws ArgumentOutOfRangeException from the list in this
            // stub, where Outlook raises a COM error.
            Items.RemoveAt(Index - 1);
            _owner.MarkChanged("Attachments");
        }
    }

    public class AttachmentClass : Attachment
    {
        internal AttachmentClass(string fileName, string displayName, byte[] data)
        {
            FileName = fileName;
            DisplayName = displayName;
            Data = data;
        }

        public string DisplayName { get; set; }
        public string FileName { get; private set; }
        public byte[] Data { get; private set; }
        public int Size { get { return Data.Length; } }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, Data);
        }
    }
}
