/*
 * Reads and writes a per-message archive flag, using Redemption items for the value itself and
 * Outlook mail items to check, persist, restore and clear the stored flags.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace ZenreTix.MailLink.Outlook.Persistance
{
    public interface IArchiveFlagPersister
    {
        void SetFor(ISafeMailItem safeItem, bool autoarchive);

        bool GetFor(ISafeMailItem safeItem);

        bool HasValueSet(MailItem mailItem);

        void PersistFlagsFor(MailItem mailItem);

        /// <returns>true if flags where found, false if no flags where found.</returns>
        bool GetPersistedFlagsFor(MailItem mailItem);

        void ClearPersistedFlagsFor(MailItem mailItem);
    }
}
