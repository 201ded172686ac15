/*
 * DocumentStream keeps document bytes as a base64 string for COM callers. The constructors encode
 * a stream or a byte array, or accept base64 text as is, and GetStream decodes that text back into
 * a fresh in-memory stream.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace ZenreTix.Mail
{
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ZenreTix.MailDocumentStream")]
    [Guid("1BA32304-E1FE-4385-B485-F9B7A55DD325")]
	public class DocumentStream: IDocumentStream
	{
        string _content;

        public DocumentStream()
		{
		}

        /// <summary>
        /// A non-seekable stream is read from its current position. Stream.Length throws
        /// NotSupportedException on streams that do not support seeking. The whole length is
        /// requested in a single Read call.
        /// </summary>
        public DocumentStream(Stream streamInput)
        {
            if (streamInput != null)
            {
                if (streamInput.CanSeek && streamInput.Position != 0)
                {
                    streamInput.Position = 0;
                }
                var buffer = new byte[streamInput.Length];
                streamInput.Read(buffer, 0, buffer.Length);

                _content = Convert.ToBase64String(buffer);
            }
        }

        public DocumentStream(byte[] streamInput)
        {
            if (streamInput != null)
            {
                _content = Convert.ToBase64String(streamInput);
            }
        }

         /// <summary>
         /// The text is stored unchecked. Invalid base64 surfaces only when GetStream calls
         /// Convert.FromBase64String, which then throws FormatException.
         /// </summary>
         public DocumentStream(string base64Input)
        {
          _content = base64Input;
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Each call decodes into a new MemoryStream rewound to position 0, so callers can read it
        /// at once and own it. With no content set, it returns null.
        /// </summary>
        public Stream GetStream()
        {
            if (_content != null)
            {
                var data = Convert.FromBase64String(_content);
                MemoryStream stream = new MemoryStream();
                stream.Write(data, 0, data.Length);
                stream.Position = 0;
                return stream;
            }
            return null;

        }
	}
}
