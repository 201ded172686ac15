/*
 * Wraps an Outlook meeting item, together with a Redemption safe wrapper created from it, behind
 * the ISoMailItem interface, so that it can be archived, exported, sent, focused or deleted.
 * Metadata is computed lazily: the first read of IsOutgoing, ArchiveInfo or DocumentInfo runs
 * Initialize once. Initialize decides the direction from the item's parent folder and then derives
 * the counterpart's name and address and the document fields from that direction. Attachments and
 * UniqueID are cached in the same way on first access. Callers must call Dispose to release the
 * COM objects, because the finalizer only logs that this was skipped.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Outlook.Export;
using ZenreTix.MailLink.Outlook.SoMailItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Marshal = System.Runtime.InteropServices.Marshal;

namespace ZenreTix.MailLink.Outlook.SoMailItems
{
    public class OutlookMeetingItem : ISoMailItem, IDisposable
    {
        /// <summary>
        /// Shared by all instances; each operation opens a named timing block from it, closed by
        /// its using statement.
        /// </summary>
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookMailItem");

        private Application _outlookApplication;
        private MeetingItem _outlookItem;
        private ISafeMeetingItem _safeItem;

        /// <summary>
        /// Stays null until the first read of Attachments; after that it holds the cached wrappers,
        /// possibly an empty array.
        /// </summary>
        private ISoAttachmentItem[] _attachments;

        /// <summary>
        /// Set by Dispose so that the finalizer can tell whether cleanup happened.
        /// </summary>
        private bool _isDisposed;

        private ArchiveInfo _archiveInfo;
        private DocumentInfo _documentInfo;

        /// <summary>
        /// Guards Initialize so that direction, archive and document data are computed only once
        /// per instance.
        /// </summary>
        private bool _isInitialized;
        private bool _isOutgoing;

        /// <summary>
        /// Cache for UniqueID; a missing message id is stored as an empty string, so the lookup is
        /// not repeated.
        /// </summary>
        private string _uniqueID;

        public MeetingItem OutlookItem { get { return _outlookItem; } }

        /// <summary>
        /// The safe wrapper is built from the same item and is released before it in Dispose.
        /// </summary>
        public OutlookMeetingItem(Application application, MeetingItem outlookItem)
        {
            _outlookApplication = application;
            _outlookItem = outlookItem;
            _safeItem = SafeItem.GetFor(_outlookItem);
        }

        public void CleanRecipientList()
        {
            // Recipients are 1-based, so removing index 1 repeatedly empties the list; with three
            // recipients the loop runs three times.
            while (_safeItem.Recipients.Count > 0)
                _safeItem.Recipients.Remove(1);
        }

        /// <summary>
        /// Only logs; it never releases COM objects, so an undisposed instance keeps them until
        /// they are collected.
        /// </summary>
        ~OutlookMeetingItem()
        {           
            if (!_isDisposed)
                Log.Trace("OutlookMeetingItem was not disposed properly.");
        }

        #region Initializing

        public bool IsOutgoing { get { Initialize(); return _isOutgoing; } }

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
                return ".eml";
            }
        }

		public bool HasAutoArchiveFlag { get; set; }

        public bool HasAttachments { get { return false; } }

        // BIG PROBLEM: EntryId can be different when mail is moved
        public string EntryID { get { return _outlookItem.EntryID; } }
        public string Subject { get { return _outlookItem.Subject; } }
        public string Body { get { return _outlookItem.Body; } }
        public ISoAttachmentItem[] Attachments
        {
            get
            {
                InitializeAttachments();
                return _attachments;
            }
        }

        /// <summary>
        /// Order matters: _isOutgoing must be known before GetArchiveInfo and CreateDocumentInfo
        /// run, because both read it to choose the sender or the first recipient and the direction.
        /// </summary>
        private void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            // The flag is set before the work starts, so a failure part-way through is not retried
            // on the next property read.
            _isInitialized = true;

            if (!_isOutgoing)
                _isOutgoing = GetIsItemOutgoing();



            _archiveInfo = GetArchiveInfo();
            _documentInfo = CreateDocumentInfo();
        }

        /// <summary>
        /// An item counts as outgoing when its parent folder is a sent-items folder; any COM error
        /// is logged and the item is then treated as incoming.
        /// </summary>
        private bool GetIsItemOutgoing()
        {
            using (Logblock.Invoke("GetIsItemOutgoing"))
            {
                var isOutgoing = false;

                try
                {
                    isOutgoing = ComSafeHelper.For(_outlookItem)
                            .With(i => (MAPIFolder)i.Parent)
                            .Do(i => OutlookUtil.IsASentItemsFolder(i));
                }
                catch (System.Exception ex)
                {
                    Log.TraceError("Error occured in GetIsItemOutgoing: " + ex.Message);
                }

                return isOutgoing;
            }
        }

        /// <summary>
        /// Returns null when anything after the save attempt throws, so callers of ArchiveInfo must
        /// handle a missing value.
        /// </summary>
        private ArchiveInfo GetArchiveInfo()
        {
            using (Logblock.Invoke("GetArchiveInfo"))
            using (MapiCleanup.Scope)
            {
                ArchiveInfo archiveData = null;

                try
                {
                    // An unsaved item is saved first, and a failed save is ignored so that
                    // resolution still proceeds.
                    if (!_outlookItem.Saved)
                    {
                        try { _outlookItem.Save(); }
                        catch { } // This may throw: http://market.cloud.microsoft/misc/oerrors/documentation/boomerang-approval-and-deny-action-results-in-an-error-for-the-original-recipient-or-the-delegate
                    }

                    string contact;
                    string email;
                    ResolveEMailAndName(out contact, out email);

                    archiveData = new ArchiveInfo
                    {
                        ShowDialog = true,
                        Address = email,
                        Name = contact
                    };
                }
                catch
                {
                }

                return archiveData;
            }
        }

        /// <summary>
        /// Both outputs start empty and keep whatever was assigned before an exception, because
        /// errors inside the block are swallowed.
        /// </summary>
        private void ResolveEMailAndName(out string contact, out string email)
        {
            contact = string.Empty;
            email = string.Empty;
            using (Logblock.Invoke("ResolveEMailAndName(Mail)"))
            {
                try
                {
                    if (!_isOutgoing)
                    {
                        contact = _outlookItem.SenderName;
                    }
                    else
                    {
                        // Outgoing items are saved before the first recipient is read, and only
                        // the first recipient names the counterpart.
                        _outlookItem.Save();
                        if (_outlookItem.Recipients.Count > 0)
                            contact = _outlookItem.Recipients[1].Name;
                    }

                    email = ResolveEmail();
                }
                catch
                {                   
                }
            }

            // Remove ' surround components from contact
            if (!string.IsNullOrEmpty(contact) &&
                contact.StartsWith("'") &&
                contact.EndsWith("'"))
            {
                // Strips one pair of surrounding quotes: "'Sales Team'" becomes "Sales Team".
                contact = contact.Substring(1, contact.Length - 2);
            }

            // If the "Name" is an e-mail address, use the e-mail address instead
            if (!string.IsNullOrEmpty(contact) && contact.Contains('@'))
            {
                if (string.IsNullOrEmpty(email))
                {
                    email = contact;
                }

                // Whether or not we've set the email address, clear the name
                contact = string.Empty;
            }
        }

        /// <summary>
        /// Uses the first recipient for outgoing items and the sender for received ones; X500
        /// addresses are passed to the Exchange lookup, and a null result falls back to Redemption.
        /// </summary>
        private string ResolveEmail()
        {
            var email = _isOutgoing ? (_outlookItem.Recipients.Count > 0 ? _outlookItem.Recipients[1].Address : null) : _outlookItem.SenderEmailAddress;

            string x500Email = null;

            if (OutlookUtil.IsX500Email(email))
            {
                x500Email = email;
                email = OutlookMailItem.ResolveExchangeUser(_outlookItem.Session, email);
            }

            if (email == null)
                email = ResolveEmailWithRedemption();

            // When resolution yields null or empty, the original X500 string is returned if there
            // was one; an address that never resolves to SMTP still produces a value.
            return string.IsNullOrEmpty(email) ? (x500Email ?? email) : email;
        }

        /// <summary>
        /// Reads the address through Redemption's safe objects; an empty result triggers exactly
        /// one more attempt, because the recursive call passes firstAttempt as false.
        /// </summary>
        private string ResolveEmailWithRedemption(bool firstAttempt = true)
        {
            using (Logblock.Invoke("ResolveEmailWithRedemption"))
            {
                var email = "";

                // Returns an empty string without any retry when there is no safe wrapper.
                if (_safeItem == null)
                    return email;

                try
                {
                    Redemption.AddressEntry sender = null;

                    if (!_isOutgoing)
                    {
                        Log.Trace("Resolving address of received mail.");

                        var exchangeAddressType = (_safeItem[RedemptionConstants.PR_SENDER_ADDRTYPE] ?? "").ToString();
                        sender = _safeItem.Sender;
                        if (sender != null)
                        {
                            // For senders of address type EX the address entry's property is read
                            // instead of Address, which holds the Exchange form.
                            if (exchangeAddressType == "EX")
                                email = (sender[RedemptionConstants.PR_EMAIL] ?? "").ToString(); // PR_SMTP_ADDRESS
                            else
                                email = sender.Address;
                        }
                    }
                    else
                    {
                        Log.Trace("Resolving address of new mail");
                        try
                        {
                            // Outgoing: the first recipient's entry property is tried first, then
                            // the recipient's own Address.
                            sender = _safeItem.Recipients[1].AddressEntry;
                            email = (sender[RedemptionConstants.PR_EMAIL] ?? "").ToString(); // PR_SMTP_ADDRESS

                            if (string.IsNullOrEmpty(email))
                                email = _safeItem.Recipients[1].Address;
                        }
                        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                        {
                            // When the dynamic Redemption call fails to bind, the Outlook object
                            // model's first recipient is used instead.
                            email = _outlookItem.Recipients[1].Address;
                        }
                    }

                    if (sender != null)
                    {
                        Log.Trace("Cleaning up after address entry object");
                        // The address entry is cleaned up explicitly in both branches once the
                        // address has been read.
                        sender.Cleanup();
                        sender = null;
                    }
                }
                catch (System.Exception e)
                {
                    Log.TraceError("Error occured during resolve of the email address: " + e.Message);
                }

                if (firstAttempt && string.IsNullOrEmpty(email))
                    return ResolveEmailWithRedemption(firstAttempt: false);

                return email;
            }
        }


        /// <summary>
        /// Combines the cached unique id, the received time, direction, size and title into the
        /// record that describes the archived document.
        /// </summary>
        private DocumentInfo CreateDocumentInfo()
        {
            var documentInfo = new DocumentInfo();
            var foreignId = UniqueID;
            Log.Trace(string.Format("Resolved id to {0}", foreignId));
            documentInfo.ForeignKey = foreignId;
            documentInfo.Date = GetTime(_outlookItem);
            documentInfo.Direction = _isOutgoing ? DocDirection.DOCOUT : DocDirection.DOCIN;
            // Integer division gives whole kilobytes: 2047 bytes becomes 1, and anything under
            // 1024 becomes 0.
            documentInfo.Size = _outlookItem.Size / 1024;
            documentInfo.Completed = true;
            documentInfo.Title = GetTitle();
            return documentInfo;
        }

        public string UniqueID
        {
            get
            {
                _uniqueID = _uniqueID ?? ResolveUniqueId(_safeItem);
                return _uniqueID;
            }
        }

        /// <summary>
        /// Reads the message id property from the safe wrapper; when it is absent, an empty string
        /// is returned.
        /// </summary>
        private static string ResolveUniqueId(ISafeMeetingItem safeItem)
        {
            var foreignId = string.Empty;

            var id = safeItem[RedemptionConstants.UNIQUEMAILID]; // PR_INTERNET_MESSAGE_ID
            if (id != null)
                foreignId = id.ToString();

            return foreignId;
        }

        private static DateTime GetTime(MeetingItem outlookItem)
        {
            // Outlook reports a missing date as 1 Jan 4501; such a received time is replaced by
            // the current local time.
            var invalid = new DateTime(4501, 1, 1);
            var date = outlookItem.ReceivedTime;
            return !date.Date.Equals(invalid) ? date : DateTime.Now;
        }

        private string GetTitle()
        {
            var subject = _outlookItem.Subject;
            // An empty or null subject becomes a single space, so the title is never empty.
            return string.IsNullOrEmpty(subject) ? " " : subject;
        }

        private void InitializeAttachments()
        {
            if (_attachments != null)
            {
                return;
            }

            using (Logblock.Invoke("InitializeAttachments"))
            {
                var attachmentList = new List<ISoAttachmentItem>();

                // Each Redemption attachment is wrapped with this item as its owner; the wrappers
                // are disposed in Dispose.
                foreach (var attachment in _safeItem.Attachments)
                {
                    var scriptObject = new OutlookAttachmentItem((Redemption.Attachment)attachment, this);
                    attachmentList.Add(scriptObject);
                }
                _attachments = attachmentList.ToArray();
            }
        }
        #endregion

        #region ISoMailItem

        /// <summary>
        /// Attaches the file by value through the Outlook object model, with the description as the
        /// display name argument.
        /// </summary>
        public void AddAttachment(string fileName, string description)
        {
            using (Logblock.Invoke("AddAttachment"))
                _outlookItem.Attachments.Add(fileName, OlAttachmentType.olByValue, null, description);
        }

        public void AddRecipients(string to, string cc, string bcc)
        {
            using (Logblock.Invoke("AddRecipients"))
            {
                // Only a To address is accepted: an empty To throws, and a non-empty cc or bcc is
                // rejected.
                if (string.IsNullOrWhiteSpace(to))
                    throw new ArgumentNullException("to");

                if (!string.IsNullOrWhiteSpace(cc))
                    throw new ArgumentOutOfRangeException("cc");

                if (!string.IsNullOrWhiteSpace(bcc))
                    throw new ArgumentOutOfRangeException("bcc");

                // The recipient is added through the safe wrapper and resolved without a dialog,
                // then the item is saved so the change persists.
                var recipient = (ISafeRecipient)_safeItem.Recipients.Add(to);
                recipient.Resolve(false);
                _outlookItem.Save();
            }
        }

        public void Close(bool ignored = false)
        {
            // Always closes with save; the parameter has no effect.
            using (Logblock.Invoke("Close"))
                _outlookItem.Close(OlInspectorClose.olSave);
        }

        public void Delete()
        {
            using (Logblock.Invoke("Delete"))
            {
                // The default Deleted Items folder is taken from the application session as the
                // move target.
                var deletedFolder = ComSafeHelper.For(_outlookApplication)
                    .With(i => i.Session)
                    .Do(i => i.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems));

                // Unmark read before doing a Move, so PopUp doesn't trigger when it's not the work
                // of this code, but the result of manual operations
                _outlookItem.UnRead = false;

                // The item is moved to Deleted Items and then Delete is called on the same
                // reference.
                _outlookItem.Move(deletedFolder);
                _outlookItem.Delete();
            }
        }

        /// <summary>
        /// Looks up the named export strategy and lets it export the safe wrapper, returning its
        /// result; the flag is unused.
        /// </summary>
        public string ExportMail(string exportStrategyName, bool ignored)
        {
            return ExportStrategy.Get(exportStrategyName).ExportToFile(_safeItem);
        }

        public void ExportRFC(string fileName)
        {
            // Meeting items cannot be exported in this format, so every call throws.
            throw new NotImplementedException("We don't support creating SOMAIL templates for Meeting Invitations!");
        }

        public void Focus()
        {
            using (Logblock.Invoke("Focus"))
            {
                // Initialize runs first so that direction and metadata are ready before the item
                // is shown.
                Initialize();
                OutlookUtil.FocusOutlook();

                ((_MeetingItem)_outlookItem).Display(null);

                // Although very strange, this seems to work
                var activeInspector = _outlookItem.GetInspector;

                if (activeInspector != null)
                {
                    activeInspector.Activate();

                    // The inspector reference is released right after activation to avoid holding
                    // a COM object.
                    ComSafeHelper.Release(activeInspector);
                    activeInspector = null;
                    Log.Trace("Activated mail through inspector");
                }
            }
        }

        public string GetSentItemsFolderId()
        {
            using (Logblock.Invoke("GetSentItemsFolderId"))
            {
                Initialize();

                var folder = ComSafeHelper.For(_outlookItem)
                    .With(i => i.SaveSentMessageFolder);

                // Returns the entry id of the item's save-sent folder, or null when none is set.
                return folder.Do(i => i != null ? i.EntryID : null);
            }
        }

        public void ResolveRecipients()
        {
            using (Logblock.Invoke("ResolveRecipients"))
                _safeItem.Recipients.ResolveAll();
        }

        public void Send()
        {
            using (Logblock.Invoke("Send"))
            {
                try
                {
                    // The safe wrapper's Send is tried first; on failure the item is looked up
                    // through an RDO session and sent from there.
                    _safeItem.Send();
                }
                catch (System.Exception ex)
                {
                    Log.TraceError("Error trying to send meeting invitation: ", ex);
                    try
                    {
                        Log.TraceError("Retrying send using alternate approach.");
                        var session = SafeItem.GetRDOSession(_outlookApplication);
                        ((RDOMeetingItem)session.GetRDOObjectFromOutlookObject(_outlookItem)).Send();
                    }
                    catch (System.Exception ex2)
                    {
                        Log.TraceError("Error trying to send meeting invitation using fallback method too! ", ex2);
                        // When the fallback also fails, the fallback's exception propagates to the
                        // caller after both errors are logged.
                        throw;
                    }
                }
            }
        }


        #endregion

        #region IDisposable

        /// <summary>
        /// The flag is set first so that the finalizer stays silent; the safe wrapper is released
        /// before the Outlook item, then the attachment wrappers are disposed and a collection is
        /// forced to free the remaining COM references.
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
                foreach (var attachment in _attachments)
                    ((IDisposable)attachment).Dispose();

            GarbageHelper.ForceGC();
        }

        #endregion
    }
}
