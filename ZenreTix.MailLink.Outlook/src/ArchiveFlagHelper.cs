/*
 * Routes every auto-archive flag operation on a mail item to a storage strategy chosen per item:
 * IMAP messages use ImapArchiveFlagPersister, all others MapiArchiveFlagPersister. A new persister
 * is created on each call, so nothing is cached between calls. The MailItem overloads of SetFor
 * and GetFor open a safe-item context themselves and dispose it when the call ends, while the
 * ISafeMailItem overloads use a context the caller already owns. HasValueSet and the
 * persisted-flag methods hand the raw MailItem straight to the persister.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.MailLink.Outlook.Persistance;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.Mail.Utils.IO;

namespace ZenreTix.MailLink.Outlook
{
    public static class ArchiveFlagHelper
    {
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("ArchiveFlagHelper");

        private static IArchiveFlagPersister GetPersisterFor(MailItem mailItem)
        {
            using (Logblock.Invoke("GetPersisterFor"))
            {
                // The IMAP check alone decides the storage; any item it does not report as IMAP is
                // handled through MAPI properties.
                if (OutlookUtil.IsImapEmail(mailItem))
                    return new ImapArchiveFlagPersister();
                else
                    return new MapiArchiveFlagPersister();
            }
        }

        /// <summary>
        /// Only exposed here; no method in this class reads or writes it.
        /// </summary>
        public static bool IsSettingAutoArchiveMail { get; set; }

        public static void SetFor(MailItem mailItem, bool autoarchive)
        {
            using (Logblock.Invoke("SetFor(MailItem)"))
            using (var safeItemContext = SafeItem.GetContextFor(mailItem))
            {
                // The persister is picked from the raw item, but the write goes through the safe
                // wrapper, which is disposed only after the write returns.
                var persister = GetPersisterFor(mailItem);
                persister.SetFor(safeItemContext.Item, autoarchive);
            }
        }

        /// <summary>
        /// Only ever writes true: SetWhenTrue(item, false) does nothing and leaves any stored flag
        /// as it was.
        /// </summary>
        public static void SetWhenTrue(MailItem mailItem, bool autoarchive)
        {
            if (autoarchive)
                SetFor(mailItem, true);
        }

        public static void SetFor(ISafeMailItem safeItem, bool autoarchive)
        {
            using (Logblock.Invoke("SetFor(SafeItem)", autoarchive))
            {
                // The wrapped item is cast back to MailItem only to pick the persister; an item of
                // another type throws InvalidCastException here before anything is written.
                var persister = GetPersisterFor((MailItem)safeItem.Item);
                persister.SetFor(safeItem, autoarchive);
            }
        }

        public static bool GetFor(MailItem mailItem)
        {
            using (Logblock.Invoke())
            using (var safeItemContext = SafeItem.GetContextFor(mailItem))
            {
                var persister = GetPersisterFor(mailItem);
                return persister.GetFor(safeItemContext.Item);
            }
        }

        public static bool GetFor(ISafeMailItem safeItem)
        {
            using (Logblock.Invoke("GetFor(SafeItem)"))
            {
                var persister = GetPersisterFor((MailItem)safeItem.Item);
                return persister.GetFor(safeItem);
            }
        }

        public static bool HasValueSet(MailItem mailItem)
        {
            using (Logblock.Invoke())
            {
                var persister = GetPersisterFor(mailItem);
                return persister.HasValueSet(mailItem);
            }
        }

        public static void PersistFlagsFor(MailItem mailItem)
        {
            using (Logblock.Invoke())
            {
                var p = GetPersisterFor(mailItem);
                p.PersistFlagsFor(mailItem);
            }
        }

        public static bool GetPersistedFlagsFor(MailItem mailItem)
        {
            using (Logblock.Invoke())
            {
                var p = GetPersisterFor(mailItem);
                return p.GetPersistedFlagsFor(mailItem);
            }
        }

        public static void ClearPersistedFlagsFor(MailItem mailItem)
        {
            using (Logblock.Invoke())
            {
                var p = GetPersisterFor(mailItem);
                p.ClearPersistedFlagsFor(mailItem);
            }
        }
    }
}
