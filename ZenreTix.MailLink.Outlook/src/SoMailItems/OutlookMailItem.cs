/*
 * Wraps an Outlook mail item and a Redemption safe copy of it, and exposes them through
 * ISoMailItem for archiving, export, recipients and sending. The item is either given directly or
 * looked up by entry ID. EnsureWeHaveMailObjects obtains both COM objects on demand. Initialize
 * then works out the direction, the sender or first-recipient address and name, and the document
 * metadata, once. IsOutgoing, ArchiveInfo, DocumentInfo, ExportMail, AddAttachment and ExportRFC
 * call it first. Dispose releases the COM objects and attachment wrappers, and the finalizer only
 * logs when Dispose was skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using ZenreTix.MailLink.Outlook.Export;
using ZenreTix.Mail.Utils;
using Exception = System.Exception;
using Recipients = Microsoft.Office.Interop.Outlook.Recipients;

namespace ZenreTix.MailLink.Outlook.SoMailItems
{
    public class OutlookMailItem : ISoMailItem, IDisposable
    {
        /// <summary>
        /// Each using block over Logblock.Invoke() opens a timed log block that closes when the
        /// using ends.
        /// </summary>
        private static readonly Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookMailItem");
        /// <summary>
        /// Entry ID used to find the item again. Delete relies only on this, not on _mailItem.
        /// </summary>
        private string _entryId;
        private MailItem _mailItem;
        /// <summary>
        /// Redemption wrapper over _mailItem. Body, the unique ID, user properties, the archive
        /// flag and every export go through it rather than through _mailItem.
        /// </summary>
        private Redemption.ISafeMailItem _safeMailItem;
        private readonly Application _outlookApplication;
        /// <summary>
        /// Set at the start of Initialize, so the lazy work runs at most once even if a step inside
        /// throws. A failed run is not retried and leaves the later fields at their defaults.
        /// </summary>
        private bool _initialized;
        private bool _isDisposed;
        /// <summary>
        /// Null until Attachments is first read. After that it is a fixed array, built once.
        /// </summary>
        private ISoAttachmentItem[] _attachments;
        private string _uniqueID;
        /// <summary>
        /// Either forced true by the caller or, when false, replaced in Initialize by the
        /// parent-folder check.
        /// </summary>
        private bool _isOutgoing;
        private ArchiveInfo _archiveInfo;
        private DocumentInfo _documentInfo;
        /// <summary>
        /// Non-null only while AddRecipients runs. It holds the Recipient objects it creates, so
        /// they can be released after ResolveAll.
        /// </summary>
        private List<Microsoft.Office.Interop.Outlook.Recipient> _recipientObjects;

        public MailItem MailItem { get { return _mailItem; } }

        /// <summary>
        /// The entry ID is read here at once, so mailItem must be a live item. The safe wrapper is
        /// still created lazily.
        /// </summary>
        public OutlookMailItem(Application application, MailItem mailItem, bool isOutgoing = false)
        {
            _outlookApplication = application;

            _mailItem = mailItem;
            _entryId = mailItem.EntryID;
            _isOutgoing = isOutgoing;
        }

        /// <summary>
        /// Defers the lookup: no Outlook call happens until a member needs the item. An unknown ID
        /// only surfaces then, as an ArgumentNullException from EnsureWeHaveMailObjects.
        /// </summary>
        public OutlookMailItem(Application application, string entryId, bool isOutgoing = false)
        {
            _entryId = entryId;
            _outlookApplication = application;
            _isOutgoing = isOutgoing;
        }

        /// <summary>
        /// Releases nothing. It only logs, so missing Dispose calls show up in the trace.
        /// </summary>
        ~OutlookMailItem()
        {
            if (!_isDisposed)
                Log.Trace("OutlookSoMailItem was not disposed properly.");
        }

        #region init
        /// <summary>
        /// Lazy setup behind the metadata members. The order matters: mail objects come first, then
        /// direction, because GetArchiveInfo and CreateDocumentInfo both branch on _isOutgoing.
        /// </summary>
        private void Initialize()
        {
            if (_initialized)
                return;

            using (Logblock.Invoke())
            {
                _initialized = true;

                EnsureWeHaveMailObjects();

                if (_isOutgoing == false)
                    _isOutgoing = GetIsItemOutgoing();

                _archiveInfo = GetArchiveInfo();
                _documentInfo = CreateDocumentInfo();
            }
        }

        /// <summary>
        /// Each object is fetched only while its field is null, so any member can call this cheaply
        /// and repeatedly. A missing item throws, and so does an entry ID that is not a MailItem,
        /// because the as cast gives null.
        /// </summary>
        private void EnsureWeHaveMailObjects()
        {
            _mailItem = _mailItem ?? OutlookUtil.GetItemFromId(_outlookApplication, _entryId) as MailItem;

            if (_mailItem == null)
                throw new ArgumentNullException("_mailItem", "Unable to lookup mail item");

            _safeMailItem = _safeMailItem ?? SafeItem.GetFor(_mailItem);
        }

        /// <summary>
        /// Treats the item as outgoing when its parent folder is a sent-items folder. Any COM error
        /// is logged, and the item then counts as incoming.
        /// </summary>
        private bool GetIsItemOutgoing()
        {
            using (Logblock.Invoke())
            {
                var result = false;

                try
                {
                    result = ComSafeHelper.For(_mailItem)
                        .With(i => (MAPIFolder)i.Parent)
                        .Do(i => OutlookUtil.IsASentItemsFolder(i));
                }
                catch (Exception ex) 
                { 
                    Log.TraceError("Error occured in GetIsItemOutgoing: " + ex.Message);
                }

                return result;
            }
        }

        /// <summary>
        /// Wraps each Redemption attachment in an OutlookAttachmentItem that holds a reference back
        /// to this item. The array is built once and the same instance is returned afterwards;
        /// Dispose disposes each wrapper.
        /// </summary>
        private void InitializeAttachments()
        {
            if (_attachments != null) return;

            using (Logblock.Invoke())
            {
                Initialize();

                var list = new List<ISoAttachmentItem>();

                foreach (Redemption.Attachment attachment in _safeMailItem.Attachments)
                {
                    var att = new OutlookAttachmentItem(attachment, this);
                    list.Add(att);
                }

                _attachments = list.ToArray();
            }
        }

        /// <summary>
        /// Saves an unsaved item first and ignores a failed save, then fills in the address and
        /// display name. Any later failure returns null rather than a partial ArchiveInfo, so
        /// readers of ArchiveInfo must allow for null.
        /// </summary>
        private ArchiveInfo GetArchiveInfo()
        {
            using (Logblock.Invoke())
            using (MapiCleanup.Scope)
            {
                ArchiveInfo ai = null;
                try
                {
                    if (!_mailItem.Saved)
                    {
                        try
                        {
                            _mailItem.Save();
                        }
                        catch { }
                    }

                    string contact;
                    string email;

                    ResolveEMailAndName(out contact, out email);

                    ai = new ArchiveInfo();
                    ai.ShowDialog = true;
                    ai.Address = email;
                    ai.Name = contact;
                }
                catch
                {
                }

                return ai;
            }
        }

        /// <summary>
        /// Incoming mail uses the sender. Outgoing mail is saved and uses the first recipient;
        /// Outlook collections are 1-based, hence index 1. Errors leave both outputs empty instead
        /// of throwing.
        /// </summary>
        private void ResolveEMailAndName(out string contact, out string email)
        {
            contact = string.Empty;
            email = string.Empty;

            using (Logblock.Invoke("ResolveEMailAndName(Mail)"))
            {
                try
                {
                    if (_isOutgoing == false)
                        contact = _mailItem.SenderName;
                    else
                    {
                        _mailItem.Save();
                        if (_mailItem.Recipients.Count > 0)
                            contact = _mailItem.Recipients[1].Name;
                    }

                    email = ResolveEmail();
                }
                catch { }
            }

            // try a little cleanup
            if (string.IsNullOrEmpty(contact) == false && contact.StartsWith("'") && contact.EndsWith("'"))
            {
                // Strips one pair of surrounding single quotes, so 'Jane Doe' becomes Jane Doe.
                contact = contact.Substring(1, contact.Length - 2);
            }

            // A name that contains @ is not kept as a name. For contact a@b with an empty email,
            // email becomes a@b and contact becomes empty. If email was already found, the name is
            // simply dropped.
            if (string.IsNullOrEmpty(contact) == false && contact.Contains('@'))
            {
                if (string.IsNullOrEmpty(email))
                    email = contact;

                contact = string.Empty;
            }
        }

        /// <summary>
        /// Takes the first recipient's address for outgoing mail and the sender's for incoming
        /// mail. An X.500-style Exchange address is swapped for the user's primary SMTP address
        /// when that resolves. Otherwise the Redemption lookup is tried, and the raw Exchange
        /// address is the last fallback. A plain sender address a@b is returned straight away by
        /// the first operand.
        /// </summary>
        private string ResolveEmail()
        {
            string email = null;
            if (_isOutgoing)
            {
                if (_mailItem.Recipients.Count > 0)
                    email = _mailItem.Recipients[1].Address;
            }
            else
            {
                email = _mailItem.SenderEmailAddress;
            }
            string exchangeEmail = null;

            if (OutlookUtil.IsX500Email(email))
            {
                exchangeEmail = email;
                email = ResolveExchangeUser(_mailItem.Session, email);
            }

            return email ?? ResolveEmailWithRedemption() ?? exchangeEmail;
        }

        /// <summary>
        /// Resolves the address through the session and returns the Exchange user's primary SMTP
        /// address. It returns null when the address does not resolve or yields no Exchange user.
        /// Both COM objects are released before returning.
        /// </summary>
        internal static string ResolveExchangeUser(NameSpace session, string email)
        {
            string result = null;
            var recipient = session.CreateRecipient(email);
            recipient.Resolve();

            if (recipient.Resolved)
            {
                var exchangeUser = ComSafeHelper.For(recipient)
                    .With(i => i.AddressEntry)
                    .Do(i => i.GetExchangeUser());

                if (exchangeUser != null)
                {
                    result = exchangeUser.PrimarySmtpAddress;
                }
                ComSafeHelper.Release(exchangeUser);
            }

            ComSafeHelper.Release(recipient);

            return result;
        }

        /// <summary>
        /// Reads the address through Redemption. For received mail with sender type EX, the entry's
        /// PR_EMAIL property is used; otherwise the entry's Address is used. For outgoing mail, the
        /// first recipient's PR_EMAIL property is read, with that recipient's Address as the
        /// fallback. Empty results become null.
        /// </summary>
        private string ResolveEmailWithRedemption(bool firstAttempt = true)
        {
            using (Logblock.Invoke())
            {
                string email = null;

                if (_safeMailItem == null)
                    return email;

                try
                {
                    Redemption.AddressEntry addressEntry = null;

                    if (!_isOutgoing)
                    {
                        Log.Trace("Resolving address of received mail.");
                        // The property may be absent. A null becomes an empty string, so the EX
                        // comparison simply fails.
                        var heading = _safeMailItem[RedemptionConstants.PR_SENDER_ADDRTYPE] ?? "";
                        string addressType = heading.ToString();
                        addressEntry = _safeMailItem.Sender;
                        if (addressEntry != null)
                        {
                            if (addressType == "EX")
                            {
                                var propValue = addressEntry[RedemptionConstants.PR_EMAIL] ?? "";
                                email = propValue.ToString();
                            }
                            else
                            {
                                email = addressEntry.Address;
                            }
                        }
                    }
                    else
                    {
                        Log.Trace("Resolving address of new mail");
                        try
                        {
                            addressEntry = _safeMailItem.Recipients[1].AddressEntry;
                            var heading = addressEntry[RedemptionConstants.PR_EMAIL] ?? "";
                            email = heading.ToString();

                            if (string.IsNullOrEmpty(email))
                            {
                                email = _safeMailItem.Recipients[1].Address;
                            }
                        }
                        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                        {
                            // A RuntimeBinderException can only come from dynamic binding on the
                            // Redemption objects. In that case the Outlook recipient's address is
                            // used instead.
                            email = _mailItem.Recipients[1].Address;
                        }
                    }

                    // Cleanup runs only for a non-null entry and only when nothing threw before
                    // this point.
                    if (addressEntry != null)
                    {
                        Log.Trace("Cleaning up after address entry object");
                        addressEntry.Cleanup();
                        addressEntry = null;
                    }

                }
                catch (Exception ex)
                {
                    Log.TraceError("Error occured during resolve of the email address: " + ex.Message);
                }

                // Retries exactly once. The recursive call passes false, so two empty results end
                // in null.
                if (firstAttempt && string.IsNullOrEmpty(email))
                    return ResolveEmailWithRedemption(false);

                return string.IsNullOrEmpty(email) ? null : email;
            }
        }

        /// <summary>
        /// Builds archive metadata from the item: unique ID, received time, direction and size. If
        /// the add-in user property SoProp holds semicolon-separated entries, the property is
        /// cleared on the item. Its entries then overwrite the IDs, date and text fields.
        /// </summary>
        private DocumentInfo CreateDocumentInfo()
        {
            var documentInfo = new DocumentInfo();

            documentInfo.ForeignKey = UniqueID;
            documentInfo.Date = GetTime(_mailItem);
            documentInfo.Direction = _isOutgoing ? DocDirection.OUTGOING : DocDirection.INCOMING;
            documentInfo.Size = _mailItem.Size;


            string addinProperty = UserPropertyHelper.GetFor(_safeMailItem, "SoProp");
            if (string.IsNullOrEmpty(addinProperty) == false)
            {
                UserPropertyHelper.SetFor(_safeMailItem, "SoProp", null); //we don't want to archive this property

                int contactId = 0, personId = 0, projectId = 0, saleId = 0, templateId = 0;
                var dateArchived = new DateTime();
                string subject = null, description = null, ourRef = null, yourRef = null;
                var satteliteIDs = addinProperty.Split(';');
                foreach (var sattelite in satteliteIDs)
                {
                    // Each entry is a six-letter prefix, one separator character and a value, so
                    // socont:42 gives prefix socont and id 42. Prefix matching ignores case.
                    // Unknown prefixes fall out of the switch and are ignored.
                    var prefix = sattelite.Substring(0, 6).ToLowerInvariant();
                    var idString = sattelite.Substring(7);
                    var id = 0;
                    // A value that is not a number leaves id at 0. Text prefixes use idString
                    // directly, so their id is unused.
                    int.TryParse(idString, out id);

                    switch (prefix)
                    {
                        case "socont": contactId = id; continue;
                        case "sopers": personId = id; continue;
                        case "soproj": projectId = id; continue;
                        case "sosale": saleId = id; continue;
                        // A date that does not parse leaves dateArchived at default(DateTime).
                        case "sodate": DateTime.TryParse(idString, out dateArchived); continue;
                        case "sotemp": templateId = id; continue;
                        case "sosubj": subject = idString; continue;
                        case "sokeyw": description = idString; continue;
                        case "soourr": ourRef = idString; continue;
                        case "soyour": yourRef = idString; continue;
                    }
                }

                documentInfo.ContactId = contactId;
                documentInfo.PersonId = personId;
                documentInfo.ProjectId = projectId;
                documentInfo.SaleId = saleId;
                documentInfo.Date = dateArchived;
                documentInfo.TemplateId = templateId;
                documentInfo.Title = subject;
                documentInfo.Description = description;
                documentInfo.OurRef = ourRef;
                documentInfo.YourRef = yourRef;
            }

            documentInfo.Completed = true;
            documentInfo.Title = GetTitle();
            return documentInfo;
        }

        #endregion

        /// <summary>
        /// Needs only the mail objects, not Initialize, which is why CreateDocumentInfo can use it
        /// during initialization. The first resolved value is cached, including an empty string.
        /// </summary>
        public string UniqueID
        {
            get
            {
                EnsureWeHaveMailObjects();

                _uniqueID = _uniqueID ?? ResolveUniqueId(_safeMailItem);

                return _uniqueID;
            }
        }

        /// <summary>
        /// Returns an empty string when the property is missing.
        /// </summary>
        private static string ResolveUniqueId(Redemption.ISafeMailItem safeItem)
        {
            var id = string.Empty;
            object mailId = safeItem[RedemptionConstants.UNIQUEMAILID];
            if (mailId != null)
                id = mailId.ToString();

            Log.Trace(string.Format("Resolved id to {0}", mailId));

            return id;
        }

        /// <summary>
        /// Uses ReceivedTime, except that a received date equal to 1 January 4501 is replaced by
        /// the current local time.
        /// </summary>
        private static DateTime GetTime(MailItem mailItem)
        {
            var garbage = new DateTime(4501, 1, 1);
            var mailTime = mailItem.ReceivedTime;

            return mailTime.Date.Equals(garbage) ? DateTime.Now : mailTime;
        }

        /// <summary>
        /// A null or empty subject becomes a single space, so the title is never empty.
        /// </summary>
        private string GetTitle()
        {
            var subject = _mailItem.Subject;

            return string.IsNullOrEmpty(subject) ? " " : subject;
        }

        #region ISoMailItem Members

        /// <summary>
        /// These three run Initialize, so the first read of any of them performs all the COM
        /// lookups.
        /// </summary>
        public bool IsOutgoing { get { Initialize(); return _isOutgoing; } }
        public ArchiveInfo ArchiveInfo { get { Initialize(); return _archiveInfo; } }
        public DocumentInfo DocumentInfo { get { Initialize(); return _documentInfo; } }

        /// <summary>
        /// Fixed, and independent of the strategy that ExportMail uses.
        /// </summary>
        public string ExportedFileExtension { get { return ".msg"; } }

        /// <summary>
        /// With attachments, the named strategy exports the safe item directly. Without them, the
        /// item is first written as MSG by the RDO strategy, then reopened, stripped and saved in
        /// the named strategy's format and extension. The stripped file's path is returned.
        /// </summary>
        public string ExportMail(string exportStrategyName, bool includeAttachments)
        {
            using (Logblock.Invoke())
            {
                Initialize();

                var exportStrategy = ExportStrategy.Get(exportStrategyName);

                if (includeAttachments)
                {
                    return exportStrategy.ExportToFile(_safeMailItem);
                }
                
                Log.Trace("Creating original mail-copy...");
                var msgFile = ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy").ExportToFile(_safeMailItem);
                Log.Trace("Removing attachments from mail...");

                return CreateCopyWithoutAttachments(msgFile, exportStrategy.ExportFormat, exportStrategy.Extension);
            }
        }

        /// <summary>
        /// Loads the MSG file into a new RDO message, clears its attachments and saves it under a
        /// new temp name ending in -stripped plus the extension. Deleting the source MSG is best
        /// effort.
        /// </summary>
        private string CreateCopyWithoutAttachments(string msgFile, Redemption.rdoSaveAsType exportType, string exportExtension)
        {
            using (Logblock.Invoke())
            {
                var message = (Redemption.IRDOMail)SafeItem.GetRDOSession(_outlookApplication).GetMessageFromMsgFile(msgFile, false);

                var tempLoc = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + "-stripped" + exportExtension);

                message.Attachments.Clear();
                message.SaveAs(tempLoc, exportType);

                try { File.Delete(msgFile); }
                catch { }

                // Forces a collection and waits for finalizers, so unreferenced COM wrappers such
                // as the loaded message are released before the path is handed back.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                Log.Trace("Attachment-removal complete.");

                return tempLoc;
            }
        }

        /// <summary>
        /// Returns at once; the work runs later through Defer. The item is found again by entry ID,
        /// so this does not need _mailItem.
        /// </summary>
        public void Delete()
        {
            using (Logblock.Invoke())
            {
                Log.Trace("OutlookSoMailItem.Delete: MailItem with ID '" + _entryId + "' scheduled for deletion.");

                MailItem item = null;

                var trash = ComSafeHelper.For(_outlookApplication)
                    .With(i => i.Session)
                    .Do(i => i.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems));

                // Repeats the lookup after a delay of 1000 until the item is found. The lookup
                // stores the item in the captured local, which the action then uses.
                Defer.Instance.WithDelay(1000)
                      .Until(() =>
                            {
                                item = OutlookUtil.GetItemFromId(_outlookApplication, _entryId) as MailItem;
                                return item != null;
                            }
                       )
                      .Do(() =>
                            {
                                // Each step has its own catch, so a failing step does not stop the
                                // later steps or the release of the COM objects.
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
                            }
                      ).Start();
            }
        }

        /// <summary>
        /// Releases the safe wrapper, then the Outlook item, then disposes each attachment wrapper,
        /// and forces a collection so released wrappers get finalized. Setting _isDisposed first
        /// stops the finalizer's trace.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;

            if (_safeMailItem != null)
            {
                ComSafeHelper.Release(_safeMailItem);
                _safeMailItem = null;
            }

            if (_mailItem != null)
            {
                ComSafeHelper.Release(_mailItem);
                _mailItem = null;
            }

            if (_attachments != null)
            {
                foreach (var item in _attachments)
                {
                    ((IDisposable)item).Dispose();
                }
            }

            GarbageHelper.ForceGC();
        }

        /// <summary>
        /// Reads or writes the auto-archive flag through the safe item without running Initialize.
        /// </summary>
        public bool HasAutoArchiveFlag
        {
            get
            {
                EnsureWeHaveMailObjects();
                return ArchiveFlagHelper.GetFor(_safeMailItem);
            }
            set
            {
                EnsureWeHaveMailObjects();
                ArchiveFlagHelper.SetFor(_safeMailItem, value);
            }
        }

        /// <summary>
        /// Counts attachments on the Outlook item without building the wrappers that Attachments
        /// creates.
        /// </summary>
        public bool HasAttachments
        {
            get
            {
                using (Logblock.Invoke())
                {
                    EnsureWeHaveMailObjects();
                    return _mailItem.Attachments.Count > 0;
                }
            }
        }

        public string EntryID
        {
            get
            {
                return _entryId;
            }
        }

        public string Subject
        {
            get
            {
                using (Logblock.Invoke())
                {
                    EnsureWeHaveMailObjects();
                    return _mailItem.Subject;
                }
            }
        }

        public string Body
        {
            get
            {
                using (Logblock.Invoke())
                {
                    EnsureWeHaveMailObjects();
                    // Read through the safe item, not the Outlook item.
                    return _safeMailItem.Body;
                }
            }
        }

        public ISoAttachmentItem[] Attachments
        {
            get
            {
                using (Logblock.Invoke())
                {
                    InitializeAttachments();
                    return _attachments;
                }
            }
        }

        /// <summary>
        /// Returns null when no sent-mail folder is found for the item.
        /// </summary>
        public string GetSentItemsFolderId()
        {
            using (Logblock.Invoke())
            {
                EnsureWeHaveMailObjects();

                return ComSafeHelper.For(_mailItem)
                    .With(OutlookUtil.GetSentMailFolderFor)
                    .Do(i => i != null ? i.EntryID : null);
            }
        }

        /// <summary>
        /// Adds the file by value, with description as its display name; Missing.Value fills the
        /// position argument. Initialize runs first, so the item must exist.
        /// </summary>
        public void AddAttachment(string fileName, string description)
        {
            using (Logblock.Invoke())
            {
                Initialize();
                object bodyOptional = description;
                object fileNameReq = fileName;
                object attachmentTypeOpt = OlAttachmentType.olByValue;
                object emptyMissing = Missing.Value;
                var attachment = _mailItem.Attachments.Add(fileNameReq, attachmentTypeOpt, emptyMissing, bodyOptional);
                attachment.DisplayName = description;
            }
        }

        /// <summary>
        /// Each argument is a semicolon-separated list and must not be null; pass an empty string
        /// for none. Recipients are added as To, CC and BCC, resolved together, and only released
        /// after that.
        /// </summary>
        public void AddRecipients(string to, string cc, string bcc)
        {
            using (Logblock.Invoke())
            {
                EnsureWeHaveMailObjects();

                _recipientObjects = new List<Microsoft.Office.Interop.Outlook.Recipient>();

                AddRecipientHelper(_mailItem, to, OlMailRecipientType.olTo);
                AddRecipientHelper(_mailItem, cc, OlMailRecipientType.olCC);
                AddRecipientHelper(_mailItem, bcc, OlMailRecipientType.olBCC);

                ComSafeHelper.For(_mailItem)
                    .With(i => i.Recipients)
                    .Do(i => i.ResolveAll());

                foreach (var rec in _recipientObjects)
                {
                    ComSafeHelper.Release(rec);
                }
                _recipientObjects = null;
            }
        }

        private void AddRecipientHelper(MailItem mailItem, string recipients, OlMailRecipientType type)
        {
            using (Logblock.Invoke())
            {
                var toRecs = recipients.Split(';');

                foreach (var rec in toRecs)
                {
                    // Empty entries are skipped, such as the one produced by a trailing semicolon
                    // in a@b;.
                    if (string.IsNullOrEmpty(rec))
                        continue;

                    // The collection is fetched and released per entry. Each new recipient is kept
                    // in _recipientObjects so it can be released after ResolveAll.
                    Recipients recipientsCollection = mailItem.Recipients;
                    var recipient = recipientsCollection.Add(rec);
                    recipient.Type = (int)type;
                    _recipientObjects.Add(recipient);
                    ComSafeHelper.Release(recipientsCollection);
                }
            }
        }

        /// <summary>
        /// Exports the MailItem in RFC-format
        /// </summary>
        public void ExportRFC(string fileName)
        {
            using (Logblock.Invoke())
            {
                Initialize();

                // Saves the item, sets the message class to IPM.Note and clears one property on
                // the safe item. Only then is it written as RFC 822 to a temp file.
                _mailItem.Save();
                var tempPath = _mailItem.EntryID;
                _mailItem.MessageClass = "IPM.Note";
                _safeMailItem[0x10800003] = null;

                var tempFile = Path.GetTempFileName();
                _safeMailItem.SaveAs(tempFile, Redemption.rdoSaveAsType.olRFC822);

                var enc = Encoding.Default;
                // Drops every line that starts with one of these header names, reading and writing
                // with the same default encoding. The filter checks every line of the file, not
                // only the header block.
                var lines = File.ReadAllLines(tempFile, enc).Where(line =>
                !line.StartsWith("Thread-Index")
                && !line.StartsWith("Message-ID")
                && !line.StartsWith("Received:")
                && !line.StartsWith("X-Priority")
                && !line.StartsWith("X-MSMail-Priority")
                && !line.StartsWith("X-Unsent")).ToArray();
                File.WriteAllLines(fileName, lines, enc);

                // Removing the temp file is best effort.
                try { File.Delete(tempFile); }
                catch { }
            }
        }

        public void Close(bool discard)
        {
            using (Logblock.Invoke())
            {
                EnsureWeHaveMailObjects();
                // When discard is true the item closes without saving; when false it is saved on
                // close.
                OlInspectorClose olDiscard = discard ? OlInspectorClose.olDiscard : OlInspectorClose.olSave;
                _mailItem.Close(olDiscard);
            }
        }

        public void Focus()
        {
            using (Logblock.Invoke())
            {
                OutlookUtil.FocusEmail(_mailItem);
            }
        }

        public void ResolveRecipients()
        {
            using (Logblock.Invoke())
            {
                EnsureWeHaveMailObjects();
                // Resolves through the safe item, whereas AddRecipients resolves through the
                // Outlook item.
                _safeMailItem.Recipients.ResolveAll();
            }
        }

        public void Send()
        {
            using (Logblock.Invoke())
            {
                EnsureWeHaveMailObjects();
                // Sends through the safe item, after fetching the mail objects if needed.
                _safeMailItem.Send();
            }
        }

        #endregion
    }
}
