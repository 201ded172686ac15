/*
 * State for a contact dialog: whether a contact was found, the matched contact and person, the
 * salutation choices, the three name parts, and whether the middle name field is enabled.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class ContactDialogState
    {
        [DataMember(Order = 1)]
        public bool IsContactFound { get; set; }

        [DataMember (Order = 2)]
        public Match Contact { get; set; }

        [DataMember (Order = 3)]
        public Match Person { get; set; }

        /// <summary>
        /// The salutations are plain strings, unlike the Match lists used elsewhere, so no id
        /// accompanies each choice.
        /// </summary>
        [DataMember(Order = 4)]
        public ICollection<string> MrMrs { get; set; }

        [DataMember(Order = 5)]
        public string FirstName { get; set; }

        [DataMember(Order = 6)]
        public string MiddleName { get; set; }

        [DataMember(Order = 7)]
        public string LastName { get; set; }

        [DataMember(Order = 8)]
        public bool IsMiddleNameEnabled { get; set; }
    }
}
