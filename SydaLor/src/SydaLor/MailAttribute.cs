using System;

namespace SydaLor
{
	/// <summary>
	/// Accepted XML Attributes for mail
	/// </summary>
	internal class MailAttribute
    {
        public static string Action = "action";

        public static string DocumentId = "documentid";

        public static string Filename = "filename";
    }
}
