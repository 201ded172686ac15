/*
 * Attachment holds one mail attachment, and its XML constructor can build it from an attachment
 * element. Attributes are read first, then child elements, so a child element replaces the value
 * an attribute gave. Content arrives as base64 text and is decoded into an in-memory stream.
 */
using System;
using System.Xml;
using ZenreTix.Mail.Utils;
using System.IO;

namespace ZenreTix.Mail
{
    public class Attachment
    {
        private string _id;
        private string _filename;
        private string _description;
        private string _disposition;
        private int _size;
        private System.IO.Stream _content;
        private bool _mergeDocument;

        public Attachment()
        {
        }
        /// <summary>
        /// A null node leaves every field at its default. Unknown attributes and child elements are
        /// ignored.
        /// </summary>
        public Attachment(XmlNode attachment)
        {
            if (attachment != null)
            {
                if (attachment.Attributes["id"] != null)
                {
                    // The id doubles as the filename, so an element without a filename child is
                    // still named; a later filename child replaces it.
                    _id = attachment.Attributes["id"].Value;
                    _filename = _id;
                }

                // Only the exact, case-sensitive value "merge" sets the flag. A missing action
                // attribute or any other value leaves it false.
                _mergeDocument = (attachment.Attributes["action"] != null && attachment.Attributes["action"].Value == "merge");

                if (attachment.Attributes["disposition"] != null)
                    _disposition = attachment.Attributes["disposition"].Value;

                foreach (XmlNode child in attachment.ChildNodes)
                {
                    if (child.Name == "filename")
                        _filename = child.InnerText;
                    else if (child.Name == "size")
                        int.TryParse(child.InnerText, out _size);
                    else if (child.Name == "disposition")
                        _disposition = child.InnerText;
                    else if (child.Name == "description")
                        _description = child.InnerText;
                    else if (child.Name == "content")
                    {
                        // Each content element replaces the stream. The bytes are written but not
                        // rewound, so the stream's position is at its end when the constructor
                        // returns. Text that is not valid base64 makes Convert.FromBase64String
                        // throw a FormatException out of the constructor.
                        _content = new MemoryStream();

                        var arr = Convert.FromBase64String(child.InnerText);

                        _content.Write(arr, 0, arr.Length);
                    }
                }
            }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Disposition
        {
            get { return _disposition; }
            set { _disposition = value; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public System.IO.Stream Stream
        {
            get { return _content; }
            set { _content = value; }
        }

        public bool MergeDocument
        {
            get { return _mergeDocument; }
            set { _mergeDocument = value; }
        }

        /// <summary>
        /// Computed on each call from the current Filename, so renaming the attachment changes the
        /// result.
        /// </summary>
        public bool IsInvitation { get { return IcsUtil.IsInvitationFile(Filename); } }

    }
}
