/*
 * ArchiveInfo is a COM-visible settings object that carries a name, an address and three flags
 * about archiving. It stores values and does no work of its own: callers set the fields through a
 * constructor or the properties, and read them back through IArchiveInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreTix.Mail
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach the members only through IArchiveInfo. The
    /// ProgId and Guid identify the class when it is registered for COM.
    /// </summary>
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ZenreTix.MailArchiveInfo")]
    [Guid("13069C66-CF99-4843-84A5-23EE020B56AB")]
    public class ArchiveInfo : IArchiveInfo
    {
        private string _name;
        private string _address;
        private bool _addUnknownAddress;
        private bool _showDialog;
        private bool _archiveOnProject;

        public ArchiveInfo() : base()
        {

        }

        /// <summary>
        /// Only the dialog flag is set here, so the name and address stay null and the other flags
        /// stay false.
        /// </summary>
        public ArchiveInfo(bool showDialog)
            : base()
        {
           _showDialog = showDialog;
        }

        /// <summary>
        /// No constructor sets ArchiveOnProject, so it is false until the property is assigned.
        /// </summary>
        public ArchiveInfo(string name, string address, bool addUnknownAddress, bool showDialog) : base()
        {
            _name = name;
            _address = address;
            _addUnknownAddress = addUnknownAddress;
            _showDialog = showDialog;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }
        
        public bool AddUnknownAddress
        {
            get { return _addUnknownAddress; }
            set { _addUnknownAddress = value; }
        }
        
        public bool ShowDialog
        {
            get { return _showDialog; }
            set { _showDialog = value; }
        }
        
        public bool ArchiveOnProject
        {
            get { return _archiveOnProject; }
            set { _archiveOnProject = value; }
        }
    }
}
