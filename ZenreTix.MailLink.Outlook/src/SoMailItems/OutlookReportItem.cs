/*
 * Wraps an Outlook report item, looked up by its entry ID, behind the mail-item interface used for
 * archiving. The Outlook object and its Redemption safe wrapper are fetched lazily and cached. The
 * first member that needs item data runs Initialize once, which saves the item if needed, takes
 * the recipient name and address from the first mail item in its conversation, and builds the
 * document record keyed on the internet message ID. Export, deletion and focus act on the same
 * cached objects, and Dispose releases the COM references and any attachment wrappers.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Outlook.Export;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using outlook = Microsoft.Office.Interop.Outlook;

namespace ZenreTix.MailLink.Outlook.SoMailItems
{
    public class OutlookReportItem : ISoMailItem
    {
        const int PR_SMTP_ADDRESS = 0x39FE001E;
        const int PR_INTERNET_MESSAGE_ID = 0x1035001E;
        const int PR_ICON_INDEX = 0x10800003;

        /// <summary>
        /// The entry ID given at construction is the only state needed to look the item up again,
        /// including from the deferred delete.
        /// </summary>
        string _entryId;
        outlook.ReportItem _outlookItem;
        ISafeReportItem _safeItem;
        outlook.Application _outlookApplication;

        bool _initialized, _isDisposed;
        ISoAttachmentItem[] _attachments;
        string _uniqueID;

        ArchiveInfo _archiveInfo;
        DocumentInfo _documentInfo;

        static readonly Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookReportItem");

        public OutlookReportItem(outlook.Application application, string entryId)
        {
            _entryId = entryId;
            _outlookApplication = application;
        }

        /// <summary>
        /// The finalizer only logs when Dispose was never called; it releases nothing itself.
        /// </summary>
        ~OutlookReportItem()
        {
            if (!_isDisposed)
                Log.Trace("OutlookSoMailItem was not disposed properly.");
        }

        private void Initialize()
        {
            if (_initialized) return;

            using (var logblock = Logblock.Invoke("Initialize"))
            {
                // The flag is set before the work starts, so if the lookup below throws, later
                // calls return at once and the archive and document records stay null.
                _initialized = true;
                EnsureWeHaveMailObjects();
                _archiveInfo = GetArchiveInfo();
                _documentInfo = CreateDocumentInfo();
            }
        }

        /// <summary>
        /// Reuses the cached objects when present. Otherwise it looks the item up by entry ID,
        /// throws when the item is missing or is not a report item, and then wraps it for
        /// Redemption access.
        /// </summary>
        private void EnsureWeHaveMailObjects()
        {
            _outlookItem = _outlookItem ?? OutlookUtil.GetItemFromId(_outlookApplication, _entryId) as outlook.ReportItem;
            if (_outlookItem == null) throw new ArgumentNullException("_outlookItem", "Unable to lookup outlook item");

            _safeItem = _safeItem ?? SafeItem.GetFor(_outlookItem);
        }

        private bool GetIsItemOutgoing()
        {
            using (var logblock = Logblock.Invoke("GetIsItemOutgoing"))
            {
                var isOutgoing = false;

                try
                {
                    isOutgoing = ComSafeHelper.For(_outlookItem)
                        .With(i => (outlook.MAPIFolder)i.Parent)
                        .Do(i => OutlookUtil.IsASentItemsFolder(i));
                }
                catch (System.Exception e)
                {
                    Log.TraceError("Error occured in GetIsItemOutgoing: " + e.Message);
                }
                return isOutgoing;
            }
        }

        /// <summary>
        /// Builds the attachment wrappers once from the safe item's attachments, each wrapper
        /// holding a reference back to this item.
        /// </summary>
        private void InitializeAttachments()
        {
            if (_attachments != null) return;

            using (var logblock = Logblock.Invoke("InitializeAttachments"))
            {
                Initialize();

                var list = new List<ISoAttachmentItem>();
                foreach (var item in _safeItem.Attachments)
                {
                    var attachmentItem = new OutlookAttachmentItem((Redemption.Attachment)item, this);
                    list.Add(attachmentItem);
                }
                _attachments = list.ToArray();
            }
        }

        /// <summary>
        /// Saves unsaved items first, ignoring a failed save, then fills in the recipient name and
        /// address with the dialog shown. Any other failure is swallowed and null is returned,
        /// which then becomes the cached ArchiveInfo.
        /// </summary>
        private ArchiveInfo GetArchiveInfo()
        {
            using (var logblock = Logblock.Invoke("GetArchiveInfo"))
            {
                using (MapiCleanup.Scope)
                {
                    ArchiveInfo result = null;
                    try
                    {
                        if (!_outlookItem.Saved)
                        {
                            try
                            {
                                _outlookItem.Save();
                            }
                            catch
                            {
                            }
                        }
                        string name, email;
                        ResolveEMailAndName(out name, out email);
                        result = new ArchiveInfo();
                        result.ShowDialog = true;
                        result.Address = email;
                        result.Name = name;
                    }
                    catch
                    {
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Returns the first root item of the report's conversation that is a mail item, or null
        /// when there is none; the caller relies on its own catch when null comes back.
        /// </summary>
        private outlook.MailItem GetMailItemForReportItem()
        {
            using (var logblock = Logblock.Invoke("GetMailItemForReportItem"))
            {
                foreach (var rootItem in _outlookItem.GetConversation().GetRootItems())
                {
                    var mailItem = rootItem as outlook.MailItem;
                    if (mailItem != null) return mailItem;
                }
                return null;
            }
        }


        private void ResolveEMailAndName(out string contact, out string email)
        {
            contact = string.Empty;
            email = string.Empty;

            using (var logblock = Logblock.Invoke("ResolveEMailAndName(Mail)"))
            {
                try
                {
                    var mailItem = GetMailItemForReportItem();
                    // Outlook collections start at index 1, so this is the first recipient.
                    if (mailItem.Recipients.Count > 0)
                        contact = mailItem.Recipients[1].Name;
                    email = ResolveEmail(mailItem);
                }
                catch
                {
                }
            }

            // Strips one pair of surrounding single quotes, for example 'support' becomes support.
            if (!string.IsNullOrEmpty(contact) && contact.StartsWith("'") && contact.EndsWith("'"))
                contact = contact.Substring(1, contact.Length - 2);

            // A display name containing @ is treated as an address: it fills email only when no
            // address was found, and the name is cleared either way.
            if (!string.IsNullOrEmpty(contact) && contact.Contains('@'))
            {
                //if name is an email, use that instead
                if (string.IsNullOrEmpty(email))
                    email = contact;
                contact = string.Empty;
            }
        }

        /// <summary>
        /// Takes the first recipient's address and, when it is an X500 address, swaps it for the
        /// Exchange user's primary SMTP address. With no recipients, toEmail stays null and the
        /// Redemption lookup is tried. With an X500 address that fails both lookups, the original
        /// X500 text is returned. An empty non-X500 address skips Redemption and returns empty
        /// text.
        /// </summary>
        private string ResolveEmail(outlook.MailItem mailItem)
        {
            string toEmail = null;
            if (mailItem.Recipients.Count > 0) toEmail = mailItem.Recipients[1].Address;

            //resolve exchange emails
            string exEmailAddress = null;
            if (OutlookUtil.IsX500Email(toEmail))
            {
                exEmailAddress = toEmail;
                toEmail = ResolveExchangeUser(_outlookItem.Session, toEmail);
            }

            if (toEmail == null) toEmail = ResolveEmailWithRedemption();
            return string.IsNullOrEmpty(toEmail) ? (exEmailAddress ?? toEmail) : toEmail;
        }

        /// <summary>
        /// Resolves the address through the session's address book and reads the primary SMTP
        /// address only when resolution succeeds and the entry is an Exchange user. Both COM
        /// objects are released before returning, and null means unresolved.
        /// </summary>
        private static string ResolveExchangeUser(outlook.NameSpace session, string email)
        {
            string resolvedEmail = null;
            var recipient = session.CreateRecipient(email);
            recipient.Resolve();
            if (recipient.Resolved)
            {
                var exUser = ComSafeHelper.For(recipient)
                    .With(i => i.AddressEntry)
                    .Do(i => i.GetExchangeUser());
                if (exUser != null)
                    resolvedEmail = exUser.PrimarySmtpAddress;
                ComSafeHelper.Release(exUser);
            }
            ComSafeHelper.Release(recipient);
            return resolvedEmail;
        }

        /// <summary>
        /// Reads the SMTP property of the first recipient's address entry and falls back to that
        /// recipient's address; if the dynamic call fails to bind, it asks the conversation's mail
        /// item instead. Errors are logged, and an empty result triggers exactly one more attempt
        /// through firstAttempt, so the recursion is at most two calls deep.
        /// </summary>
        private string ResolveEmailWithRedemption(bool firstAttempt = true)
        {
            using (var logblock = Logblock.Invoke("ResolveEmailWithRedemption"))
            {
                var emailAddress = "";

                if (_safeItem == null)
                    return emailAddress;

                try
                {
                    Redemption.AddressEntry addrEntry = null;

                    Log.Trace("Resolving address of new mail");
                    try
                    {
                        addrEntry = _safeItem.Recipients[1].AddressEntry;
                        emailAddress = (addrEntry[PR_SMTP_ADDRESS] ?? "").ToString();

                        if (string.IsNullOrEmpty(emailAddress))
                            emailAddress = _safeItem.Recipients[1].Address;
                    }
                    catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                    {
                        emailAddress = GetMailItemForReportItem().Recipients[1].Address;
                    }

                    if (addrEntry != null)
                    {
                        Log.Trace("Cleaning up after address entry object");
                        addrEntry.Cleanup();
                        addrEntry = null;
                    }
                }
                catch (System.Exception e)
                {
                    Log.TraceError("Error occured during resolve of the email address: " + e.Message);
                }

                if (firstAttempt && string.IsNullOrEmpty(emailAddress))
                {
                    return ResolveEmailWithRedemption(false);
                }

                return emailAddress;
            }
        }

        /// <summary>
        /// Size is divided by 1024 with integer division, so 5000 bytes becomes 4; Direction is
        /// always IN, and the title is never empty.
        /// </summary>
        private DocumentInfo CreateDocumentInfo()
        {

            var document = new DocumentInfo()
            {
                ForeignKey = UniqueID,
                Date = _outlookItem.LastModificationTime,
                Direction = DocDirection.IN,
                Size = _outlookItem.Size / 1024,
                Completed = true,
                Title = GetTitle()
            };
            return document;
        }

        /// <summary>
        /// The value is cached after the first read. Items without an internet message ID get empty
        /// text, which is cached too because it is not null.
        /// </summary>
        public string UniqueID
        {
            get
            {
                EnsureWeHaveMailObjects();
                _uniqueID = _uniqueID ?? ResolveUniqueId(_safeItem);
                return _uniqueID;
            }
        }

        private static string ResolveUniqueId(ISafeReportItem safeItem)
        {
            string uniqueId = string.Empty;
            var idProp = safeItem[PR_INTERNET_MESSAGE_ID];

            if (idProp != null)
                uniqueId = idProp.ToString();

            return uniqueId;
        }

        private static DateTime GetTime(outlook.MailItem mailItem)
        {
            var invalidDate = new DateTime(4501, 1, 1);
            var item = mailItem.ReceivedTime;

            if (item.Date.Equals(invalidDate))
                return DateTime.Now;

            return item;
        }

        /// <summary>
        /// An empty or null subject becomes a single space, so the title is never empty.
        /// </summary>
        private string GetTitle()
        {
            string temp;

            var subject = _outlookItem.Subject;
            if (string.IsNullOrEmpty(subject))
            {
                //alternate, or else Description would be empty for these emails.
                temp = " ";
            }
            else
                temp = subject;

            return temp;
        }


        public bool IsOutgoing
        {
            get { return false; }
        }

        public ArchiveInfo ArchiveInfo
        {
            get
            {
                Initialize();
                return _archiveInfo;
            }
        }

        public DocumentInfo DocumentInfo
        {
            get
            {
                Initialize();
                return _documentInfo;
            }
        }

        public string ExportedFileExtension
        {
            get
            {
                return ".msg";
            }
        }

        /// <summary>
        /// With attachments, the requested strategy exports the item directly. Without them, the
        /// item is first exported as MSG through the named Redemption strategy, because the
        /// stripping step opens an MSG file. That copy is then reopened, stripped and saved in the
        /// requested format.
        /// </summary>
        public string ExportMail(string exportStrategyName, bool includeAttachments)
        {
            using (var logblock = Logblock.Invoke("ExportMail"))
            {
                Initialize();
                var exportStrategy = ExportStrategy.Get(exportStrategyName);

                string fileName;
                if (includeAttachments)
                    fileName = exportStrategy.ExportToFile(_safeItem);
                else
                {
                    Log.Trace("Creating original mail-copy...");
                    var originalFile = ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy").ExportToFile(_safeItem);
                    Log.Trace("Removing attachments from mail...");
                    fileName = CreateCopyWithoutAttachments(originalFile, exportStrategy.ExportFormat, exportStrategy.Extension);
                }
                return fileName;
            }
        }

        /// <summary>
        /// Opens the MSG file through the RDO session, clears its attachments and saves it under a
        /// new temp name ending in -stripped plus the extension. It then deletes the input file,
        /// ignoring failures, and runs a full collection with pending finalizers before returning
        /// the new path.
        /// </summary>
        private string CreateCopyWithoutAttachments(string msgFile, rdoSaveAsType exportType, string exportExtension)
        {
            //Save current mail
            using (var logblock = Logblock.Invoke("CreateCopyWithoutAttachments"))
            {
                var safeMail = (IRDOMail)SafeItem.GetRDOSession(_outlookApplication).GetMessageFromMsgFile(msgFile, false);
                {
                    var saveToFile = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + "-stripped" + exportExtension);
                    safeMail.Attachments.Clear();
                    safeMail.SaveAs(saveToFile, exportType);

                    try
                    {
                        File.Delete(msgFile);
                    }
                    catch { }

                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    Log.Trace("Attachment-removal complete.");

                    return saveToFile;
                }
            }
        }

        /// <summary>
        /// Fetches the Deleted Items folder now but defers the work: Defer, with a delay of 1000,
        /// repeats the lookup by entry ID until it finds a report item. It then marks the item
        /// read, moves it to the trash and deletes it, with each step ignoring its own failure, and
        /// finally releases both COM objects.
        /// </summary>
        public void Delete()
        {
            Log.Trace("OutlookSoMailItem.Delete: MailItem with ID '" + _entryId + "' scheduled for deletion.");

            outlook.ReportItem item = null;

            //get the trash folder
            var trash = ComSafeHelper.For(_outlookApplication)
                .With(i => (outlook.NameSpace)i.Session)
                .Do(i => (outlook.MAPIFolder)i.GetDefaultFolder(outlook.OlDefaultFolders.olFolderDeletedItems));

            Defer.Instance.WithDelay(1000).Until(() =>
            {
                //locate the email
                item = OutlookUtil.GetItemFromId(_outlookApplication, _entryId) as outlook.ReportItem;
                return item != null;
            }).Do(delegate
            {
                try { item.UnRead = false; }
                catch { }

                try { item.Move(trash); }
                catch { }

                try { item.Delete(); }
                catch { }

                ComSafeHelper.Release(trash);
                ComSafeHelper.Release(item);
                item = null;
                trash = null;
                GarbageHelper.ForceGC();
                return;
            }).Start();
        }

        /// <summary>
        /// Marks the item disposed so the finalizer stays quiet, releases the safe wrapper before
        /// the Outlook item, disposes any attachment wrappers and forces a collection.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            if (_safeItem != null)
            {
                ComSafeHelper.Release(_safeItem);
                _safeItem = null;
            }
            if (_outlookItem != null)
            {
                ComSafeHelper.Release(_outlookItem);
                _outlookItem = null;
            }

            if (_attachments != null)
            {
                foreach (var attachment in _attachments)
                    ((IDisposable)attachment).Dispose();
            }
            GarbageHelper.ForceGC();
        }

        /// <summary>
        /// Report items never carry the auto-archive flag, and assignments are ignored.
        /// </summary>
        public bool HasAutoArchiveFlag
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Counts attachments on the Outlook item instead of building the safe-item wrappers that
        /// Attachments uses.
        /// </summary>
        public bool HasAttachments
        {
            get
            {
                using (var logblock = Logblock.Invoke("HasAttachments"))
                {
                    Initialize();
                    return _outlookItem.Attachments.Count > 0;
                }
            }
        }

        public string EntryID
        {
            get { return _entryId; }
        }

        public string Subject
        {
            get
            {
                using (var logblock = Logblock.Invoke("Subject"))
                {
                    Initialize();
                    return _outlookItem.Subject;
                }
            }
        }

        public string Body
        {
            get
            {
                using (var logblock = Logblock.Invoke("Body"))
                {
                    Initialize();
                    return _safeItem.Body;
                }
            }
        }

        public ISoAttachmentItem[] Attachments
        {
            get
            {
                InitializeAttachments();
                return _attachments;
            }
        }

        public string GetSentItemsFolderId()
        {
            return null;
        }

        public void AddAttachment(string fileName, string description)
        {
            throw new NotSupportedException("This operation is not supported for mail-server message-error reports!");
        }

        public void AddRecipients(string to, string cc, string bcc)
        {
            throw new NotSupportedException("This operation is not supported for mail-server message-error reports!");
        }

        /// <summary>
        /// Saves the item, switches its message class to a normal note and clears the icon
        /// property, then writes it as RFC 822 to a temp file. Header lines starting with
        /// Thread-Index or Message-ID are dropped and the rest is written to fileName in the system
        /// default encoding. The temp file is then deleted, ignoring failures.
        /// </summary>
        public void ExportRFC(string fileName)
        {
            EnsureWeHaveMailObjects();
            _outlookItem.Save();
            var entryId = _outlookItem.EntryID;
            _outlookItem.MessageClass = "IPM.Note";
            _safeItem[PR_ICON_INDEX] = null;
            var tempMailFile = Path.GetTempFileName();
            _safeItem.SaveAs(tempMailFile, (int)rdoSaveAsType.olRFC822);

            var encoding = System.Text.Encoding.Default;

            var lines = File.ReadAllLines(tempMailFile, encoding)
                .Where(line => !line.StartsWith("Thread-Index") && !line.StartsWith("Message-ID")).ToArray();

            File.WriteAllLines(fileName, lines, encoding);

            try
            {
                File.Delete(tempMailFile);
            }
            catch { }
        }

        /// <summary>
        /// Closes the item's window, saving changes unless discard is true.
        /// </summary>
        public void Close(bool discard)
        {
            using (var logblock = Logblock.Invoke("Close"))
            {
                EnsureWeHaveMailObjects();
                var behaviorOption = discard ? OlInspectorClose.olDiscard : OlInspectorClose.olSave;
                _outlookItem.Close(behaviorOption);
            }
        }

        /// <summary>
        /// Brings Outlook forward, displays the item and activates its inspector window when one
        /// exists, releasing the inspector afterwards.
        /// </summary>
        public void Focus()
        {
            OutlookUtil.FocusOutlook();
            _outlookItem.Display();
            var inspector = _outlookItem.GetInspector;
            if (inspector != null)
            {
                inspector.Activate();
                ComSafeHelper.Release(inspector);
                inspector = null;
            }
        }

        /// <summary>
        /// Like Send, this uses the cached safe wrapper directly, so an earlier call must already
        /// have loaded the item objects.
        /// </summary>
        public void ResolveRecipients()
        {
            _safeItem.Recipients.ResolveAll();
        }

        public void Send()
        {
            _safeItem.Send();
        }
    }
}
