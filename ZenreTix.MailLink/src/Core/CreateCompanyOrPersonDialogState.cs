/*
 * Bundles what a combined create-company-or-person dialog needs: the existing company and person
 * ids and names, the person's email addresses, option lists with default ids like those in
 * CompanyDialogState, and flags saying whether each part may be edited. The members are public
 * fields rather than properties, which the data contract serializer handles in the same way, by
 * Order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class CreateCompanyOrPersonDialogState
    {
        [DataMember(Order = 1)]
        public int CompanyId;
        [DataMember(Order = 2)]
        public string CompanyName;
        [DataMember(Order = 3)]
        public string CompanyDepartment;
        [DataMember(Order = 4)]
        public int PersonId;
        [DataMember(Order = 5)]
        public string PersonFirstName;
        [DataMember(Order = 6)]
        public string PersonMiddleName;
        [DataMember(Order = 7)]
        public string PersonLastName;
        /// <summary>
        /// This is an array, so a null value and an empty array arrive as different states and
        /// callers must handle both.
        /// </summary>
        [DataMember(Order = 8)]
        public string[] PersonEmailAddresses;
        [DataMember(Order = 9)]
        public bool IsMiddleNameEnabled;
        [DataMember(Order = 10)]
        public ICollection<Match> OurContacts;
        [DataMember(Order = 11)]
        public ICollection<Match> Businesses;
        [DataMember(Order = 12)]
        public ICollection<Match> Countries;
        [DataMember(Order = 13)]
        public ICollection<Match> Categories;
        [DataMember(Order = 14)]
        public int DefaultContact;
        [DataMember(Order = 15)]
        public int DefaultCountry;
        [DataMember(Order = 16)]
        public int DefaultBusiness;
        [DataMember(Order = 17)]
        public int DefaultCategory;
        /// <summary>
        /// There are two separate flags, so the person part and the company part can be locked or
        /// left editable independently.
        /// </summary>
        [DataMember(Order = 18)]
        public bool CanEditPerson;
        [DataMember(Order = 19)]
        public bool CanEditCompany;
    }
}
