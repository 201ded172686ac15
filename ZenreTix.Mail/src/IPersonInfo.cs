using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{

    // If the object that is hooked into Outlook must be exposed to COM as a generic object (Object, _Object, IDispatch,
    // or dynamic), you can omit the ClassInterface attribute from the class. If no attributes are applied to the class,
    // the IClassInterface::None value is automatically applied.
    // http://msdn.microsoft.com/en-us/library/ms956838.aspx

    /// <summary>
    /// Provides an interface for the PersonInfo (that the archive providers are receiving).
    /// The interface must be ComVisible to be available from C++.
    /// </summary>
    [ComVisible(true)]
    [Guid("B45AC103-58A7-41ec-95D8-E64BADCF4ED8")]
    public interface IPersonInfo
    {
        /// <summary>
        /// Person ID.
        /// </summary>
        int PersonId { get; set; }

        /// <summary>
        /// Contact ID.
        /// </summary>
        int ContactId { get; set; }

        /// <summary>
        /// Full name.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// First name.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Middle name.
        /// </summary>
        string MiddleName { get; set; }

        /// <summary>
        /// Last name.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Contact name.
        /// </summary>
        string ContactName { get; set; }

        /// <summary>
        /// Person number.
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// Person salutation.
        /// </summary>
        string Salutation { get; set; }

        /// <summary>
        /// Person title.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Person email addresses.
        /// </summary>
        string[] EMails { get; set; }

        /// <summary>
        /// Person web addresses.
        /// </summary>
        string[] Urls { get; set; }

        /// <summary>
        /// Person description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Person birthday.
        /// </summary>
        DateTime Birthday { get; set; }

        /// <summary>
        /// Person picture.
        /// </summary>
        Stream Picture { get; set; }

        /// <summary>
        /// Person street address.
        /// </summary>
        string StreetAddress { get; set; }

        /// <summary>
        /// Person postal code.
        /// </summary>
        string PostalCode { get; set; }

        /// <summary>
        /// Person city.
        /// </summary>
        string City { get; set; }

        /// <summary>
        /// Person state.
        /// </summary>
        string State { get; set; }

        /// <summary>
        /// Person country.
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Person direct phone numbers.
        /// </summary>
        string[] DirectPhoneNumbers { get; set; }

        /// <summary>
        /// Person mobile phone numbers.
        /// </summary>
        string[] MobileNumbers { get; set; }

        /// <summary>
        /// Person fax phone numbers.
        /// </summary>
        string[] FaxNumbers { get; set; }

        /// <summary>
        /// Person pager numbers.
        /// </summary>
        string[] Pagers { get; set; }

        /// <summary>
        /// Person private phone numbers.
        /// </summary>
        string[] PrivatePhoneNumbers { get; set; }

        /// <summary>
        /// If person information should be taken from the private address instead of the business address.
        /// </summary>
        bool UsePrivateAddress { get; set; }

    }
}
