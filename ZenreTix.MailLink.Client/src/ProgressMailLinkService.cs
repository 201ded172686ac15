/*
 * Wraps an IMailLinkService5 and exposes its members through several service interfaces,
 * forwarding each call to the wrapped instance inside a timed log block. Most calls go through
 * ProgressExecute, which starts a background STA thread before the call and stops it in a finally
 * block. That thread waits 1.5 seconds and then shows a busy dialog, unless the call has already
 * finished or a login is in progress. The thread and its cancel token are shared fields guarded by
 * a lock on this object, and only the call that created the thread stops it, so overlapping calls
 * share one dialog. Some calls, among them the document stream methods and preference reads,
 * forward directly and never show the dialog.
 */
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;
using DocumentInfo = ZenreTix.MailLink.Core.DocumentInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using static ZenreTix.MailLink.Client.DialogHelper;
using static ZenreTix.MailLink.Client.LoginHelper;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// Implements every listed interface by delegation. Members from IMailLinkService3,
    /// IMailLinkCustomerService and IMailLinkService4 are reached by casting the stored
    /// IMailLinkService5, so the wrapped object must implement those too or the cast throws
    /// InvalidCastException.
    /// </summary>
    internal class ProgressMailLinkService :
        IMailLinkService5,
        IMailLinkService4,
        IMailLinkCustomerService,
        IMailLinkService3,
        IMailLinkService2,
        IMailLinkService,
        IDisposable
    {
        /// <summary>
        /// Shared by all instances. Each method opens a labelled block from it so the call's
        /// duration is logged, and the using statement ends the block even when the call throws.
        /// </summary>
        private static readonly Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("ProgressMailLinkService");
        /// <summary>
        /// Every member forwards to this instance. Dispose sets it to null, after which any
        /// forwarded call throws NullReferenceException.
        /// </summary>
        IMailLinkService5 Service;

        public class IsReadyResponse
        {
            public bool IsReady { get; set; }
        }

        /// <summary>
        /// If the service is already ready, the forward runs immediately inside the constructor;
        /// otherwise it waits until the inner ServiceReady fires.
        /// </summary>
        public ProgressMailLinkService(IMailLinkService5 service)
        {
            Service = service;

            if (Service.IsReady())
                this.Forward_ServiceReady(service);
            else
                Service.ServiceReady += Forward_ServiceReady;
        }

        /// <summary>
        /// Ignores the inner service argument and raises this wrapper's ServiceReady with itself as
        /// the sender, so subscribers see the wrapper rather than the inner instance. The null
        /// check skips the raise when no handler is attached.
        /// </summary>
        private void Forward_ServiceReady(IMailLinkService service)
        {
            using (Logblock.Invoke("Forward_ServiceReady"))
            {
                if (ServiceReady != null)
                    ServiceReady(this);
            }
        }

        public event ServiceReadyHandler ServiceReady;

        /// <summary>
        /// Forwarded without ProgressExecute, so no busy dialog appears however long the inner
        /// check takes.
        /// </summary>
        public bool IsReady()
        {
            using (Logblock.Invoke("IsReady"))
            {
                return Service.IsReady();
            }
        }

        public void Hello()
        {
            using (Logblock.Invoke("Hello"))
            {
                Service.Hello();
            }
        }

        /// <summary>
        /// Lambdas cannot capture out parameters, so the ticket id is written to a local inside the
        /// lambda and copied to TicketId after ProgressExecute returns. If the inner call throws,
        /// the exception propagates after the busy UI has been stopped.
        /// </summary>
        public bool Authenticate(string username, string password, out string TicketId)
        {
            using (Logblock.Invoke("Authenticate"))
            {

                // Initialised only to satisfy definite assignment, since the compiler cannot prove
                // the lambda runs before the copy below. The inner call's out parameter overwrites
                // it whenever that call returns normally.
                string tmpTicketId = string.Empty;

                var result = this.ProgressExecute(() => Service.Authenticate(username, password, out tmpTicketId));

                TicketId = tmpTicketId;

                return result;
            }
        }

        /// <summary>
        /// Uses the same local-and-copy pattern as Authenticate, for the same reason.
        /// </summary>
        public bool AuthenticateImplicit(out string TicketId)
        {
            using (Logblock.Invoke("AuthenticateImplicit"))
            {
                string tmpTicketId = string.Empty;

                var result = this.ProgressExecute(() => Service.AuthenticateImplicit(out tmpTicketId));

                TicketId = tmpTicketId;

                return result;
            }
        }

        /// <summary>
        /// Wrapped in ProgressExecute, so a call lasting more than 1.5 seconds brings up the busy
        /// dialog.
        /// </summary>
        public string GetConfiguration(string option)
        {
            using (Logblock.Invoke("GetConfiguration"))
            {
                return this.ProgressExecute(() => Service.GetConfiguration(option));
            }
        }

        /// <summary>
        /// Called directly, with no busy dialog.
        /// </summary>
        public ICollection<Match> GetMatchesByType(MatchType type, string searchName, string restrictionId)
        {
            using (Logblock.Invoke("GetMatchesByType"))
            {
                return Service.GetMatchesByType(type, searchName, restrictionId);
            }
        }

        /// <summary>
        /// The log block is labelled GetMatchesByType, so this method's timings appear under that
        /// label.
        /// </summary>
        public ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId)
        {
            using (Logblock.Invoke("GetMatchesByType"))
            {
                return Service.GetHistoryMatchesByType(type, restrictionId);
            }
        }

        /// <summary>
        /// Like every ProgressExecute call, any exception from the inner service passes through
        /// unchanged once the UI thread is stopped.
        /// </summary>
        public ICollection<Match> GetItems(ItemType type)
        {
            using (Logblock.Invoke("GetItems"))
            {
                return this.ProgressExecute(() => Service.GetItems(type));
            }
        }

        public ICollection<Match> LookupPerson(string senderEmail, string senderName)
        {
            using (Logblock.Invoke("LookupPerson"))
            {
                return this.ProgressExecute(() => Service.LookupPerson(senderEmail, senderName));
            }
        }

        public ServerInfo GetServerInfo()
        {
            using (Logblock.Invoke("GetServerInfo"))
            {
                return this.ProgressExecute(() => Service.GetServerInfo());
            }
        }

        public DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
        {
            using (Logblock.Invoke("GetDocumentDialogState"))
            {
                return this.ProgressExecute(() => Service.GetDocumentDialogState(senderEmail, senderName, uniqueEmailId, isOutgoing, fileExtension, query));
            }
        }

        public NewDocumentDialogState GetNewDocumentDialogState(int TemplateId)
        {
            using (Logblock.Invoke("GetNewDocumentDialogState"))
            {
                return this.ProgressExecute(() => Service.GetNewDocumentDialogState(TemplateId));
            }
        }

        /// <summary>
        /// Forwarded directly, so a slow archive-state lookup shows no busy dialog.
        /// </summary>
        public DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId)
        {
            using (Logblock.Invoke("GetDocumentArchivedState"))
            {
                return Service.GetDocumentArchivedState(uniqueEmailId);
            }
        }

        public ContactDialogState GetContactDialogState(string senderEmail, string senderName)
        {
            using (Logblock.Invoke("GetContactDialogState"))
            {
                return this.ProgressExecute(() => Service.GetContactDialogState(senderEmail, senderName));
            }
        }

        public TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId)
        {
            using (Logblock.Invoke("GetTaskDialogState"))
            {
                return this.ProgressExecute(() => Service.GetTaskDialogState(senderEmail, senderName, uniqueEmailId));
            }
        }

        public ArchiveTaskResult ArchiveTask(ArchiveTaskData data)
        {
            using (Logblock.Invoke("ArchiveTask"))
            {
                return this.ProgressExecute(() => Service.ArchiveTask(data));
            }
        }

        /// <summary>
        /// The document stream calls forward directly without a lambda, so their out values go
        /// straight to the caller, with no temporary locals and no busy dialog.
        /// </summary>
        public bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId)
        {
            using (Logblock.Invoke("BeginWriteDocumentStream"))
            {
                return Service.BeginWriteDocumentStream(estimatedLength, out documentStreamId);
            }
        }

        public bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data)
        {
            using (Logblock.Invoke("WriteDocumentStreamPart"))
            {
                return Service.WriteDocumentStreamPart(documentStreamId, position, data);
            }
        }

        public EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo)
        {
            using (Logblock.Invoke("EndWriteDocumentStream"))
            {
                return Service.EndWriteDocumentStream(documentIdentfier, docInfo);
            }
        }

        /// <summary>
        /// Both out values, the stream id and the metadata, are assigned by the inner call and
        /// passed straight through.
        /// </summary>
        public bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata)
        {
            using (Logblock.Invoke("BeginReadDocumentStream"))
            {
                return Service.BeginReadDocumentStream(documentId, out documentStreamId, out metadata);
            }
        }

        /// <summary>
        /// Forwarded directly; the byte array comes back through the out parameter exactly as the
        /// inner call set it.
        /// </summary>
        public bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data)
        {
            using (Logblock.Invoke("ReadDocumentStreamPart"))
            {

                return Service.ReadDocumentStreamPart(documentStreamId, position, length, out data);
            }
        }

        public bool EndReadDocumentStream(string doucmentStreamId)
        {
            using (Logblock.Invoke("EndReadDocumentStream"))
            {
                return Service.EndReadDocumentStream(doucmentStreamId);
            }
        }

        /// <summary>
        /// The int returned by the inner service is passed back unchanged.
        /// </summary>
        public int UpdateDocument(int documentId, DocumentUpdateInfo update)
        {
            using (Logblock.Invoke("UpdateDocument"))
            {
                return this.ProgressExecute(() => Service.UpdateDocument(documentId, update));
            }
        }

        public ContactInfo GetContact(int contactId)
        {
            using (Logblock.Invoke("GetContact"))
            {
                return this.ProgressExecute(() => Service.GetContact(contactId));
            }
        }

        public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
        {
            using (Logblock.Invoke("SubstituteTemplateVariables"))
            {
                return this.ProgressExecute(() => Service.SubstituteTemplateVariables(templateVariables));
            }
        }

        public Match UpdatePersonInfo(PersonUpdateInfo personInfo)
        {
            using (Logblock.Invoke("UpdatePersonInfo"))
            {
                return this.ProgressExecute(() => Service.UpdatePersonInfo(personInfo));
            }
        }

        public ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails)
        {
            using (Logblock.Invoke("GetEmailForType"))
            {
                return this.ProgressExecute(() => Service.GetEmailForType(type, searchCriteria, getAllEmails));
            }
        }

        public ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate)
        {
            using (Logblock.Invoke("GetDocumentsForType"))
            {
                return this.ProgressExecute(() => Service.GetDocumentsForType(type, searchCriteria, startDate, endDate));
            }
        }

        /// <summary>
        /// Reading preferences forwards directly, while SetUserPreferences below runs under
        /// ProgressExecute and can show the dialog.
        /// </summary>
        public ICollection<PreferenceValue> GetUserPreferences()
        {
            using (Logblock.Invoke("GetUserPreferences"))
            {
                return Service.GetUserPreferences();
            }
        }

        public ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences)
        {
            using (Logblock.Invoke("SetUserPreferences"))
            {
                return this.ProgressExecute(() => Service.SetUserPreferences(preferences));
            }
        }

        public string GetSoMailBody()
        {
            using (Logblock.Invoke("GetSoMailBody"))
            {
                return this.ProgressExecute(() => Service.GetSoMailBody());
            }
        }

        public string GetSoMailBody(SubstitutionVariables variables)
        {
            using (Logblock.Invoke("GetSoMailBody"))
            {
                return this.ProgressExecute(() => Service.GetSoMailBody(variables));
            }
        }

        public bool IsAssociate(string email)
        {
            using (Logblock.Invoke("IsAssociate"))
            {
                return this.ProgressExecute(() => Service.IsAssociate(email));
            }
        }

        public string GetTaskInfo(string TaskId)
        {
            using (Logblock.Invoke("GetTaskInfo"))
            {
                return this.ProgressExecute(() => Service.GetTaskInfo(TaskId));
            }
        }

        /// <summary>
        /// Void members use the Action overload of ProgressExecute, which has the same start and
        /// stop behaviour but returns nothing.
        /// </summary>
        public void DeleteTaskInfo(string TaskId)
        {
            using (Logblock.Invoke("DeleteTaskInfo"))
            {
                ProgressExecute(() => Service.DeleteTaskInfo(TaskId));
            }
        }

        public void UploadImportData(ImportLine[] rows, string[] columnDef, int batchTaskId)
        {
            using (Logblock.Invoke("UploadImportData"))
            {
                ProgressExecute(() => Service.UploadImportData(rows, columnDef, batchTaskId));
            }
        }

        /// <summary>
        /// The merged bytes go through tmpData because the lambda cannot assign Data directly. Data
        /// is set only after the inner call returns normally.
        /// </summary>
        public bool CreateMergedDocument(string Subject, int ContactId, int PersonId, int DocumentId, int ProjectId, int SaleId, out byte[] Data)
        {
            using (Logblock.Invoke("CreateMergedDocument"))
            {
                byte[] tmpData = null;

                var result = this.ProgressExecute(() => Service.CreateMergedDocument(Subject, ContactId, PersonId, DocumentId, ProjectId, SaleId, out tmpData));

                Data = tmpData;

                return result;
            }
        }

        public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData)
        {
            using (Logblock.Invoke("GetMergedDocument"))
            {
                // Null is only the definite-assignment placeholder; the inner call's out parameter
                // replaces it.
                byte[] tmpData = null;
                var result = this.ProgressExecute(() => Service.GetMergedDocument(contactId, personId, documentId, out tmpData));

                mergedData = tmpData;

                return result;
            }
        }

        /// <summary>
        /// extensions is forwarded as an array, so a call with no arguments passes a zero-length
        /// array rather than null.
        /// </summary>
        public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions)
        {
            using (Logblock.Invoke("GetDocumentTemplates"))
            {
                return this.ProgressExecute(() => Service.GetDocumentTemplates(extensions));
            }
        }

        /// <summary>
        /// Forwarded directly, with no busy dialog.
        /// </summary>
        public void FlushPreferenceCache()
        {
            using (Logblock.Invoke("FlushPreferenceCache"))
            {
                Service.FlushPreferenceCache();
            }
        }

        public CompanyDialogState GetCompanyDialogState()
        {
            using (Logblock.Invoke("GetCompanyDialogState"))
            {
                return this.ProgressExecute(() => Service.GetCompanyDialogState());
            }
        }

        public Match CreateNewCompany(CompanyInfo company)
        {
            using (Logblock.Invoke("CreateNewCompany"))
            {
                return this.ProgressExecute(() => Service.CreateNewCompany(company));
            }
        }

        public ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction)
        {
            using (Logblock.Invoke("GetMdoList"))
            {
                return this.ProgressExecute(() => Service.GetMdoList(listName, flattenList, restriction));
            }
        }

        public void SetClientFeatures(string features)
        {
            using (Logblock.Invoke("SetClientFeatures"))
            {
                ProgressExecute(() => Service.SetClientFeatures(features));
            }
        }

        public string GetServerFeatures()
        {
            using (Logblock.Invoke("GetServerFeatures"))
            {
                return this.ProgressExecute(() => Service.GetServerFeatures());
            }
        }

        public ICollection<Match> GetCompanyOrPersonSuggestions(string email, string senderName)
        {
            // Logged under a label that differs from the method name, so search the logs for that
            // label.
            using (Logblock.Invoke("GetPersonOrCompanyCanidates"))
            {
                // If Service does not implement IMailLinkService3, the cast throws inside the
                // lambda after the progress thread has started. The finally in ProgressExecute
                // still stops that thread.
                return this.ProgressExecute(() => ((IMailLinkService3)Service).GetCompanyOrPersonSuggestions(email, senderName));
            }
        }

        public CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId)
        {
            using (Logblock.Invoke("GetCreateCompanyOrPersonDialogState"))
            {
                return this.ProgressExecute(() => ((IMailLinkService3)Service).GetCreateCompanyOrPersonDialogState(senderEmail, senderName, personId, companyId));
            }
        }

        public Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo)
        {
            // Timings for this method are logged under the CreatePerson label.
            using (Logblock.Invoke("CreatePerson"))
            {
                return this.ProgressExecute(() => ((IMailLinkService3)Service).UpdatePersonWithCategories(personInfo));
            }
        }

        public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("RegisterRequest"))
            {
                // The customer-service members cast Service to IMailLinkCustomerService inside the
                // lambda, so a failed cast also surfaces under the busy UI.
                return this.ProgressExecute(() => ((IMailLinkCustomerService)Service).RegisterRequest(filterId, requestDataAsRfc822));
            }
        }

        public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("AddMessage"))
            {
                return this.ProgressExecute(() => ((IMailLinkCustomerService)Service).AddMessage(ticketId, requestDataAsRfc822));
            }
        }

        public ICollection<MailBox> GetMailBoxes()
        {
            using (Logblock.Invoke("GetMailBoxes"))
            {
                return this.ProgressExecute(() => ((IMailLinkCustomerService)Service).GetMailBoxes());
            }
        }

        public ICollection<ZenreTix.MailLink.Core.TicketInfo2> GetTicketsByTitleOrId(string needle)
        {
            using (Logblock.Invoke("GetTicketsByTitleOrId"))
            {
                return this.ProgressExecute(() => ((IMailLinkCustomerService)Service).GetTicketsByTitleOrId(needle));
            }
        }

        public void ReportUsageData(UsageStatReport usageStatisticReport)
        {
            using (Logblock.Invoke("ReportUsageData"))
            {
                // Reporting goes through the IMailLinkService4 cast and the Action overload, since
                // it returns nothing.
                ProgressExecute(() => ((IMailLinkService4)Service).ReportUsageData(usageStatisticReport));
            }
        }

        public bool BeginCreateMergedDocumentEx(DocumentMergeSettings settings, out string documentStreamId, out long documentLength)
        {
            using (Logblock.Invoke("BeginCreateMergedDocumentEx"))
            {
                // Both outs pass through locals for the lambda. The null and 0 starting values
                // only satisfy definite assignment and are overwritten when the inner call
                // returns.
                string tmpDocumentStreamId = null;
                long tmpDocumentLength = 0;
                var beginCreate = this.ProgressExecute(() => Service.BeginCreateMergedDocumentEx(settings, out tmpDocumentStreamId, out tmpDocumentLength));

                documentStreamId = tmpDocumentStreamId;
                documentLength = tmpDocumentLength;

                return beginCreate;
            }
        }

        public int GetAppointmentIdFromUid(string uid)
        {
            using (Logblock.Invoke("GetAppointmentIdFromUid"))
            {
                return this.ProgressExecute(() => Service.GetAppointmentIdFromUid(uid));
            }
        }

        /// <summary>
        /// Runs under ProgressExecute like the other appointment call above.
        /// </summary>
        public bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData)
        {
            using (Logblock.Invoke("AddEmailResponseToAppointment"))
            {
                return this.ProgressExecute(() => Service.AddEmailResponseToAppointment(emailAddress, icsResponseData));
            }

        }

        #region - - - - - - - Progress dialoghandling - - - - - - -

        /// <summary>
        /// Runs execute with the busy UI armed. startedThread stays false when another call already
        /// owns the UI thread, so a nested or overlapping call neither starts a second thread nor
        /// stops the owner's. The owner's finally stops it even if execute throws, and the
        /// exception still propagates.
        /// </summary>
        private void ProgressExecute(Action execute)
        {
            bool startedThread = false;

            StartBackgroundUI(ref startedThread);

            try
            {
                execute();
            }
            finally
            {
                // Kill the user interface if we created it
                if (startedThread)
                {
                    StopBackgroundUI();
                }
            }
        }

        /// <summary>
        /// Generic form of the Action overload for calls that return a value. The value is computed
        /// before the finally runs, so the caller receives it only after StopBackgroundUI has
        /// returned, which can take up to the 3 second join.
        /// </summary>
        private T ProgressExecute<T>(Func<T> execute)
        {
            bool startedThread = false;

            StartBackgroundUI(ref startedThread);

            try
            {
                return execute();
            }
            finally
            {
                // Kill the user interface if we created it
                if (startedThread)
                {
                    StopBackgroundUI();
                }
            }
        }


        /// <summary>
        /// Non-null while a progress thread exists. Both fields are set and cleared together under
        /// lock(this).
        /// </summary>
        private Thread _uiThread = null;
        private CancelToken _cancelToken = null;

        // Only start a user interface if we didn't actually start in
        // one of the blocking calls above
        private void StartBackgroundUI(ref bool startedThread)
        {
            lock (this)
            {
                // Only the first caller creates the thread; later callers find it set and leave
                // startedThread false.
                if (_uiThread == null)
                {
                    // The token exists before the thread starts, so ui_code sees it set when it
                    // begins on a fresh start.
                    _cancelToken = new CancelToken();

                    _uiThread = ZenreTix.Mail.Utils.Defer.CreateThread(new ThreadStart(this.ui_code));
                    // SetApartmentState must be called before Start, and STA is the apartment that
                    // Windows UI components require.
                    _uiThread.SetApartmentState(ApartmentState.STA);
                    _uiThread.Start();

                    startedThread = true;
                }
            }
        }

        // Kil the user interface
        private void StopBackgroundUI()
        {
            // Holding lock(this) for the whole stop, including the join of up to 3 seconds, makes
            // any StartBackgroundUI from another call wait until the old thread is handled.
            lock (this)
            {
                if (_uiThread != null)
                {
                    // Signal the thread to stop
                    lock (_cancelToken)
                    {
                        // Wakes ui_code's WaitOne if it is still inside its 1.5 second wait; the
                        // busy dialog was given this same token.
                        _cancelToken.RaiseCancel();
                    }

                    // Wait 3000 millisecs for it to die
                    if (!_uiThread.Join(3000))
                    {
                        // snuff it!
                        Log.TraceError("ProgressMailLinkService - StopbackgroundUI is hanging. Killed thread.");
                        // Forcibly ends the thread when it has not exited within 3000 ms of the
                        // cancel being raised.
                        _uiThread.Abort();
                    }

                    // Cleared only after Join or Abort, so the next ProgressExecute creates a new
                    // thread and token.
                    _uiThread = null;
                    _cancelToken = null;
                }
            }
        }


        // This is the code that will run in the new thread.
        private void ui_code()
        {
            // Returns early if a stop has already cleared the token before this thread read it.
            if (_cancelToken == null)
                return;

            // For example, a call that finishes in 400 ms raises the cancel, so WaitOne returns
            // true and the thread exits with no dialog. A call taking 5 s lets the wait time out
            // after 1500 ms, and the code goes on to the dialog.
            if (_cancelToken.CancelEvent.WaitOne(1500))
                return;

            // InLogin comes from the statically imported LoginHelper. While it is true no busy
            // dialog is shown, but the thread still ends and is joined normally.
            if (InLogin)
                return;

            // Runs on the STA thread and receives the token that StopBackgroundUI raises.
            // StopBackgroundUI's Join waits until this call returns, or aborts the thread after
            // 3000 ms.
            DialogHelper.ShowBusyDialog(_cancelToken);
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Disposes the inner service only if it implements IDisposable. A second Dispose does no
        /// harm: Service is already null, so the is check fails and null is stored again.
        /// </summary>
        public void Dispose()
        {
            if (Service is IDisposable)
                ((IDisposable)Service).Dispose();
            Service = null;
        }

        #endregion
    }
}
