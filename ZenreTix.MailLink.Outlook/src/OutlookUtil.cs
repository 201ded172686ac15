/*
 * Helpers over Outlook's object model for the add-in and the protocol handler: finding and
 * creating items, telling sent-items folders, IMAP and Exchange (X500) mail apart, bringing
 * Outlook or a mail to the front, importing mail files and Outlook's bitness.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Outlook
{
    public static class OutlookUtil
    {
        /// <summary>32 or 64 force the answer; else it comes from outlook.exe's PE header, or from the folder it is installed in.</summary>
        public static bool IsOutlook64Bit(int bitnessOverride)
        {
            if (bitnessOverride == 32 || bitnessOverride == 64)
                return bitnessOverride == 64;

            var outlookPath = OutlookProvider.GetOutlookPath();
            var bitness = BitnessUtil.GetExeFileBitness(outlookPath);
            if (bitness != BitnessUtil.FileBitness.Unknown)
                return bitness == BitnessUtil.FileBitness.Bit64;
            return outlookPath != null
                && BitnessUtil.Is64BitProgramFilesFolder(outlookPath, BitnessUtil.Get32BitProgramFiles(), BitnessUtil.Get64BitProgramFiles());
        }

        /// <summary>True for an inspector showing a mail that is not sent yet.</summary>
        public static bool IsNewEmailWindow(Inspector inspector)
        {
            var mailItem = inspector == null ? null : inspector.CurrentItem as MailItem;
            return mailItem != null && !mailItem.Sent;
        }

        /// <summary>True when the mail is sent with an IMAP account.</summary>
        public static bool IsImapEmail(MailItem mailItem)
        {
            var account = mailItem.SendUsingAccount;
            return account != null && account.AccountType == OlAccountType.olImap;
        }

        public static bool IsX500Email(string email)
        {
            return email != null && email.StartsWith("/o=", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the mail's session works online against Exchange (no cached store).</summary>
        public static bool UsesNonCachedExchangeMode(ISafeMailItem item)
        {
            var mode = ((MailItem)item.Item).Session.ExchangeConnectionMode;
            return mode == OlExchangeConnectionMode.olOnline
                || mode == OlExchangeConnectionMode.olOffline
                || mode == OlExchangeConnectionMode.olDisconnected;
        }

        /// <summary>Reads an RFC822 file into a new mail, saved as a sent one.</summary>
        public static MailItem ImportExistingMailFromFile(Application application, string fileName)
        {
            var mailItem = CreateMailItem(application);
            var rdoMail = SafeItem.GetRDOMailFor(mailItem);
            rdoMail.Sent = true;
            rdoMail.Import(fileName, rdoSaveAsType.olRFC822);
            rdoMail.Save();
            return mailItem;
        }

        public static MailItem CreateMailItem(Application application)
        {
            try
            {
                return (MailItem)application.CreateItem(OlItemType.olMailItem);
            }
            catch (COMException ex)
            {
                throw new OutlookDeclinedAccessException(ex);
            }
        }

        /// <summary>The item with the EntryID, or null when there is none.</summary>
        public static object GetItemFromId(Application application, string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
                return null;
            try
            {
                return application.Session.GetItemFromID(entryId);
            }
            catch (COMException ex)
            {
                Log.Trace("No item with id " + entryId + ": " + ex.Message);
                return null;
            }
        }

        public static bool IsASentItemsFolder(MAPIFolder folder)
        {
            if (folder == null)
                return false;
            var sentItems = folder.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            return sentItems != null && sentItems.EntryID == folder.EntryID;
        }

        public static MAPIFolder GetSentMailFolderFor(MailItem mailItem)
        {
            return mailItem.SaveSentMessageFolder;
        }

        public static void FocusEmail(MailItem mailItem)
        {
            mailItem.Display();
            var inspector = mailItem.GetInspector;
            if (inspector != null)
                inspector.Activate();
        }

        public static void FocusOutlook()
        {
            var application = new Application();
            var explorer = application.ActiveExplorer();
            if (explorer != null)
                explorer.Activate();
            else
                application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
        }

        /// <summary>The subject of the mail in the file, or null when it can't be read.</summary>
        public static string GetMailSubject(OutlookProvider outlook, string fileName)
        {
            try
            {
                var item = outlook.Application.Session.OpenSharedItem(fileName) as MailItem;
                return item == null ? null : item.Subject;
            }
            catch (System.Exception ex)
            {
                Log.TraceError("Could not read the mail in " + fileName, ex);
                return null;
            }
        }

        /// <summary>The mail with the subject among the open inspectors; when waiting, it looks again for up to 10 seconds.</summary>
        public static MailItem GetMailItemFromInspector(Application application, string subject, bool wait)
        {
            var until = DateTime.Now.AddSeconds(wait ? 10 : 0);
            while (true)
            {
                var mailItem = application.Inspectors.Cast<Inspector>()
                    .Select(i => i.CurrentItem as MailItem)
                    .FirstOrDefault(m => m != null && m.Subject == subject);
                if (mailItem != null || DateTime.Now >= until)
                    return mailItem;
                Thread.Sleep(200);
            }
        }

        /// <summary>Makes an iCalendar file a meeting request Outlook opens as one: it gets METHOD:REQUEST when it has no method.</summary>
        public static void EnsureInvitationIsValid(string icsFile, Application application)
        {
            var text = File.ReadAllText(icsFile);
            if (text.IndexOf("\nMETHOD:", StringComparison.OrdinalIgnoreCase) >= 0)
                return;
            var start = text.IndexOf("BEGIN:VCALENDAR", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
                throw new InvalidDataException("The invitation holds no calendar: " + icsFile);
            var lineEnd = text.IndexOf('\n', start);
            text = text.Insert(lineEnd + 1, "METHOD:REQUEST\r\n");
            File.WriteAllText(icsFile, text);
        }
    }
}
