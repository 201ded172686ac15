/*
 * Declares the COM-visible contract for an archive request that is handed to archive providers. It
 * carries whom to file for (a name and one or more addresses), whether unknown addresses are still
 * used, whether the filing dialog is shown, and whether a project is targeted. The fixed Guid
 * keeps the interface identity stable for COM callers. Reordering or removing members changes the
 * interface layout those callers were built against.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{

    // If the object that is hooked into Outlook must be exposed to COM as a generic object (Object, _Object, IDispatch,
    // or dynamic), you can omit the ClassInterface attribute from the class. If no attributes are applied to the class,
    // the IClassInterface::None value is automatically applied.
    // http://msdn.microsoft.com/en-us/library/ms956838.aspx

    /// <summary>
    /// Provides an interface for the ArchiveInfo (that the archive providers are receiving).
    /// The interface must be ComVisible to be available from C++.
    /// </summary>
    [ComVisible(true)]
    [Guid("246DEECE-2C10-4c7b-95E3-18D763BA59D7")]
    public interface IArchiveInfo
    {
        /// <summary>
        /// The name of the contact being archived for.
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The address(es) of the contact being archived for.
        /// If more than one address is specified these must be in standard -separated-by-semicolon format.
        /// </summary>
        string Address
        {
            // Several addresses arrive as one semicolon-separated string, not as an array, so
            // providers must split it themselves.
            get;
            set;
        }

        /// <summary>
        /// If some addresses are unknown in the database, should these be used for archiving?
        /// </summary>
        bool AddUnknownAddress { get; set; }

        /// <summary>
        /// Shows the archiving dialog.
        /// </summary>
        bool ShowDialog { get; set; }

        /// <summary>
        /// Archive the message for the selected project instead of / in addition to the selected contact/person.
        /// </summary>
        bool ArchiveOnProject { get; set; }

    }
}
