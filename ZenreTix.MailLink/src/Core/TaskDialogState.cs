/*
 * State for a task dialog: persons, task types with a default, visibility choices, the archived
 * state, type hierarchy items, and the linked sale and project.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class TaskDialogState
    {
        [DataMember(Order = 1)]
        public ICollection<Match> Persons { get; set; }
        [DataMember(Order = 2)]
        public ICollection<Match> TaskTypes;
        [DataMember(Order = 3)]
        public Match DefaultTaskId;
        [DataMember(Order = 4)]
        public ICollection<Match> VisibleFor;
        /// <summary>
        /// No constructor creates this, unlike in DocumentDialogState, so it stays null unless it
        /// is assigned or received.
        /// </summary>
        [DataMember(Order = 5)]
        public DocumentArchivedState ArchivedState;
        [DataMember(Order = 6)]
        public ICollection<MdoItem> MdoTaskTypes;
        [DataMember(Order = 6)]
        [OptionalField]
        public Match Sale;
        [DataMember(Order = 7)]
        [OptionalField]
        public Match Project;
    }
}
