/*
 * DocumentInfo is a COM-visible record of one archived document. It holds the document's identity,
 * title, dates and direction, the related contact, person, project, sale, template and associate,
 * and an optional base64 body in a DocumentStream. It only stores values, and every field can be
 * set through a property. The one default that is not the type's own is Completed, which starts as
 * true.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    /// <summary>
    /// As with the other COM classes here, members are reached only through IDocumentInfo, and the
    /// ProgId and Guid identify the class for COM registration.
    /// </summary>
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ZenreTix.DocumentInfo")]
    [Guid("72CE6B69-78A6-4a7c-8213-9B3577812B55")]
    public class DocumentInfo : IDocumentInfo
    {

        /// <summary>
        /// Int ids default to 0 until assigned; nothing here checks that they refer to real
        /// records.
        /// </summary>
        private int _id;
        private string _filename;
        private string _title;
        private string _description;
        /// <summary>
        /// An unset DateTime stays DateTime.MinValue. A caller cannot tell "no date" from that
        /// value unless it checks for it.
        /// </summary>
        private DateTime _date;
        private DocDirection _direction;
        private string _ourRef;
        private string _yourRef;
        private string _archiveProvider;
        private bool _completed;
        private bool _private;
        private string _foreignKey;
        private int _contactId;
        private int _personId;
        private int _projectId;
        private int _saleId;
        private int _templateId;
        private int _associateId;
        private string _associateName;
        /// <summary>
        /// This is separate from _date, and like it, it stays DateTime.MinValue until set.
        /// </summary>
        private DateTime _registeredDate;
        private string _extref;
        /// <summary>
        /// The body is held as base64 text inside a DocumentStream. It is null until assigned.
        /// </summary>
        private DocumentStream _binaryStream;
        /// <summary>
        /// Size is a separate field and is never derived from BinaryStream, so a caller that
        /// changes one must keep the other consistent.
        /// </summary>
        private int _size;

        public DocumentInfo()
            : base()
        {
            // Completed is the only field that starts at a non-default value. A new document
            // counts as completed until a caller sets it to false, while Private still starts
            // false.
            _completed = true;
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public DocDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public string OurRef
        {
            get { return _ourRef; }
            set { _ourRef = value; }
        }

        public string YourRef
        {
            get { return _yourRef; }
            set { _yourRef = value; }
        }

        public string ArchiveProvider
        {
            get { return _archiveProvider; }
            set { _archiveProvider = value; }
        }

        public bool Completed
        {
            get { return _completed; }
            set { _completed = value; }
        }

        public bool Private
        {
            get { return _private; }
            set { _private = value; }
        }

        public string ForeignKey
        {
            get { return _foreignKey; }
            set { _foreignKey = value; }
        }

        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value; }
        }

        public int PersonId
        {
            get { return _personId; }
            set { _personId = value; }
        }

        public int ProjectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }

        public int TemplateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        public int AssociateId
        {
            get { return _associateId; }
            set { _associateId = value; }
        }

        public string AssociateName
        {
            get { return _associateName; }
            set { _associateName = value; }
        }

        public string ExtRef
        {
            get { return _extref; }
            set { _extref = value; }
        }

        /// <summary>
        /// The property returns the same DocumentStream instance it was given, so changes to its
        /// Content are seen by every holder.
        /// </summary>
        public DocumentStream BinaryStream
        {
            get { return _binaryStream; }
            set { _binaryStream = value; }
        }


        public DateTime RegisteredDate
        {
            get { return _registeredDate; }
            set { _registeredDate = value; }
        }

        /// <summary>
        /// An int caps the size at int.MaxValue bytes, about 2 GB.
        /// </summary>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public int SaleId
        {
            get { return _saleId; }
            set { _saleId = value; }
        }
    }
}
