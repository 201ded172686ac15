/*
 * Acts as a client-side proxy for the mail link service: each public operation builds a typed
 * request, sends it over a WCF channel and returns one field of the typed response. Every call
 * goes through Execute. Execute stamps the shared ticket, version and client-feature fields, lets
 * a callback fill in the call-specific fields, and sends the request through InnerExecute, which
 * sorts the outcome into success, an HTTP 401 or a CRM authentication failure. A 401 makes Execute
 * try each alternative channel factory for the site and keep the first one that gets through. A
 * CRM failure makes it renew the ticket through RenewTicket and retry once. Transport and server
 * errors are turned into the So* exception family, and the feature string from the latest response
 * decides whether the customer-service calls go through the WCF adapter or the CS implementation.
 */
using System;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.MailLink2;
using System.ServiceModel;
using ZenreTix.MailLink.Client.Authentication;
using System.Net;
using ZenreTix.MailLink.Utility;
using ZenreTix.MailLink.Exceptions;
using System.Reflection;
using System.Diagnostics;
using System.ServiceModel.Channels;
using ZenreTix.SuperID.WinClient.Util;
using UrlHelper = ZenreTix.SuperID.WinClient.Util.UrlHelper;

namespace ZenreTix.MailLink.Client
{
    public class MailLinkRemote : IMailLinkService5, IMailLinkCustomerService
    {
        /// <summary>
        /// Callback that fills in the call-specific request fields. Execute has already set the
        /// ticket, version and feature fields before it runs, so it can overwrite them if needed.
        /// </summary>
        public delegate void OnPrepareRequest<TRequest>(TRequest request) where TRequest : MailLinkRequest;
        /// <summary>
        /// Performs the actual service call on a channel. Execute may invoke it more than once with
        /// the same request object, once per alternative factory and again after a ticket renewal.
        /// </summary>
        protected delegate TResponse OnExecute<TRequest, TResponse>(IMailLinkWcfService5 server, TRequest request)
            where TRequest : MailLinkRequest
            where TResponse : MailLinkResponse;
        /// <summary>
        /// Outcome of one InnerExecute attempt. OK means a response arrived whose code is not
        /// AuthenticationFailed. AuthFailIIS means the transport answered HTTP 401 and no response
        /// object exists. AuthFailCRM means the service itself replied AuthenticationFailed.
        /// </summary>
        private enum AuthenticationResult
        {
            OK = 0,
            AuthFailIIS,
            AuthFailCRM
        }

        /// <summary>
        /// Shared with the caller. Execute reads Ticket from it, while credential replacement and
        /// RenewTicket write Ticket, the IIS credentials and Save through it. It is also the lock
        /// object for those updates.
        /// </summary>
        protected SiteInfo _siteInfo;
        /// <summary>
        /// Channel factory for normal calls. It starts with no transport security and no client
        /// credentials, and Execute replaces it with the first alternative factory that is not
        /// refused with a 401.
        /// </summary>
        ChannelFactoryInfo _factory;
        /// <summary>
        /// The assembly and file versions are filled once by the static constructor and copied into
        /// every request.
        /// </summary>
        static string _assemblyVersion = string.Empty;
        static public string FileVersion { get { return _fileVersion; } }
        static string _fileVersion = string.Empty;
        /// <summary>
        /// Static, but assigned by the instance constructor, so every instance reports the client
        /// name and version passed to the most recently constructed instance.
        /// </summary>
        static string _mailClientVersion = string.Empty;
        static string _mailClientName = string.Empty;

        /// <summary>
        /// Both customer-service implementations are created lazily on first property access, and
        /// the setters allow a different implementation to be swapped in.
        /// </summary>
        IMailLinkCustomerService _cs = null;
        IMailLinkCustomerService _wcf = null;
        /// <summary>
        /// Copied into every request by Execute. It stays null until SetClientFeatures is called.
        /// </summary>
        string _clientFeatures = null;
        /// <summary>
        /// Overwritten by each Execute that gets a response, including responses whose code is an
        /// error. It is null before the first call.
        /// </summary>
        protected string _serverFeatures = null;

        public event ServiceReadyHandler ServiceReady;

        public string MailClientVersion { get { return _mailClientVersion; } }
        public string MailClientName { get { return _mailClientName; } }

        public MailLinkRemote(SiteInfo siteInfo, string mailClientVersion, string mailClientName)
        {
            // Connection parameters are configured before the first channel factory is built, so
            // they apply to every channel this instance opens.
            HttpConnectionManager.ConfigureConnectionParameters();
            this._siteInfo = siteInfo;
            _factory = new ChannelFactoryInfo(BasicHttpSecurityMode.None, HttpClientCredentialType.None, _siteInfo);

            _mailClientVersion = mailClientVersion;
            _mailClientName = mailClientName;
        }

        /// <summary>
        /// Reads the version of this assembly and the file version of the assembly file on disk,
        /// through its Location.
        /// </summary>
        static MailLinkRemote()
        {
            var assembly = typeof(MailLinkRemote).Assembly;
            _assemblyVersion = assembly.GetName().Version.ToString();
            _fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion.ToString();
        }

        /// <summary>
        /// The first read creates CS.MailLinkCustomerService with the shared site info and this
        /// proxy, and later reads return the same object until the setter replaces it.
        /// </summary>
        public IMailLinkCustomerService CS
        {
            get
            {
                if (_cs == null)
                    _cs = new CS.MailLinkCustomerService(this._siteInfo, this);
                return _cs;
            }
            set { _cs = value; }
        }

        /// <summary>
        /// The first read wraps this proxy in MailLinkRemoteCustomerService, and later reads reuse
        /// that wrapper.
        /// </summary>
        public IMailLinkCustomerService WCF
        {
            get
            {
                if (_wcf == null)
                    _wcf = new MailLinkRemoteCustomerService(this);

                return _wcf;
            }
            set { _wcf = value; }
        }

        /// <summary>
        /// Returns true unconditionally; it does not contact the server.
        /// </summary>
        public bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// Sends the client name and version, then copies any server-reported user name or site URL
        /// into the shared site info. The authenticate methods call it after a successful login, so
        /// it runs with the new ticket.
        /// </summary>
        public void Hello()
        {
            UpdateSiteInfoWithServerInfo(Execute<ZenreTix.MailLink.MailLink2.HelloRequest, ZenreTix.MailLink.MailLink2.HelloResponse>(
                    delegate (ZenreTix.MailLink.MailLink2.HelloRequest request)
                    {
                        request.MailClientVersion = _mailClientVersion;
                        request.MailClientName = _mailClientName;
                    },
                    (server, request) => (server as IMailLinkWcfService).Hello(request)
                ), this._siteInfo
            );
        }

        /// <summary>
        /// Copies a field only when the server value is non-blank and differs from the stored one.
        /// For example, a response user name of "b" with a stored "a" sets "b" and returns true,
        /// while a blank response value leaves "a". It does not call Save, and Hello ignores the
        /// result.
        /// </summary>
        public static bool UpdateSiteInfoWithServerInfo(ZenreTix.MailLink.MailLink2.HelloResponse response, SiteInfo siteInfo)
        {
            bool updated = false;

            if (!string.IsNullOrWhiteSpace(response.SoUsername) && response.SoUsername != siteInfo.SoUsername)
            {
                siteInfo.SoUsername = response.SoUsername;
                updated = true;
            }

            if (!string.IsNullOrWhiteSpace(response.SiteUrl) && response.SiteUrl != siteInfo.SiteUrl)
            {
                siteInfo.SiteUrl = response.SiteUrl;
                updated = true;
            }

            return updated;
        }

        /// <summary>
        /// A response of AuthenticationFailed does not reach the OK check as-is. Execute treats it
        /// as a rejected ticket, runs RenewTicket and retries with the same user name and password,
        /// and it throws if that retry is rejected too.
        /// </summary>
        public bool Authenticate(string username, string password, out string TicketId)
        {
            var result = Execute<AuthenticateRequest, AuthenticateResponse>(
                                delegate(AuthenticateRequest request)
                                {
                                    request.Username = username;
                                    request.Password = password;
                                },
                                (server, request) => (server as IMailLinkWcfService).Authenticate(request)
                            );
            // The returned ticket is stored in the site info even when the response code is not
            // OK, so later requests carry whatever ticket the server sent back.
            TicketId = result.Ticket;
            this._siteInfo.Ticket = result.Ticket;

            bool success = result.ResponseCode == MailLinkResponseCode.OK;
            if (success)
                Hello();

            return success;
        }

        /// <summary>
        /// The server method takes no arguments, so the request Execute builds, with its ticket and
        /// version fields, is created but never sent. Only the response is used.
        /// </summary>
        public bool AuthenticateImplicit(out string ticketId)
        {
            var result = Execute<AuthenticateImplicitRequest, AuthenticateResponse>(
                delegate(AuthenticateImplicitRequest request)
                {

                },
                (server, request) => (server as IMailLinkWcfService).AuthenticateImplicit()
            );
            ticketId = result.Ticket;
            this._siteInfo.Ticket = result.Ticket;
            // Same result handling as Authenticate: the ticket is stored first, and Hello runs
            // only on OK.
            bool success =  result.ResponseCode == MailLinkResponseCode.OK;
            if (success)
                Hello();
            return success;
        }

        /// <summary>
        /// Returns only the Value of the response; the response code is checked only by Execute's
        /// switch.
        /// </summary>
        public string GetConfiguration(string option)
        {
            return Execute<GetConfigurationRequest, GetConfigurationResponse>(
                delegate(GetConfigurationRequest request)
                {
                    request.Option = option;
                },
                (server, request) => (server as IMailLinkWcfService).GetConfiguration(request)
            ).Value;
        }

        /// <summary>
        /// Both search methods return the Matches collection as the server sent it. Execute does
        /// not check it for null or empty.
        /// </summary>
        public ICollection<Match> GetMatchesByType(MatchType type, string searchText, string restrictionId)
        {
            return Execute<GetMatchesByTypeRequest, GetMatchesByTypeResponse>(
                delegate(GetMatchesByTypeRequest request)
                {
                    request.Type = type;
                    request.SearchText = searchText;
                    request.RestrictionId = restrictionId;
                },
                (server, request) => (server as IMailLinkWcfService).GetMatchesByType(request)
            ).Matches;
        }

        public ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId)
        {
            return Execute<GetHistoryMatchesByTypeRequest, GetHistoryMatchesByTypeResponse>(
                delegate(GetHistoryMatchesByTypeRequest request)
                {
                    request.Type = type;
                    request.RestrictionId = restrictionId;
                },
                (server, request) => (server as IMailLinkWcfService).GetHistoryMatchesByType(request)
            ).Matches;
        }

        /// <summary>
        /// Lists items of the given type, using the same Matches collection shape as the search
        /// calls.
        /// </summary>
        public ICollection<Match> GetItems(ItemType type)
        {
            return Execute<GetItemsRequest, GetItemsResponse>(
                    delegate(GetItemsRequest request)
                    {
                        request.Type = type;
                    },
                    (server, request) => (server as IMailLinkWcfService).GetItems(request)
                ).Matches;
        }

        /// <summary>
        /// Everything the caller knows about the message goes to the server, which works out the
        /// dialog state. The query argument is passed through unchanged.
        /// </summary>
        public DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName,
                    string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
        {
            return Execute<GetDocumentDialogStateRequest, GetDocumentDialogStateResponse>(
                    delegate(GetDocumentDialogStateRequest request)
                    {
                        request.SenderEmail = senderEmail;
                        request.SenderName = senderName;
                        request.UniqueEmailId = uniqueEmailId;
                        request.IsOutgoing = isOutgoing;
                        request.FileExtension = fileExtension;
                        request.Query = query;
                    },
                    (server, request) => (server as IMailLinkWcfService).GetDocumentDialogState(request)
                ).State;
        }


        /// <summary>
        /// Asks for the initial state of a new-document dialog for one template id.
        /// </summary>
        public NewDocumentDialogState GetNewDocumentDialogState(int TemplateId)
        {
            var result = Execute<GetNewDocumentDialogStateRequest, GetNewDocumentDialogStateResponse>(
                                delegate(GetNewDocumentDialogStateRequest request)
                                {
                                    request.TemplateId = TemplateId;
                                },
                                (server, request) => (server as IMailLinkWcfService).GetNewDocumentDialogState(request)
                            );

            return result.State;
        }

        /// <summary>
        /// Looks up the archive state by the message's unique id alone.
        /// </summary>
        public DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId)
        {
            var result = Execute<GetDocumentArchivedStateRequest, GetDocumentArchivedStateResponse>(
                        delegate(GetDocumentArchivedStateRequest request)
                        {
                            request.UniqueEmailId = uniqueEmailId;
                        },
                        (server, request) => (server as IMailLinkWcfService).GetDocumentArchivedState(request)
                    );
            return result.State;
        }

        public ContactDialogState GetContactDialogState(string senderEmail, string senderName)
        {
            return Execute<GetContactDialogStateRequest, GetContactDialogStateResponse>(
                    delegate(GetContactDialogStateRequest request)
                    {
                        request.SenderEmail = senderEmail;
                        request.SenderName = senderName;
                    },
                    (server, request) => (server as IMailLinkWcfService).GetContactDialogState(request)
                ).State;
        }

        /// <summary>
        /// First step of an upload. The server returns a stream id that the caller passes to each
        /// WriteDocumentStreamPart call and finally to EndWriteDocumentStream. The estimated length
        /// is only forwarded. Success is reported through IsOk rather than an exception.
        /// </summary>
        public bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId)
        {
            var response = Execute<BeginWriteDocumentStreamRequest, BeginWriteDocumentStreamResponse>(
                            delegate(BeginWriteDocumentStreamRequest request)
                            {
                                request.DocumentLength = estimatedLength;
                            },
                            (server, request) => (server as IMailLinkWcfService).BeginWriteDocumentStream(request)
                        );
            documentStreamId = response.DocumentStreamId;
            return response.IsOk;
        }

        /// <summary>
        /// Sends one chunk together with its byte offset in the document, so the server places it
        /// by position and not by call order.
        /// </summary>
        public bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data)
        {
            var result = Execute<WriteDocumentStreamPartRequest, WriteDocumentStreamPartResponse>(
                                delegate(WriteDocumentStreamPartRequest request)
                                {
                                    request.DocumentStreamId = documentStreamId;
                                    request.Position = position;
                                    request.Data = data;
                                },
                                (server, request) => (server as IMailLinkWcfService).WriteDocumentStreamPart(request)
                            );
            return result.IsOk;
        }

        /// <summary>
        /// Closes the upload stream named by the identifier and attaches the document metadata. The
        /// server's result object is returned directly.
        /// </summary>
        public EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo)
        {
            return Execute<EndWriteDocumentStreamRequest, EndWriteDocumentStreamResponse>(
                    delegate(EndWriteDocumentStreamRequest request)
                    {
                        request.DocumentStreamId = documentIdentfier;
                        request.DocumentInfo = docInfo;
                    },
                    (server, request) => (server as IMailLinkWcfService).EndWriteDocumentStream(request)
                ).Result;
        }

        /// <summary>
        /// Opens a read stream for a stored document and returns its id and metadata. The caller
        /// then pulls chunks with ReadDocumentStreamPart and releases the stream with
        /// EndReadDocumentStream.
        /// </summary>
        public bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata)
        {
            var response = Execute<BeginReadDocumentStreamRequest, BeginReadDocumentStreamResponse>(
                                delegate(BeginReadDocumentStreamRequest request)
                                {
                                    request.DocumentId = documentId;
                                },
                                (server, request) => (server as IMailLinkWcfService).BeginReadDocumentStream(request)
                            );
            documentStreamId = response.DocumentStreamId;
            metadata = response.Metadata;
            return response.IsOk;
        }

        /// <summary>
        /// Requests up to the given length from the given offset. The data array is set even when
        /// IsOk is false, so callers should test the return value first.
        /// </summary>
        public bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data)
        {
            var response = Execute<ReadDocumentStreamPartRequest, ReadDocumentStreamPartResponse>(
                                delegate(ReadDocumentStreamPartRequest request)
                                {
                                    request.DocumentStreamId = documentStreamId;
                                    request.Position = position;
                                    request.Length = length;
                                },
                                (server, request) => (server as IMailLinkWcfService).ReadDocumentStreamPart(request)
                            );
            data = response.Data;
            return response.IsOk;
        }

        public bool EndReadDocumentStream(string doucmentStreamId)
        {
            return Execute<EndReadDocumentStreamRequest, EndReadDocumentStreamResponse>(
                    delegate(EndReadDocumentStreamRequest request)
                    {
                        request.DocumentStreamId = doucmentStreamId;
                    },
                    (server, request) => (server as IMailLinkWcfService).EndReadDocumentStream(request)
                ).IsOk;
        }

        /// <summary>
        /// Returns the document id reported back by the server rather than the id that was passed
        /// in.
        /// </summary>
        public int UpdateDocument(int documentId, DocumentUpdateInfo update)
        {
            return Execute<UpdateDocumentRequest, UpdateDocumentResponse>(
                    delegate(UpdateDocumentRequest request)
                    {
                        request.DocumentId = documentId;
                        request.Update = update;
                    },
                    (server, request) => (server as IMailLinkWcfService).UpdateDocument(request)
                ).DocumentId;
        }

        public ContactInfo GetContact(int contactId)
        {
            return Execute<GetContactRequest, GetContactResponse>(
                delegate(GetContactRequest request)
                {
                    request.ContactId = contactId;
                },
                (server, request) => (server as IMailLinkWcfService).GetContact(request)
            ).ContactInfo;
        }

        // TemplateEngine Variables
        public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
        {
            return Execute<SubstituteTemplateVariablesRequest, SubstituteTemplateVariablesResponse>(
                delegate(SubstituteTemplateVariablesRequest request)
                {
                    request.TemplateVariables = templateVariables;
                },
                (server, request) => (server as IMailLinkWcfService).SubstituteTemplateVariables(request)
            ).Result;
        }

        // Preferences
        public ICollection<PreferenceValue> GetUserPreferences()
        {
            return Execute<GetUserPreferencesRequest, GetUserPreferencesResponse>(
                    delegate(GetUserPreferencesRequest request)
                    {

                    },
                    (server, request) => (server as IMailLinkWcfService).GetUserPreferences(request)
                ).UserPreferences;
        }

        /// <summary>
        /// Returns the collection the server sends back after storing, not the collection that was
        /// passed in.
        /// </summary>
        public ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences)
        {
            return Execute<SetUserPreferencesRequest, SetUserPreferencesResponse>(
                    delegate(SetUserPreferencesRequest request)
                    {
                        request.UserPreferences = preferences;
                    },
                    (server, request) => (server as IMailLinkWcfService).SetUserPreferences(request)
                ).UserPreferences;
        }

        // Server information
        public ServerInfo GetServerInfo()
        {
            return Execute<GetServerInfoRequest, GetServerInfoResponse>(
                    delegate(GetServerInfoRequest request)
                    {

                    },
                    (server, request) => (server as IMailLinkWcfService).GetServerInfo(request)
                ).ServerInfo;
        }

        // Person Dialog (and Autoupdate)
        public Match UpdatePersonInfo(PersonUpdateInfo personInfo)
        {
            return Execute<UpdatePersonInfoRequest, UpdatePersonInfoResponse>(
                delegate(UpdatePersonInfoRequest request)
                {
                    request.PersonInfo = personInfo;
                },
                (server, request) => (server as IMailLinkWcfService).UpdatePersonInfo(request)
            ).Match;
        }

        /// <summary>
        /// Passes getAllEmails through to the server, which decides how many addresses the Emails
        /// collection holds.
        /// </summary>
        public ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails)
        {
            return Execute<GetEmailForTypeRequest, GetEmailForTypeResponse>(
                delegate (GetEmailForTypeRequest request)
                {
                    request.MatchType = type;
                    request.SearchCriteria = searchCriteria;
                    request.GetAllEmails = getAllEmails;
                },
                (server, request) => (server as IMailLinkWcfService).GetEmailForType(request)
            ).Emails;
        }

        /// <summary>
        /// The date range is passed as given; the server applies it to the documents it returns.
        /// </summary>
        public ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate)
        {
            return Execute<GetDocumentsForTypeRequest, GetDocumentsForTypeResponse>(
                delegate (GetDocumentsForTypeRequest request)
                {
                    request.MatchType = type;
                    request.SearchCriteria = searchCriteria;
                    request.StartDate = startDate;
                    request.EndDate = endDate;
                },
                (server, request) => (server as IMailLinkWcfService).GetDocumentsForType(request)
            ).Attachments;
        }

        // TaskDialog

        public TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId)
        {
            // The message id goes into the request's UniqueId field.
            return Execute<GetTaskDialogStateRequest, GetTaskDialogStateResponse>(
                r =>
                {
                    r.SenderEmail = senderEmail;
                    r.SenderName = senderName;
                    r.UniqueId = uniqueEmailId;
                },
                (server, request) =>
                    (server as IMailLinkWcfService).GetTaskDialogState(request)
            ).State;
        }

        public ArchiveTaskResult ArchiveTask(ArchiveTaskData data)
        {
            return Execute<ArchiveTaskRequest, ArchiveTaskResponse>(
                r =>
                {
                    r.ArchiveData = data;
                },
                (server, r) =>
                    (server as IMailLinkWcfService).ArchiveTask(r)
            ).Result;
        }

        // Server synchronizations
        public ICollection<Match> LookupPerson(string senderEmail, string senderName)
        {
            // Looks up persons by sender address and name and returns the server's Matches.
            return Execute<LookupPersonRequest, LookupPersonResponse>(
                r =>
                {
                    r.SenderEmail = senderEmail;
                    r.SenderName = senderName;
                },
                (server, request) => (server as IMailLinkWcfService).LookupPerson(request)
            ).Matches;
        }
        /// <summary>
        /// Two overloads: this one sends no arguments, while the other calls a separate server
        /// operation that takes substitution variables.
        /// </summary>
        public string GetSoMailBody()
        {
            return Execute<GetSoMailBodyRequest, GetSoMailBodyResponse>(
                r =>
                {
                },
                (server, request) => (server as IMailLinkWcfService).GetSoMailBody(request)
            ).SoMailBody;
        }

        public string GetSoMailBody(SubstitutionVariables variables)
        {
            return Execute<GetSoMailBodyWithVariablesRequest, GetSoMailBodyWithVariablesResponse>(
                r =>
                {
                    r.Variables = variables;
                },
                (server, request) => (server as IMailLinkWcfService).GetSoMailBodyWithVariables(request)
            ).SoMailBody;
        }

        /// <summary>
        /// Returns the server's IsAssociate flag for one address.
        /// </summary>
        public bool IsAssociate(string email)
        {
            return Execute<IsAssociateRequest, IsAssociateResponse>(
                r =>
                {
                    r.Email = email;
                },
                (server, request) => (server as IMailLinkWcfService).IsAssociate(request)
            ).IsAssociate;
        }

        /// <summary>
        /// Returns the task information as the XML string from TaskXml.
        /// </summary>
        public string GetTaskInfo(string Taskid)
        {
            return Execute<GetTaskInfoRequest, GetTaskInfoResponse>(
                r =>
                {
                    r.TaskId = Taskid;
                },
                (server, request) => (server as IMailLinkWcfService).GetTaskInfo(request)
            ).TaskXml;
        }

        /// <summary>
        /// The response is discarded; failures reach the caller only as exceptions from Execute.
        /// </summary>
        public void DeleteTaskInfo(string Taskid)
        {
            Execute<DeleteTaskInfoRequest, DeleteTaskInfoResponse>(
                r =>
                {
                    r.TaskId = Taskid;
                },
                (server, request) => (server as IMailLinkWcfService).DeleteTaskInfo(request)
            );
        }

        /// <summary>
        /// Rows, column definitions and batch task id are forwarded unchanged, and the response is
        /// discarded.
        /// </summary>
        public void UploadImportData(ImportLine[] rows, string[] columnDef, int batchTaskId)
        {
            Execute<UploadImportDataRequest, UploadImportDataResponse>(
                r =>
                {
                    r.rows = rows;
                    r.columnDefs = columnDef;
                    r.batchTaskId = batchTaskId;
                },
                (server, request) => (server as IMailLinkWcfService).UploadImportData(request)
            );
        }

        /// <summary>
        /// The merged document bytes come back in the out argument, and the Success flag is
        /// returned. The data is assigned even when Success is false.
        /// </summary>
        public bool CreateMergedDocument(string subject, int contactId, int personId, int documentId, int projectId, int saleId, out byte[] data)
        {
            CreateMergedDocumentResponse response = Execute<CreateMergedDocumentRequest, CreateMergedDocumentResponse>(
                delegate (CreateMergedDocumentRequest r)
                {
                    r.Subject = subject;
                    r.ContactId = contactId;
                    r.PersonId = personId;
                    r.DocumentId = documentId;
                    r.ProjectId = projectId;
                    r.SaleId = saleId;
                },
                (server, request) => (server as IMailLinkWcfService).CreateMergedDocument(request)
            );

            data = response.Data;
            return response.Success;
        }

        /// <summary>
        /// Same shape as CreateMergedDocument, but without subject, project or sale.
        /// </summary>
        public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData)
        {
            GetMergedDocumentResponse response = Execute<GetMergedDocumentRequest, GetMergedDocumentResponse>(
                delegate (GetMergedDocumentRequest r)
                {
                    r.ContactId = contactId;
                    r.PersonId = personId;
                    r.DocumentId = documentId;
                },
                (server, request) => (server as IMailLinkWcfService).GetMergedDocument(request)
            );

            mergedData = response.Data;
            return response.Success;
        }

        /// <summary>
        /// The params array lets callers list several extensions. With no arguments an empty array
        /// is sent.
        /// </summary>
        public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions)
        {
            return Execute<GetDocumentTemplatesRequest, GetDocumentTemplatesResponse>(
                r =>
                {
                    r.Extensions = extensions;
                },
                (server, request) => (server as IMailLinkWcfService).GetDocumentTemplates(request)
            ).Templates;
        }

        public void FlushPreferenceCache()
        {
            // No-op in client mode...
        }

        /// <summary>
        /// Uses an empty prepare callback and returns the dialog state.
        /// </summary>
        public CompanyDialogState GetCompanyDialogState()
        {
            return Execute<GetCompanyDialogStateRequest, GetCompanyDialogStateResponse>(
                    r =>
                    {
                    },
                    (server, request) => (server as IMailLinkWcfService).GetCompanyDialogState(request)
                ).State;
        }

        /// <summary>
        /// Returns the match the server reports for the newly created company.
        /// </summary>
        public Match CreateNewCompany(CompanyInfo company)
        {
            return Execute<CreateNewCompanyRequest, CreateNewCompanyResponse>(
                r =>
                {
                    r.NewCompany = company;
                },
                (server, request) => (server as IMailLinkWcfService).CreateNewCompany(request)
            ).CompanyCreated;
        }

        /// <summary>
        /// Forwards the list name, flatten flag and restriction unchanged and returns the server's
        /// Items.
        /// </summary>
        public ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction)
        {
            return Execute<GetMdoListRequest, GetMdoListResponse>(
                r =>
                {
                    r.List = listName;
                    r.FlattenList = flattenList;
                    r.Restriction = restriction;
                },
                (server, request) => (server as IMailLinkWcfService).GetMdoList(request)
            ).Items;
        }

        /// <summary>
        /// Goes through the IMailLinkWcfService4 contract, and the response is discarded.
        /// </summary>
        public void ReportUsageData(UsageStatReport usageStatisticReport)
        {
            Execute<ReportUsageDataRequest, ReportUsageDataResponse>(
                r =>
                {
                    r.UsageStatReport = usageStatisticReport;
                },
                (server, request) => (server as IMailLinkWcfService4).ReportUsageData(request)
            );
        }


        /// <summary>
        /// Called on the IMailLinkWcfService5 channel directly, without a cast. The server returns
        /// a stream id and a document length together with its Success flag, and both out values
        /// are assigned whatever the flag.
        /// </summary>
        public bool BeginCreateMergedDocumentEx(DocumentMergeSettings settings, out string documentStreamId, out long documentLength)
        {
            BeginCreateMergedDocumentExResponse response = Execute<BeginCreateMergedDocumentExRequest, BeginCreateMergedDocumentExResponse>(
                r =>
                {
                    r.Settings = settings;
                },
                (server, request) => server.BeginCreateMergedDocumentEx(request)
            );

            documentStreamId = response.DocumentStreamId;
            documentLength = response.DocumentLength;

            return response.Success;
        }

        /// <summary>
        /// Returns the appointment id the server maps to the UID.
        /// </summary>
        public int GetAppointmentIdFromUid(string uid)
        {
            return Execute<GetAppointmentIdFromUidRequest, GetAppointmentIdFromUidResponse>(r =>
            {
                r.UID = uid;
            }, (server, request) => server.GetAppointmentIdFromUid(request)).AppointmentId;
        }

        /// <summary>
        /// Sends the raw ICS response bytes with the responder's address and returns the server's
        /// Success flag.
        /// </summary>
        public bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData)
        {
            return Execute<AddEmailResponseToAppointmentRequest, AddEmailResponseToAppointmentResponse>(
                r =>
                {
                    r.EmailAddress = emailAddress;
                    r.IcsResponseData = icsResponseData;
                },
                (server, request) => server.AddEmailResponseToAppointment(request)
            ).Success;
        }

        /// <summary>
        /// Decoded again on every read from the features of the most recent response. Before any
        /// call it decodes null, and a later response can switch the routing.
        /// </summary>
        bool SupportsNetserverFacade { get { return MailLinkServerFeatures.DecodeString(_serverFeatures).SupportsNetserverFacade; } }

        /// <summary>
        /// Picks the WCF adapter when the last server response reports support for the facade, and
        /// the CS implementation otherwise.
        /// </summary>
        IMailLinkCustomerService GetCustomerService()
        {
            if (SupportsNetserverFacade)
                return WCF;
            return CS;
        }

        /// <summary>
        /// Each of these four customer-service operations picks its implementation anew, so
        /// consecutive calls may be routed differently if the server features change in between.
        /// </summary>
        public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            var cs = GetCustomerService();
            return cs.RegisterRequest(filterId, requestDataAsRfc822);
        }

        public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            var cs = GetCustomerService();
            return cs.AddMessage(ticketId, requestDataAsRfc822);
        }

        public ICollection<MailBox> GetMailBoxes()
        {
            var cs = GetCustomerService();
            return cs.GetMailBoxes();
        }

        public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
        {
            var cs = GetCustomerService();
            return cs.GetTicketsByTitleOrId(needle);
        }

        /// <summary>
        /// The Wcf-prefixed operations call the service directly through the IMailLinkWcfService4
        /// contract, with no routing.
        /// </summary>
        public TicketInfo2 WcfRegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            return Execute<RegisterRequestRequest, RegisterRequestResponse>(
                r =>
                {
                    r.FilterId = filterId;
                    r.RequestDataAsRfc822 = requestDataAsRfc822;
                },
                (server, request) => (server as IMailLinkWcfService4).RegisterRequest(request)
            ).TicketInfo;
        }

        public TicketInfo2 WcfAddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            return Execute<AddMessageRequest, AddMessageResponse>(
                r =>
                {
                    r.TicketId = ticketId;
                    r.RequestDataAsRfc822 = requestDataAsRfc822;
                },
                (server, request) => (server as IMailLinkWcfService4).AddMessage(request)
            ).TicketInfo;
        }

        public ICollection<MailBox> WcfGetMailBoxes()
        {
            return Execute<GetMailBoxesRequest, GetMailBoxesResponse>(
                r =>
                {
                },
                (server, request) => (server as IMailLinkWcfService4).GetMailBoxes(request)
            ).MailBoxes;
        }


        public ICollection<TicketInfo2> WcfGetTicketsByTitleOrId(string needle)
        {
            return Execute<GetTicketsByTitleOrIdRequest, GetTicketsByTitleOrIdResponse>(
                r =>
                {
                    r.Needle = needle;
                },
                (server, request) => (server as IMailLinkWcfService4).GetTicketsByTitleOrId(request)
            ).Tickets;
        }

        /// <summary>
        /// These three operations go through the IMailLinkWcfService3 contract and return the
        /// single payload field of each response.
        /// </summary>
        public ICollection<Match> GetCompanyOrPersonSuggestions(string senderEmail, string senderName)
        {
            return Execute<GetCompanyOrPersonSuggestionsRequest, GetCompanyOrPersonSuggestionsResponse>(
                delegate(GetCompanyOrPersonSuggestionsRequest request)
                {
                    request.Email = senderEmail;
                    request.SenderName = senderName;
                },
                (server, request) => (server as IMailLinkWcfService3).GetCompanyOrPersonSuggestions(request)                
            ).Items;
        }

        public CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId)
        {
            return Execute<GetCreateCompanyOrPersonDialogStateRequest, GetCreateCompanyOrPersonDialogStateResponse>(
                delegate(GetCreateCompanyOrPersonDialogStateRequest request)
                {
                    request.Email = senderEmail;
                    request.SenderName = senderName;
                    request.PersonId = personId;
                    request.CompanyId = companyId;
                },
                (server, request) => (server as IMailLinkWcfService3).GetCreateCompanyOrPersonDialogState(request)
            ).Value;
        }

        public Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo)
        {
            return Execute<UpdatePersonWithCategoriesRequest, UpdatePersonWithCategoriesResponse>(
                delegate(UpdatePersonWithCategoriesRequest request)
                {
                    request.PersonInfo = personInfo;
                },
                (server, request) => (server as IMailLinkWcfService3).UpdatePersonWithCategories(request)
            ).Value;
        }

        /// <summary>
        /// Central call path. It builds the request, makes the first attempt on the current
        /// factory, recovers once from a 401 or a CRM rejection, turns exceptions into the So*
        /// family, records the server features, and acts on the response code.
        /// </summary>
        protected virtual TResponse Execute<TRequest, TResponse>(OnPrepareRequest<TRequest> prepare, OnExecute<TRequest, TResponse> execute)
            where TRequest : MailLinkRequest, new()
            where TResponse : MailLinkResponse, new()
        {
            // Common fields are set before prepare runs, so a callback can see them and, if
            // needed, override them.
            TRequest info = new TRequest();
            info.Ticket = _siteInfo.Ticket;
            info.FileVersion = _fileVersion;
            info.AssemblyVersion = _assemblyVersion;
            info.ClientFeatures = this._clientFeatures;

            prepare(info); // Let the callback populate the remaining request data
            TResponse result;
            // Set to OK so that a path that throws leaves no meaningless value behind. Every
            // non-throwing path assigns it from InnerExecute.
            AuthenticationResult authResult = AuthenticationResult.OK;
            try
            {
                // A new channel is created for every attempt; the factory object is reused.
                authResult = InnerExecute(_factory.CreateChannel(), execute, info, out result);

                // Replace credentials, if they are no longer valid
                if (authResult == AuthenticationResult.AuthFailIIS)
                    lock (_siteInfo)
                        foreach (ChannelFactoryInfo factory in ChannelFactoryInfo.GetChannelFactories(_siteInfo))
                        {
                            // Each alternative factory for the site gets a new channel and the
                            // same request object. The first one not refused with a 401 becomes
                            // the factory for all later calls. If every one is refused, authResult
                            // stays AuthFailIIS and the check after the try block throws.
                            authResult = InnerExecute(factory.CreateChannel(), execute, info, out result);
                            if (authResult != AuthenticationResult.AuthFailIIS)
                            {
                                _factory = factory;
                                if (_siteInfo.RememberMe) // Remember even null passwords
                                {
                                    // The winning factory's login is copied into the site info and
                                    // persisted, but only when the user chose RememberMe.
                                    _siteInfo.IISUsername = factory.LoginInfo.Username;
                                    _siteInfo.IISPassword = factory.LoginInfo.Password;
                                    _siteInfo.Save();
                                }
                                break;
                            }
                        }

                // Renew ticket id, if it's out of date
                if (authResult == AuthenticationResult.AuthFailCRM)
                {
                    // RenewTicket writes the new ticket onto the pending request, so the single
                    // retry on the current factory carries it. If the retry is also rejected, the
                    // check after the try block throws.
                    if (RenewTicket(info))
                        authResult = InnerExecute(_factory.CreateChannel(), execute, info, out result);
                    else
                        throw new SoLoginCancelException(_siteInfo);
                }
            }
            catch (SoApplicationExitException ex)
            {
                // Exceptions already in the So* family are caught before the final Exception
                // clause, so they come out as their own type and are not folded into a generic
                // SoException.
                throw new SoApplicationExitException(ex);
            }
            catch (SoLoginCancelException ex)
            {
                throw new SoLoginCancelException(ex);
            }
            catch (ChannelTerminatedException ex)
            {
                // Terminated channels, unreachable endpoints and failed service activation all
                // surface as SoServerUnavailableException carrying the site info.
                throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (TimeoutException ex)
            {
                throw new SoTimeOutException("MailLinkRemoteExecute timed out!", ex);
            }
            catch (SoServerErrorException ex)
            {
                // Turns a server-reported application error into an SoException whose message
                // carries the response code and server message.
                throw new SoException(string.Format("Error '{0}' on Server: {1}", ex.Response.ResponseCode, ex.Response.Message), ex);
            }
            catch (System.ServiceModel.ServiceActivationException ex)
            {
                throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (System.ServiceModel.ActionNotSupportedException ex)
            {
                throw new SoNotSupportedException(ex);
            }
            catch (Exception ex)
            {
                // Catches everything else, including the "Unexpected communication failure" that
                // InnerExecute raises for security faults other than a 401.
                throw new SoException("General Exception", ex);
            }

            // Reached when every alternative factory returned a 401, or when the retry after
            // ticket renewal was rejected again.
            if (authResult != AuthenticationResult.OK)
                throw new SoException("General Exception");

            // Save server features
            _serverFeatures = result.ServerFeatures;

            // Version mismatch codes are passed to VersionInconsistencyHelper and the result is
            // still returned. InternalError and ApplicationError throw here, outside the try
            // block, so they reach the caller unwrapped. Any other code is returned for the caller
            // to inspect.
            switch (result.ResponseCode)
            {
                case MailLinkResponseCode.DifferentServerVersion:
                case MailLinkResponseCode.UnexpectedServerVersion:
                case MailLinkResponseCode.DifferentClientVersion:
                case MailLinkResponseCode.UnexpectedClientVersion:
                    VersionInconsistencyHelper.Handle(result);
                    break;
                case MailLinkResponseCode.InternalError:
                    throw new MLCriticalErrorException(result.Message);
                case MailLinkResponseCode.ApplicationError:
                    throw new SoServerErrorException(result);
            }

            return result;
        }

        /// <summary>
        /// Tries three ways to get a new ticket on the current factory's channel: the saved user
        /// name and password, then implicit authentication, then an interactive login. It calls the
        /// channel directly instead of Execute, so these calls carry no version or feature fields
        /// and cannot set off another renewal.
        /// </summary>
        bool RenewTicket<TRequest>(TRequest request) where TRequest : MailLinkRequest, new()
        {
            AuthenticateResponse response;
            IMailLinkWcfService server = _factory.CreateChannel();

            // The lock keeps threads that share the same site info from renewing the ticket at the
            // same time.
            lock (_siteInfo)
            {
                // Try silent authentication with saved username+password first
                if (!String.IsNullOrEmpty(_siteInfo.SoUsername))
                {
                    response = server.Authenticate(new AuthenticateRequest()
                    {
                        Username = _siteInfo.SoUsername,
                        Password = _siteInfo.SoPassword
                    });
                    // Only AuthenticationFailed and ApplicationError fall through to the next
                    // method. Any other code is taken as success and its ticket is copied.
                    switch (response.ResponseCode)
                    {
                        case MailLinkResponseCode.AuthenticationFailed:
                        case MailLinkResponseCode.ApplicationError:
                            break; // Try implicit or explicit

                        default:
                            // Update site info (ignores error codes other than OK)
                            _siteInfo.Ticket = response.Ticket;
                            request.Ticket = _siteInfo.Ticket;
                            return true;
                    }
                }

                // Try implict authentication for selected Sites
                if (!UrlHelper.GetIsOnlineUrl(_siteInfo.SiteUrl))
                {
                    response = server.AuthenticateImplicit();
                    if (response.ResponseCode == MailLinkResponseCode.OK)
                    {
                        _siteInfo.Ticket = response.Ticket;
                        request.Ticket = _siteInfo.Ticket;
                        return true;
                    }
                }

                // Have to ask end-user
                LoginHelper.Login(_siteInfo,
                    delegate(SiteInfo s, string u, string p)
                    {
                        if (!string.IsNullOrWhiteSpace(u)) // Login failed or was cancelled...
                        {
                            response = server.Authenticate(new AuthenticateRequest()
                            {
                                Username = u,
                                Password = p
                            });
                            // Unlike the silent attempt, an ApplicationError counts as success
                            // here; only AuthenticationFailed is refused.
                            if (response.ResponseCode != MailLinkResponseCode.AuthenticationFailed)
                            {
                                s.Ticket = response.Ticket;
                                return true;
                            }
                        }
                        return false;
                    }
                );
                // Whatever ticket the site info holds after the login prompt is copied onto the
                // pending request, and the method returns true.
                request.Ticket = _siteInfo.Ticket;
                return true;
            }
        }

        /// <summary>
        /// Classifies a single attempt. A response code of AuthenticationFailed becomes AuthFailCRM
        /// and any other code becomes OK. A MessageSecurityException whose inner WebException is a
        /// protocol error with HTTP status 401 becomes AuthFailIIS, and any other
        /// MessageSecurityException is rethrown as a plain Exception. Other exception types pass
        /// through unchanged to Execute's catch clauses.
        /// </summary>
        AuthenticationResult InnerExecute<TRequest, TResponse>(IMailLinkWcfService5 server, OnExecute<TRequest, TResponse> execute, TRequest request, out TResponse response)
            where TRequest : MailLinkRequest, new()
            where TResponse : MailLinkResponse
        {
            try
            {
                response = execute(server, request);
                return response.ResponseCode != MailLinkResponseCode.AuthenticationFailed
                                    ? AuthenticationResult.OK
                                    : AuthenticationResult.AuthFailCRM;
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                var webEx = ex.InnerException as WebException;
                if (webEx != null)
                {
                    var httpResponse = webEx.Response as HttpWebResponse;
                    if (webEx.Status == WebExceptionStatus.ProtocolError
                                && httpResponse != null
                                && httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // The out argument must be assigned on this path too. Execute does not
                        // read it when the result is AuthFailIIS unless a later attempt replaces
                        // it.
                        response = null;
                        ZenreTix.Mail.Log.Trace("MailLinkService returned Unauthorized.");
                        return AuthenticationResult.AuthFailIIS;
                    }
                }
                throw new Exception("Unexpected communication failure", ex);
            }
        }

        /// <summary>
        /// The string is stored as given and takes effect with the next request that Execute
        /// builds.
        /// </summary>
        public void SetClientFeatures(string features)
        {
            _clientFeatures = features;
        }

        /// <summary>
        /// Returns the raw string from the most recent response, or null if no call has completed
        /// yet.
        /// </summary>
        public string GetServerFeatures()
        {
          return _serverFeatures;
        }
    }
}
