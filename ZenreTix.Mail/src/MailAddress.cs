/*
 * MailAddress holds one mail address with an optional display name and the contact, person and
 * associate ids tied to it. It can be built from a name and address, from a single "Name
 * <address>" string that a regular expression splits, or from an XML element's children.
 * NameAndAddress joins the parts back into display form.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;

namespace ZenreTix.Mail
{
    public class MailAddress
    {
        private string _name;
        private string _address;
        private int _contactId;
        private string _contactName;
        private int _personId;
        private string _personName;
        private int _associateId;

        public MailAddress()
        {
        }

        public MailAddress(string name, string address)
        {
            _name = name;
            _address = address;
        }

        /// <summary>
        /// A null or empty string leaves both name and address null.
        /// </summary>
        public MailAddress(string address)
        {
            ParseNameAndAddress(address);
        }

        /// <summary>
        /// Unknown children are ignored, and ids that do not parse become 0. ContactName and
        /// PersonName are never read from XML, so they stay null.
        /// </summary>
        public MailAddress(XmlNode node)
        {
            if (node != null)
            {
                foreach (XmlNode current in node.ChildNodes)
                {
                    if (current.Name == "name")
                        _name = current.InnerText;
                    else if (current.Name == "address")
                        _address = current.InnerText;
                    else if (current.Name == "associateid")
                        int.TryParse(current.InnerText, out _associateId);
                    else if (current.Name == "personid")
                        int.TryParse(current.InnerText, out _personId);
                    else if (current.Name == "contactid")
                        int.TryParse(current.InnerText, out _contactId);
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string NameAndAddress
        {
            get
            {
                string nameAndAddress = _name;
                if (!string.IsNullOrEmpty(_address) && !string.IsNullOrEmpty(_name))
                    nameAndAddress += " <" + _address + ">";
                else if (string.IsNullOrEmpty(_name))
                    nameAndAddress = _address;
                return nameAndAddress;
            }
        }

        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value; }
        }

        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        public string PersonName
        {
            get { return _personName; }
            set { _personName = value; }
        }

        public int PersonId
        {
            get { return _personId; }
            set { _personId = value; }
        }

        public int AssociateId
        {
            get { return _associateId; }
            set { _associateId = value; }
        }

        private void ParseNameAndAddress(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Regex regex = new Regex(@"([^>]+)<([^>]+)>");
                Match match = regex.Match(text);
                if ((match != null) && match.Success)
                {
                    _name = match.Groups[1].Value.Trim();
                    _address = match.Groups[2].Value.Trim();
                }
                else
                    _address = text;
            }
        }
    }
}
