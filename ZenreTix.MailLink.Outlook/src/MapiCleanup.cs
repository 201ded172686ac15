/*
 * Calls the MAPI utilities' Cleanup on dispose; every Scope read yields a new instance.
 */
using System;
using ZenreTix.Mail.Utils.IO;

namespace ZenreTix.MailLink.Outlook
{
    public class MapiCleanup : IDisposable
    {
        public static IDisposable Scope { get { return new MapiCleanup(); } }

        public void Dispose()
        {
            SafeItem.GetMapiUtils().Cleanup();
        }
    }
}
