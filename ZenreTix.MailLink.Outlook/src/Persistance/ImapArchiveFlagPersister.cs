/*
 * Keeps each item's archive flag in a plain-text list, one item identifier per line, stored in a
 * file under the user's temp folder. Reads of the flag use this list instead of the item
 * properties that the base class reads. PersistFlagsFor copies the property-based flag into the
 * list, GetPersistedFlagsFor answers from the list alone, and ClearPersistedFlagsFor removes the
 * item from the list. Every change loads the whole list, edits it in memory and rewrites the whole
 * file.
 */
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenreTix.MailLink.Outlook.Persistance
{
    public class ImapArchiveFlagPersister : MapiArchiveFlagPersister
    {
        static readonly Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("ImapArchiveFlagPersister");

        #region imap-presister
        /// <summary>
        /// Reads the flag through the inherited property check, which is true only when the item is
        /// marked and was marked on this machine, then records that result in the list before
        /// running the base step.
        /// </summary>
        public override void PersistFlagsFor(MailItem mailItem)
        {
            using (var logger = Logblock.Invoke("PersistFlagsFor"))
            {
                var autoArchive = GetFor(mailItem);
                SetFor_IMAP(mailItem, autoArchive);
                base.PersistFlagsFor(mailItem);
            }
        }

        public override bool GetPersistedFlagsFor(MailItem mailItem)
        {
            using (var logger = Logblock.Invoke("GetPersistedFlagsFor"))
            {
                return GetFor_IMAP(mailItem);
            }
        }

        /// <summary>
        /// Only the list entry is removed; the item properties written by the base class stay as
        /// they are.
        /// </summary>
        public override void ClearPersistedFlagsFor(MailItem mailItem)
        {
            using (var logger = Logblock.Invoke("ClearPersistedFlagsFor"))
            {
                SetFor_IMAP(mailItem, false);
            }
        }

        /// <summary>
        /// A null list means the file could not be read, so nothing is written. Otherwise the file
        /// is rewritten only when adding or removing actually changes the list, so repeating a call
        /// with the same value causes no disk write.
        /// </summary>
        private void SetFor_IMAP(MailItem mailItem, bool autoarchive)
        {
            using (var logger = Logblock.Invoke("SetFor_IMAP"))
            {
                var emails = EmailListStorage.GetEmails();
                if (emails == null)
                    return;
                var email = EmailListStorage.GetIdentifierFor(mailItem);
                if (autoarchive)
                {
                    if (!emails.Contains(email))
                    {
                        emails.Add(email);
                        EmailListStorage.SetEmails(emails);
                    }
                }
                else
                {
                    if (emails.Contains(email))
                    {
                        emails.Remove(email);
                        EmailListStorage.SetEmails(emails);
                    }
                }
            }
        }

        private bool GetFor_IMAP(MailItem mailItem)
        {
            using (var logger = Logblock.Invoke("GetFor"))
            {

                var addresses = EmailListStorage.GetEmails();
                var email = EmailListStorage.GetIdentifierFor(mailItem);
                // A list that failed to load counts as not flagged.
                return addresses != null && addresses.Contains(email);
            }
        }

        static class EmailListStorage
        {
            /// <summary>
            /// Returns an empty list when the file does not exist yet, and null rather than an
            /// empty list when reading fails, which SetFor_IMAP uses to skip writing.
            /// </summary>
            public static List<string> GetEmails()
            {
                var list = new List<string>();
                try
                {
                    var fileName = GetFileNameAndPath();
                    if (File.Exists(fileName))
                    {
                        var lines = File.ReadAllLines(fileName);
                        list.AddRange(lines);
                    }
                }
                catch (System.Exception e)
                {
                    Log.TraceError("Error loading IMAP email settings.", e);
                    return null;
                }
                return list;
            }

            public static void SetEmails(List<string> emails)
            {
                try
                {
                    File.WriteAllLines(GetFileNameAndPath(), emails);
                }
                catch (System.Exception e)
                {
                    Log.TraceError("Error persisting IMAP email settings.", e);
                }
            }

            /// <summary>
            /// The subject is the identifier, so items with the same subject share one line in the
            /// list.
            /// </summary>
            public static string GetIdentifierFor(MailItem mailItem)
            {
                return mailItem.Subject;
            }

            private static string GetFileNameAndPath()
            {
                return Path.Combine(Path.GetTempPath(), "ZenreTix.MailLink.ImapEmails.tmp");
            }

            internal static void Clear()
            {
                var fileName = GetFileNameAndPath();
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
        }

        /// <summary>
        /// Deletes the whole file, so every item reads as not flagged until the list is written
        /// again.
        /// </summary>
        public static void ClearActivationList()
        {
            EmailListStorage.Clear();
        }
        #endregion
    }
}
