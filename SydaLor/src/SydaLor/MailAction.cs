/*
 * Holds seven lowercase action keywords as public static string fields.
 */
namespace SydaLor
{
	internal class MailAction
    {
        public static string Send = "send";

        public static string Append = "append";

        public static string Open = "open";

        public static string New = "new";

        public static string Forward = "forward";

        public static string Reply = "reply";

        public static string ReplyAll = "replyall";
    }
}
