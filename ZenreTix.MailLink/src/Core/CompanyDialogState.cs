/*
 * Carries what a company dialog is filled with: lists of contacts, countries, businesses and
 * categories as Match entries, a preselected id for each list, and a flag for permission problems.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class CompanyDialogState
    {
        [DataMember(Order = 1)]
        public ICollection<Match> OurContacts { get; set; }

        [DataMember(Order = 2)]
        public ICollection<Match> Countries { get; set; }

        [DataMember(Order = 3)]
        public ICollection<Match> Businesses { get; set; }

        [DataMember(Order = 4)]
        public ICollection<Match> Categories { get; set; }

        /// <summary>
        /// The defaults are int ids while Match.Id is a string, so finding the matching entry needs
        /// a conversion; a default that was never sent arrives as 0.
        /// </summary>
        [DataMember(Order = 5)]
        public int DefaultContact { get; set; }

        [DataMember(Order = 6)]
        public int DefaultCountry { get; set; }

        [DataMember(Order = 7)]
        public int DefaultBusiness { get; set; }

        [DataMember(Order = 8)]
        public int DefaultCategory { get; set; }

        [DataMember(Order = 9)]
        public bool HasPermissionProblems { get; set; }
    }
}
