using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    // If the object that is hooked into Outlook must be exposed to COM as a generic object (Object, _Object, IDispatch,
    // or dynamic), you can omit the ClassInterface attribute from the class. If no attributes are applied to the class,
    // the IClassInterface::None value is automatically applied.
    // http://msdn.microsoft.com/en-us/library/ms956838.aspx

    /// <summary>
    /// Provides an interface for the TaskInfo (that the archive providers are receiving).
    /// The interface must be ComVisible to be available from C++.
    /// </summary>
    [ComVisible(true)]
    [Guid("109CB18D-B49E-4b5f-9EF2-B7CB54C379C4")]
    public interface ITaskInfo
    {
        /// <summary>
        /// Assigned identity for the task.
        /// </summary>
        int Identity { get; set; }

        /// <summary>
        /// Assigned contact identity.
        /// </summary>
        int ContactId { get; set; }

        /// <summary>
        /// Assigned person identity.
        /// </summary>
        int PersonId { get; set; }

        /// <summary>
        /// Assigned project identity.
        /// </summary>
        int ProjectId { get; set; }

        /// <summary>
        /// Task description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Task date.
        /// </summary>
        DateTime Date { get; set; }

        /// <summary>
        /// Task duration.
        /// </summary>
        int Duration { get; set; }

        /// <summary>
        /// Task alarm offset in minutes
        /// </summary>
        int Alarm { get; set; }

        /// <summary>
        /// Task type.
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// Task completed flag.
        /// </summary>
        bool Completed { get; set; }

        /// <summary>
        /// Task private flag.
        /// </summary>
        bool Private { get; set; }

        /// <summary>
        /// Task foreign key.
        /// </summary>
        string ForeignKey { get; set; }

        /// <summary>
        /// Associate identity.
        /// </summary>
        int AssociateId { get; set; }

        /// <summary>
        /// Associate name.
        /// </summary>
        string AssociateName { get; set; }

        /// <summary>
        /// Registered date.
        /// </summary>
        DateTime RegisteredDate { get; set; }

    }
}
