/*
 * Declares the attachment contract given to archive providers: the attachment's document metadata
 * and a way to write it to disk. The interface extends IDisposable, so whoever holds an item
 * should dispose it when finished.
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
    /// Provides an interface for the SOAttachmentItem (that the archive providers are receiving).
    /// </summary>
    public interface ISoAttachmentItem : IDisposable
    {
        /// <summary>
        /// Get-only, so a provider can change the metadata's fields but cannot replace the object.
        /// </summary>
        DocumentInfo DocumentInfo { get; }

        /// <summary>
        /// Save item as file.
        /// </summary>
        /// <param name="filename">The path and filename to save item as.</param>
        void SaveAsFile(string filename);
    }
}
