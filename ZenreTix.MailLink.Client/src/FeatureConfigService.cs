/*
 * Wraps another IMailLinkService5 and forwards each interface call to it, running every call
 * inside a log block from one shared generator. Calls routed through the private Execute helpers
 * first make sure the inner service has been told the client's features, sending a default list
 * the first time if SetClientFeatures was never called. Calls that return the inner result
 * directly skip that step and leave the flag untouched. These include the document stream calls,
 * the match lookups, the preference reads and the archived-state query. Readiness is relayed by
 * re-raising the inner service's ServiceReady event with this wrapper as sender. Dispose releases
 * the inner service and drops the reference, so any later call fails with a
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using ZenreTix.Mail;
using ZenreTix.Mail.Core;
using ZenreTix.MailLink.Core;
using DocumentInfo = ZenreTix.MailLink.Core.DocumentInfo;
using ZenreTix.MailLink.Controls;

namespace ZenreTix.MailLink.Client
{
    public class FeatureConfigService : IMailLinkService5, IDisposable
    {
        /// <summary>
        /// Inner service that receives every forwarded call. It is set once in the constructor and
        /// cleared by Dispose.
        /// </summary>
        private IMailLinkService5 Service;

        /// <summary>
        /// Static and shared by all instances. Each member takes a block from it in a using
        /// statement, so the block is disposed when the forwarded call returns or throws.
        /// </summary>
        private static readonly Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("FeatureConfigService");

        /// <summary>
        /// Starts false. It becomes true when the features string has been sent, either explicitly
        /// through SetClientFeatures or by default through ConfigureClientFeatures. After that,
        /// Execute sends nothing more. It stays false if the inner SetClientFeatures call throws.
        /// </summary>
        private bool _serviceFeaturesConfigured;

        public class IsReadyResponse
        {
            public bool IsReady { get; set; }
        }

        public FeatureConfigService(IMailLinkService5 service)
        {
            Service = service;

            // When the inner service is already ready, the forward runs now. Handlers can only be
            // attached after the constructor returns, so that forward reaches no subscriber, and
            // callers learn readiness from IsReady instead.
            if (Service.IsReady())
            {
                Forward_ServiceReady(service);
            }
            else
            {
                // Otherwise the wrapper waits for the inner event, so a later ready signal is
                // re-raised to this wrapper's subscribers.
                Service.ServiceReady += Forward_ServiceReady;
            }
        }

        public event ServiceReadyHandler ServiceReady;

        /// <summary>
        /// Matches the inner handler's signature but ignores its argument. It raises this wrapper's
        /// event with this as the sender, so subscribers see the wrapper rather than the inner
        /// service. The null-conditional invoke does nothing when no handler is attached.
        /// </summary>
        private void Forward_ServiceReady(IMailLinkService service)
        {
            using (Logblock.Invoke())
            {
                ServiceReady?.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards directly without Execute, so checking readiness never sends client features.
        /// </summary>
        public bool IsReady()
        {
            using (Logblock.Invoke())
            {
                return Service.IsReady();
            }
        }

        public void Hello()
        {
            using (Logblock.Invoke())
            {
                Service.Hello();
            }
        }

        public bool Authenticate(string username, string password, out string TicketId)
        {
            using (Logblock.Invoke())
            {
                // C# lambdas cannot capture out parameters. The lambda therefore writes into this
                // local, which is then copied to the out argument. If Execute throws, the
                // exception propagates and the out argument is never assigned.
                string tmpTicketId = string.Empty;
                bool result = Execute(() => Service.Authenticate(username, password, out tmpTicketId));
                TicketId = tmpTicketId;
                return result;
            }
        }

        public bool AuthenticateImplicit(out string TicketId)
        {
            using (Logblock.Invoke())
            {
                // Same capture-and-copy pattern as Authenticate, for a lambda that needs an out
                // value.
                string tmpTicketId = string.Empty;
                bool result = Execute(() => Service.AuthenticateImplicit(out tmpTicketId));
                TicketId = tmpTicketId;
                return result;
            }
        }

        public string GetConfiguration(string option)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetConfiguration(option));
            }
        }

        /// <summary>
        /// Forwards without Execute, so this lookup alone does not trigger the default feature
        /// configuration.
        /// </summary>
        public ICollection<Match> GetMatchesByType(MatchType type, string searchName, string restrictionId)
        {
            using (Logblock.Invoke())
            {
                return Service.GetMatchesByType(type, searchName, restrictionId);
            }
        }

        public ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId)
        {
            // Passes an explicit block name, which here is the name of the sibling method rather
            // than this one.
            using (Logblock.Invoke("GetMatchesByType"))
            {
                return Service.GetHistoryMatchesByType(type, restrictionId);
            }
        }

        public ICollection<Match> GetItems(ItemType type)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetItems(type));
            }
        }

        public ICollection<Match> LookupPerson(string senderEmail, string senderName)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.LookupPerson(senderEmail, senderName));
            }
        }

        public ServerInfo GetServerInfo()
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetServerInfo());
            }
        }

        public DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetDocumentDialogState(senderEmail, senderName, uniqueEmailId, isOutgoing, fileExtension, query));
            }
        }

        public NewDocumentDialogState GetNewDocumentDialogState(int TemplateId)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetNewDocumentDialogState(TemplateId));
            }
        }

        public DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId)
        {
            using (Logblock.Invoke())
            {
                return Service.GetDocumentArchivedState(uniqueEmailId);
            }
        }

        public ContactDialogState GetContactDialogState(string senderEmail, string senderName)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetContactDialogState(senderEmail, senderName));
            }
        }

        public TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetTaskDialogState(senderEmail, senderName, uniqueEmailId));
            }
        }

        public ArchiveTaskResult ArchiveTask(ArchiveTaskData data)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.ArchiveTask(data));
            }
        }

        /// <summary>
        /// The stream members call the inner service directly and keep no state here. The stream id
        /// produced by BeginWriteDocumentStream is what the caller passes to
        /// WriteDocumentStreamPart and EndWriteDocumentStream, and each part carries its own
        /// position.
        /// </summary>
        public bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId)
        {
            using (Logblock.Invoke())
            {
                return Service.BeginWriteDocumentStream(estimatedLength, out documentStreamId);
            }
        }

        public bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data)
        {
            using (Logblock.Invoke())
            {
                return Service.WriteDocumentStreamPart(documentStreamId, position, data);
            }
        }

        public EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo)
        {
            using (Logblock.Invoke())
            {
                return Service.EndWriteDocumentStream(documentIdentfier, docInfo);
            }
        }

        /// <summary>
        /// Reading mirrors writing. The id and metadata from Begin are handed back unchanged, and
        /// the caller then passes that id to ReadDocumentStreamPart and EndReadDocumentStream.
        /// </summary>
        public bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata)
        {
            using (Logblock.Invoke())
            {
                return Service.BeginReadDocumentStream(documentId, out documentStreamId, out metadata);
            }
        }

        public bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data)
        {
            using (Logblock.Invoke())
            {
                return Service.ReadDocumentStreamPart(documentStreamId, position, length, out data);
            }
        }

        public bool EndReadDocumentStream(string doucmentStreamId)
        {
            using (Logblock.Invoke())
            {
                return Service.EndReadDocumentStream(doucmentStreamId);
            }
        }

        public int UpdateDocument(int documentId, DocumentUpdateInfo update)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.UpdateDocument(documentId, update));
            }
        }

        public ContactInfo GetContact(int contactId)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetContact(contactId));
            }
        }

        public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.SubstituteTemplateVariables(templateVariables));
            }
        }

        public Match UpdatePersonInfo(PersonUpdateInfo personInfo)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.UpdatePersonInfo(personInfo));
            }
        }

        public ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetEmailForType(type, searchCriteria, getAllEmails));
            }
        }

        public ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetDocumentsForType(type, searchCriteria, startDate, endDate));
            }
        }

        /// <summary>
        /// Reading preferences forwards directly, while SetUserPreferences below goes through
        /// Execute and may send features first.
        /// </summary>
        public ICollection<PreferenceValue> GetUserPreferences()
        {
            using (Logblock.Invoke())
            {
                return Service.GetUserPreferences();
            }
        }

        public ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.SetUserPreferences(preferences));
            }
        }

        public string GetSoMailBody()
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetSoMailBody());
            }
        }

        /// <summary>
        /// This overload forwards the substitution variables to the inner overload of the same
        /// name. It also goes through Execute.
        /// </summary>
        public string GetSoMailBody(SubstitutionVariables variables)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetSoMailBody(variables));
            }
        }

        public bool IsAssociate(string email)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.IsAssociate(email));
            }
        }

        public string GetTaskInfo(string TaskId)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetTaskInfo(TaskId));
            }
        }

        /// <summary>
        /// A call with no result uses the Action overload of Execute, which configures features the
        /// same way.
        /// </summary>
        public void DeleteTaskInfo(string TaskId)
        {
            using (Logblock.Invoke())
            {
                Execute(() => Service.DeleteTaskInfo(TaskId));
            }
        }

        public void UploadImportData(ImportLine[] rows, string[] columnDef, int batchTaskId)
        {
            using (Logblock.Invoke())
            {
                Execute(() => Service.UploadImportData(rows, columnDef, batchTaskId));
            }
        }

        public bool CreateMergedDocument(string Subject, int ContactId, int PersonId, int DocumentId, int ProjectId, int SaleId, out byte[] Data)
        {
            using (Logblock.Invoke())
            {
                // Starts as null so the captured local is definitely assigned before the lambda
                // runs. It is copied to Data only after Execute returns normally.
                byte[] tmpData = null;
                bool result = Execute(() => Service.CreateMergedDocument(Subject, ContactId, PersonId, DocumentId, ProjectId, SaleId, out tmpData));
                Data = tmpData;
                return result;
            }
        }

        public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData)
        {
            using (Logblock.Invoke())
            {
                // Same capture pattern as CreateMergedDocument. mergedData receives whatever the
                // inner call left in tmpData.
                byte[] tmpData = null;
                bool result = Execute(() => Service.GetMergedDocument(contactId, personId, documentId, out tmpData));
                mergedData = tmpData;
                return result;
            }
        }

        public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetDocumentTemplates(extensions));
            }
        }

        /// <summary>
        /// Forwards directly without Execute, so flushing never sends client features.
        /// </summary>
        public void FlushPreferenceCache()
        {
            using (Logblock.Invoke())
            {
                Service.FlushPreferenceCache();
            }
        }

        public CompanyDialogState GetCompanyDialogState()
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetCompanyDialogState());
            }
        }

        public Match CreateNewCompany(CompanyInfo company)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.CreateNewCompany(company));
            }
        }

        public ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetMdoList(listName, flattenList, restriction));
            }
        }

        /// <summary>
        /// An explicit call sends the caller's string unchanged and sets the flag, so
        /// ConfigureClientFeatures will not send its default afterwards. If the default was already
        /// sent, this still forwards again. If the inner call throws, the flag is not set.
        /// </summary>
        public void SetClientFeatures(string features)
        {
            using (Logblock.Invoke())
            {
                Service.SetClientFeatures(features);
                _serviceFeaturesConfigured = true;
            }
        }

        public string GetServerFeatures()
        {
            using (Logblock.Invoke())
            {
                // Routed through Execute, so the first call that asks for server features also
                // sends the client features beforehand.
                return Execute(() => Service.GetServerFeatures());
            }
        }

        public ICollection<Match> GetCompanyOrPersonSuggestions(string email, string senderName)
        {
            // Passes an explicit block name that differs from this method's name.
            using (Logblock.Invoke("GetPersonOrCompanyCanidates"))
            {
                return Execute(() => Service.GetCompanyOrPersonSuggestions(email, senderName));
            }
        }

        public CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetCreateCompanyOrPersonDialogState(senderEmail, senderName, personId, companyId));
            }
        }

        public Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.UpdatePersonWithCategories(personInfo));
            }
        }

        public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.RegisterRequest(filterId, requestDataAsRfc822));
            }
        }

        public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.AddMessage(ticketId, requestDataAsRfc822));
            }
        }

        public ICollection<MailBox> GetMailBoxes()
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetMailBoxes());
            }
        }

        public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetTicketsByTitleOrId(needle));
            }
        }

        public void ReportUsageData(UsageStatReport usageStatisticReport)
        {
            using (Logblock.Invoke())
            {
                Execute(() => Service.ReportUsageData(usageStatisticReport));
            }
        }

        public bool BeginCreateMergedDocumentEx(DocumentMergeSettings settings, out string documentStreamId, out long documentLength)
        {
            using (Logblock.Invoke())
            {
                // Two out values need two captured locals. They are initialised to null and 0, and
                // are copied out only if Execute returns without throwing.
                string tmpDocumentStreamId = null;
                long tmpDocumentLength = 0;
                bool result = Execute(() => Service.BeginCreateMergedDocumentEx(settings, out tmpDocumentStreamId, out tmpDocumentLength));
                documentStreamId = tmpDocumentStreamId;
                documentLength = tmpDocumentLength;
                return result;
            }
        }
        /// <summary>
        /// Forwards through Execute and returns the inner appointment id unchanged.
        /// </summary>
        public int GetAppointmentIdFromUid(string uid)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.GetAppointmentIdFromUid(uid));
            }
        }
        /// <summary>
        /// Forwards the address and response bytes through Execute. It returns the inner result as
        /// is.
        /// </summary>
        public bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData)
        {
            using (Logblock.Invoke())
            {
                return Execute(() => Service.AddEmailResponseToAppointment(emailAddress, icsResponseData));
            }
        }

        /// <summary>
        /// Runs the feature check before the forwarded action. Because of this order, the inner
        /// service has received a features string before any routed call reaches it.
        /// </summary>
        private void Execute(Action execute)
        {
            ConfigureClientFeatures();
            execute();
        }

        /// <summary>
        /// Generic counterpart that returns the forwarded call's result. Exceptions from either the
        /// feature check or the call propagate to the caller.
        /// </summary>
        private T Execute<T>(Func<T> execute)
        {
            ConfigureClientFeatures();
            return execute();
        }

        /// <summary>
        /// Lazily sends the default features on the first routed call. The list is joined with "|".
        /// With its single entry this gives "Personize"; adding "X" would give "Personize|X". If
        /// the inner call throws, the flag stays false and the next routed call retries.
        /// </summary>
        private void ConfigureClientFeatures()
        {
            if (!_serviceFeaturesConfigured)
            {
                var features = new List<string> { "Personize" };

                Service.SetClientFeatures(string.Join("|", features));
                _serviceFeaturesConfigured = true;
            }
        }

        /// <summary>
        /// Disposes the inner service only when it implements IDisposable, then drops the
        /// reference. No guard is used, so a second Dispose call finds Service null and the
        /// null-conditional call does nothing.
        /// </summary>
        public void Dispose()
        {
            (Service as IDisposable)?.Dispose();
            // After this assignment every forwarding member dereferences a null Service and throws
            // NullReferenceException.
            Service = null;
        }
    }
}
