using System.IO;

namespace ZenreTix.MailLink.Utils
{
    public class FilenameExtensionHelper
    {
        /// <summary>
        /// Determines whether the filename suggests a mail file of any kind.
        /// </summary>
        /// <param name="value">Filename, path or file extension.</param>
        /// <returns><code>true</code> if the file extension suggests some kind
        /// of mail file.</returns>
        public static bool IsMail(string value)
        {
            return IsOutlookMail(value);
        }

        /// <summary>
        /// Determines whether the filename suggests an Outlook-formatted mail
        /// file.
        /// </summary>
        /// <param name="value">Filename, path or file extension.</param>
        /// <returns><code>true</code> if the file extension suggests a native
        /// Outlook mail file (.msg) or one the Outlook can understand (.eml).
        /// </returns>
        public static bool IsOutlookMail(string value)
        {
            return IsOutlookMsgFile(value) || IsSoMail(value);
        }

        /// <summary>
        /// Determines whether the filename suggests a native Outlook mail file.
        /// </summary>
        /// <param name="value">Filename, path or file extension.</param>
        /// <returns><code>true</code> if the file extension suggests a native
        /// Outlook mail file (.msg).</returns>
        public static bool IsOutlookMsgFile(string value)
        {
            return Normalize(value) == ".msg";
        }

        /// <summary>
        /// Determines whether the filename suggests an Outlook-formatted mail
        /// file.
        /// </summary>
        /// <param name="value">Filename, path or file extension.</param>
        /// <returns><code>true</code> if the file extension suggests a mail
        /// file the Outlook can understand (.eml or .somail).
        /// </returns>
        public static bool IsSoMail(string value)
        {
            string extension = Normalize(value);
            return extension == ".eml" || extension == ".somail";
        }

        private static string Normalize(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            string s;
            if (value.StartsWith("."))
                s = value;
            else
                s = Path.GetExtension(value);
            s = s.ToLowerInvariant();
            return s;
        }
    }
}
