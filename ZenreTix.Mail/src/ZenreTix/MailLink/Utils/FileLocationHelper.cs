/*
 * Holds one static string property, shared process-wide and null until assigned.
 */
namespace ZenreTix.MailLink.Utils
{
    public static class FileLocationHelper
    {
        public static string RedemptionDll { get; set; }
    }
}
