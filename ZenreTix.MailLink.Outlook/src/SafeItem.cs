/*
 * Hands out Redemption's objects for Outlook items: Safe items (through which MAPI properties and
 * the blocked members are reached), the RDO session of an Outlook session, RDO messages and the
 * MAPI utilities.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail.Utils;

namespace ZenreTix.MailLink.Outlook
{
    public static class SafeItem
    {
        public static ISafeMailItem GetFor(MailItem mailItem)
        {
            return new SafeMailItem { Item = mailItem };
        }

        public static ISafeMeetingItem GetFor(MeetingItem meetingItem)
        {
            return new SafeMeetingItem { Item = meetingItem };
        }

        public static ISafeReportItem GetFor(ReportItem reportItem)
        {
            return new SafeReportItem { Item = reportItem };
        }

        /// <summary>A Safe item for the mail that is released when the context is disposed.</summary>
        public static SafeItemContext GetContextFor(MailItem mailItem)
        {
            return new SafeItemContext(GetFor(mailItem));
        }

        /// <summary>An empty Safe mail item (held to keep MAPI loaded).</summary>
        public static ISafeMailItem GetMailItem()
        {
            return new SafeMailItem();
        }

        public static MAPIUtils GetMapiUtils()
        {
            return new MAPIUtils();
        }

        /// <summary>An RDO session on the Outlook's session; without an Outlook it is not logged on until Logon.</summary>
        public static IRDOSession GetRDOSession(Application application = null)
        {
            var session = new RDOSession();
            if (application != null)
                session.MAPIOBJECT = application.Session.MAPIOBJECT;
            return session;
        }

        public static RDOMail GetRDOMailFor(MailItem mailItem)
        {
            return GetRDOSession(mailItem.Application).GetRDOObjectFromOutlookObject(mailItem);
        }

        public class SafeItemContext : IDisposable
        {
            public SafeItemContext(ISafeMailItem item)
            {
                Item = item;
            }

            public ISafeMailItem Item { get; private set; }

            public void Dispose()
            {
                if (Item != null)
                    ComSafeHelper.Release(Item);
                Item = null;
            }
        }
    }
}
