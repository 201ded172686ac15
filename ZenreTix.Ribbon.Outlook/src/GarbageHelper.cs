/*
 * Forwards to the MailLink.Outlook GarbageHelper, copying the EnableGarbageFinalizers local
 * preference into it before every ForceGC; LockGC passes straight through.
 */
namespace ZenreTix.Ribbon.Outlook
{
    internal static class GarbageHelper
    {
        public static void ForceGC()
        {
            MailLink.Outlook.GarbageHelper.EnableGarbageFinalizers = ZenreTix.MailLink.Client.LocalSettings.LocalPreferences.Instance.EnableGarbageFinalizers;
            MailLink.Outlook.GarbageHelper.ForceGC();
        }

        public static System.IDisposable LockGC()
        {
            return MailLink.Outlook.GarbageHelper.LockGC();
        }
    }
}
