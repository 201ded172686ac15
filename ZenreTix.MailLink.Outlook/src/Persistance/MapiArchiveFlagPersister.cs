/*
 * Stores an item's archive flag as two named user properties through the Redemption safe-item
 * wrappers: an enabled value written as the text true or false, and the name of the machine that
 * set it. A read counts the item as flagged only when both agree, so a flag set on one computer is
 * ignored on any other. SetFor writes the pair and GetFor and HasValueSet read it. The virtual
 * persist, get and clear methods are the hooks that ImapArchiveFlagPersister overrides.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;
using System;

namespace ZenreTix.MailLink.Outlook.Persistance
{
    public class MapiArchiveFlagPersister : IArchiveFlagPersister
    {
        private const string PROP_ARCHIVE_BUTTON_ENABLED = "ArchiveButtonEnabled";
        private const string PROP_SO_ARCHIVE_SOURCE = "SoArchiveSource";

        private static readonly ZenreTix.Mail.Log.TimerBlockGenerator Logblock
            = ZenreTix.Mail.Log.GetTimerBlockGenerator("MapiArchiveFlagPersister");

        /// <summary>
        /// Raises the shared ArchiveFlagHelper flag while the properties are written and lowers it
        /// in finally even if a write throws, so other code can tell these property changes apart
        /// from others. Items already sent are left untouched, and any error is logged and
        /// swallowed.
        /// </summary>
        public void SetFor(ISafeMailItem safeItem, bool autoarchive)
        {
            using (Logblock.Invoke("SetFor(SafeItem). autoArchive=", autoarchive))
            {
                try
                {
                    ArchiveFlagHelper.IsSettingAutoArchiveMail = true;
                    if (!((MailItem)safeItem.Item).Sent)
                    {
                        var valueToSet = autoarchive ? "true" : "false";
                        UserPropertyHelper.SetFor(safeItem, PROP_ARCHIVE_BUTTON_ENABLED, valueToSet);

                        if (autoarchive)
                        {
                            var machineName = Environment.MachineName;
                            UserPropertyHelper.SetFor(safeItem, PROP_SO_ARCHIVE_SOURCE, machineName);
                        }
                        else
                        {
                            // Clearing here passes null as the machine name, whereas
                            // ClearPersistedFlagsFor writes N/A; either way GetFor reports false
                            // because the enabled value is not true.
                            UserPropertyHelper.SetFor(safeItem, PROP_SO_ARCHIVE_SOURCE, null);
                        }
                    }
                    else
                        ZenreTix.Mail.Log.Trace("Mail was already sent, do not add flag");
                }
                catch (System.Exception e)
                {
                    ZenreTix.Mail.Log.TraceError("Error occurred in SetFor: " + e.Message);
                }
                finally
                { 
                    ArchiveFlagHelper.IsSettingAutoArchiveMail = false;
                }
            }
        }


        #region base-methods
        /// <summary>
        /// Opens a safe-item context for the Outlook item and disposes it once the read is done.
        /// </summary>
        protected bool GetFor(MailItem mailItem)
        {
            using (var logblock = Logblock.Invoke("GetFor"))
            {
                using (var safeItemContext = SafeItem.GetContextFor(mailItem))
                {
                    return GetFor(safeItemContext.Item);
                }
            }
        }

        public bool GetFor(ISafeMailItem safeItem)
        {
            using (var logblock = Logblock.Invoke("GetFor(SafeItem)"))
            {
                string value = GetValueFor(safeItem);
                // Only the exact lowercase text true enables the flag; empty text, false or a
                // failed read all return false here.
                if (value != "true")
                {
                    return false;
                }

                ZenreTix.Mail.Log.Trace("Item has been flagged for archival. Processing.");

                var thisMachineName = Environment.MachineName;
                var sourceMachineName = UserPropertyHelper.GetFor(safeItem, PROP_SO_ARCHIVE_SOURCE);
                ZenreTix.Mail.Log.Trace("Machine requesting archival: " + sourceMachineName);

                // For example, a flag written on machine A and read on machine B compares A with B
                // and returns false.
                return thisMachineName == sourceMachineName;
            }
        }

        public bool HasValueSet(MailItem mailItem)
        {
            using (var logblock = Logblock.Invoke("HasValueSet"))
            {
                using (var safeItemContext = SafeItem.GetContextFor(mailItem))
                {
                    string value = GetValueFor(safeItemContext.Item);
                    // Any non-empty text counts, including false, so this tells whether the
                    // property was ever written rather than whether the flag is on.
                    return !string.IsNullOrEmpty(value);
                }
            }
        }

        /// <summary>
        /// Returns empty text when the property read throws, so callers never see an exception from
        /// here; it then drops its reference to the wrapper and forces a garbage collection before
        /// returning.
        /// </summary>
        static string GetValueFor(ISafeMailItem safeItem)
        {
            using (var logblock = Logblock.Invoke("GetValueFor(SafeItem)"))
            {
                string result = string.Empty;

                try
                {
                    result = UserPropertyHelper.GetFor(safeItem, PROP_ARCHIVE_BUTTON_ENABLED);
                }
                catch (System.Exception e)
                {
                    ZenreTix.Mail.Log.TraceError("Error occurred in GetValueFor: " + e.Message);
                }

                safeItem = null;
                GarbageHelper.ForceGC();
                return result;
            }
        }




        #endregion

        /// <summary>
        /// Does nothing in this class; a subclass overrides it to copy the flag into its own store.
        /// </summary>
        public virtual void PersistFlagsFor(MailItem mailItem)
        {
        }

        public virtual bool GetPersistedFlagsFor(MailItem mailItem)
        {
            return GetFor(mailItem);
        }

        public virtual void ClearPersistedFlagsFor(MailItem mailItem)
        {
            using (var logblock = Logblock.Invoke("ClearPersistedFlagsFor"))
            {
                using (var safeItemContext = SafeItem.GetContextFor(mailItem))
                {
                        // Writes false and N/A rather than removing the properties, so HasValueSet
                        // still returns true afterwards.
                        UserPropertyHelper.SetFor(safeItemContext.Item, PROP_ARCHIVE_BUTTON_ENABLED, "false");
                        UserPropertyHelper.SetFor(safeItemContext.Item, PROP_SO_ARCHIVE_SOURCE, "N/A");
                }
            }
        }
    }
}
