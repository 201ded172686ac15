/*
 * PersonInfo is a COM-visible record of one person: name parts, the linked contact, postal
 * address, birthday, picture, and several arrays of e-mail addresses, URLs and phone numbers. It
 * only stores values through properties, except FullName, which joins first, middle and last name,
 * skipping empty parts. Arrays and strings start as null, and the birthday starts as
 * DateTime.MinValue. The record does no validation and copies nothing: the picture stream and the
 * arrays are handed out as the same objects that were assigned.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients see the members only through IPersonInfo.
    /// </summary>
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ZenreTix.PersonInfo")]
    [Guid("73046571-5E5E-4de9-99B0-EAAE4548711E")]
    public class PersonInfo : IPersonInfo
	{
        private int _personId;
        private int _contactId;
        private string _contactName;

        private string _firstName;
        private string _middleName;
        private string _lastName;
        /// <summary>
        /// Unset, this stays DateTime.MinValue; nothing here treats that value as "no birthday".
        /// </summary>
        private DateTime _birthday;
        /// <summary>
        /// The stream is kept by reference, and its position and lifetime stay with whoever
        /// assigned it.
        /// </summary>
        private System.IO.Stream _picture;
        /// <summary>
        /// These string arrays start as null, not empty, so callers must check for null before
        /// enumerating them.
        /// </summary>
        private string[] _eMails;
        private string[] _urls;
        private string _description;
        private string _country;
        private string _state;
        private string _streetAddress;
        private string _postalCode;
        private string _city;
        private string _title;
        private string _number;
        private string _salutation;
        private string[] _directPhoneNumbers;
        private string[] _mobileNumbers;
        private string[] _faxNumbers;
        private string[] _pagers;
        private string[] _privatePhoneNumbers;
        /// <summary>
        /// A plain flag, false by default. Nothing in this class switches between address fields
        /// because of it.
        /// </summary>
        private bool _usePrivateAddress;

        public PersonInfo()
		{}

        public int PersonId
        {
            get { return _personId; }
            set { _personId = value; }
        }

        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value; }
        }

        /// <summary>
        /// A space follows the first or middle name only when that name is non-empty. "Ann", null,
        /// "Lee" gives "Ann Lee". Null, null, "Lee" gives "Lee". "Ann", null, null gives "Ann "
        /// with a trailing space. With all three null, the result is "", not null, because C#
        /// concatenation treats null as empty.
        /// </summary>
        public string FullName
        {
            get
            {
                string text = _firstName;
                if (!string.IsNullOrEmpty(text))
                    text += " ";

                text += _middleName;
                if (!string.IsNullOrEmpty(_middleName))
                    text += " ";

                text += _lastName;
                return text;
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set { _middleName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public string Salutation
        {
            get { return _salutation; }
            set { _salutation = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string[] EMails
        {
            get { return _eMails; }
            set { _eMails = value; }
        }

        public string[] Urls
        {
            get { return _urls; }
            set { _urls = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public DateTime Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }

        public System.IO.Stream Picture
        {
            get { return _picture; }
            set { _picture = value; }
        }

        public string StreetAddress
        {
            get { return _streetAddress; }
            set { _streetAddress = value; }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        public string[] DirectPhoneNumbers
        {
            get { return _directPhoneNumbers; }
            set { _directPhoneNumbers = value; }
        }

        public string[] MobileNumbers
        {
            get { return _mobileNumbers; }
            set { _mobileNumbers = value; }
        }

        public string[] FaxNumbers
        {
            get { return _faxNumbers; }
            set { _faxNumbers = value; }
        }

        public string[] Pagers
        {
            get { return _pagers; }
            set { _pagers = value; }
        }

        public string[] PrivatePhoneNumbers
        {
            get { return _privatePhoneNumbers; }
            set { _privatePhoneNumbers = value; }
        }

        public bool UsePrivateAddress
        {
            get { return _usePrivateAddress; }
            set { _usePrivateAddress = value; }
        }
	}
}
