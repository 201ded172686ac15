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
    /// Provides an interface for the DocumentStream (that the archive providers are receiving).
    /// The interface must be ComVisible to be available from C++.
    /// </summary>
    [ComVisible(true)]
    [Guid("88507170-75CC-4ad4-ABDF-ACE507089B7E")]
    public interface IDocumentStream
    {
        /// <summary>
        /// The content of the DocumentStream.
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// Get the document stream.
        /// </summary>
        /// <returns>A <see cref="Stream"/> object representing the content of the DocumentStream.</returns>
        Stream GetStream();
    }
}
