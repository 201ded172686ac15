/*
 * Stand-in for Outlook's user properties and accounts. An item's user properties are the entries
 * of its Properties that are named (MAPI tags, kept there by Redemption's stand-in, start with
 * "0x"); they change the item as any other property does. An account only tells its kind
 * (Exchange, IMAP, POP3).
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Interop.Redemption")]

namespace Microsoft.Office.Interop.Outlook
{
    public class UserPropertiesClass : UserProperties
    {
        private readonly OutlookItem _item;

        internal UserPropertiesClass(OutlookItem item)
        {
            _item = item;
        }

        private string[] Names
        {
            get { return _item.Properties.Keys.Where(k => !k.StartsWith("0x", StringComparison.OrdinalIgnoreCase)).ToArray(); }
        }

        public int Count { get { return Names.Length; } }

        public IEnumerator GetEnumerator()
        {
            return Names.Select(n => (UserProperty)new UserPropertyClass(_item, n)).ToArray().GetEnumerator();
        }

        /// <summary>Adds a text property with an empty value, or finds the one of that name.</summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat)
        {
            if (!_item.Properties.ContainsKey(Name))
            {
                _item.Properties[Name] = "";
                _item.MarkChanged(Name);
            }
            return new UserPropertyClass(_item, Name);
        }

        public UserProperty Find(string Name, [Optional] object Custom)
        {
            return _item.Properties.ContainsKey(Name) ? new UserPropertyClass(_item, Name) : null;
        }
    }

    public class UserPropertyClass : UserProperty
    {
        private readonly OutlookItem _item;

        internal UserPropertyClass(OutlookItem item, string name)
        {
            _item = item;
            Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get
            {
                object value;
                return _item.Properties.TryGetValue(Name, out value) ? value : null;
            }
            set
            {
                _item.Properties[Name] = value;
                _item.MarkChanged(Name);
            }
        }

        public void Delete()
        {
            if (_item.Properties.Remove(Name))
                _item.MarkChanged(Name);
        }
    }

    public class AccountClass : Account
    {
        public AccountClass(string displayName, string smtpAddress, OlAccountType accountType)
        {
            DisplayName = displayName;
            SmtpAddress = smtpAddress;
            AccountType = accountType;
        }

        public string DisplayName { get; private set; }
        public string SmtpAddress { get; private set; }
        public OlAccountType AccountType { get; private set; }
    }
}
