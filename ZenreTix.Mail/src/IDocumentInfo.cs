using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    // If the object that is hooked into Outlook must be exposed to COM as a generic object (Object, _Object, IDispatch,
    // or dynamic), you can omit the ClassInterface attribute from the class. If no attributes are applied to the class,
    // the IClassInterface::None value is automatically applied.
    // http://msdn.microsoft.com/en-us/library/ms956838.aspx

    /// <summary>
    /// Provides an interface for the DocumentInfo (that the archive providers are receiving).
    /// The interface must be ComVisible to be available from C++.
    /// </summary>
    [ComVisible(true)]
    [Guid("EEA252CE-15CD-4756-A98D-3D75AFB38ACF")]
    public interface IDocumentInfo
    {
        /// <summary>
        /// The assigned document identity.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// The relative filename to documents root.
        /// </summary>
        string Filename { get; set; }

        /// <summary>
        /// The title of the document as found in MailLink.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// The description of the document as found in MailLink.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Document date.
        /// </summary>
        DateTime Date { get; set; }

        /// <summary>
        /// Direction.
        /// </summary>
        DocDirection Direction { get; set; }

        /// <summary>
        /// Our Ref.
        /// </summary>
        string OurRef { get; set; }

        /// <summary>
        /// Your Ref.
        /// </summary>
        string YourRef { get; set; }

        /// <summary>
        /// Archive Provider.
        /// </summary>
        string ArchiveProvider { get; set; }

        /// <summary>
        /// Completed.
        /// </summary>
        bool Completed { get; set; }

        /// <summary>
        /// Private.
        /// </summary>
        bool Private { get; set; }

        /// <summary>
        /// Foregin key.
        /// </summary>
        string ForeignKey { get; set; }

        /// <summary>
        /// Contact identity.
        /// </summary>
        int ContactId { get; set; }

        /// <summary>
        /// Person identity.
        /// </summary>
        int PersonId { get; set; }

        /// <summary>
        /// Project identity.
        /// </summary>
        int ProjectId { get; set; }

        /// <summary>
        /// Template identity.
        /// </summary>
        int TemplateId { get; set; }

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

        /// <summary>
        /// External reference.
        /// </summary>
        string ExtRef { get; set; }

        /// <summary>
        /// Document stream.
        /// </summary>
        DocumentStream BinaryStream { get; set; }

    }
}
