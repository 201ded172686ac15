/*
 * Stands in for the mail link service when the server side is switched off. The start-up and
 * handshake members answer without error: readiness is reported, the authenticate calls fail
 * quietly, and configuration and feature queries return empty string or null. Every member that
 * would fetch, store or change data throws SoServerDeactivatedException instead. A caller
 * therefore gets through start-up and learns of the deactivation at its first data call, where it
 * must catch that exception.
 */
using System;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// MailLinkFactory returns this when tenant status asks for a disconnect, or when the site's
    /// client type is neither Remote nor Local; the class keeps no fields apart from the
    /// ServiceReady event.
    /// </summary>
    class DeactivedMailLinkService : IMailLinkService5
    {
        /// <summary>
        /// Returns true without any check, so readiness gating lets callers through; the
        /// deactivation only shows up as an exception from the data members below.
        /// </summary>
        public bool IsReady(){ return true; }
        public void Hello(){}
        /// <summary>
        /// Login fails without throwing: TicketId must be assigned before a normal return, so it
        /// gets an empty string, and the false result is the only signal the caller receives.
        /// </summary>
        public bool Authenticate(string username, string password, out string TicketId){
            TicketId = "";
            return false;
        }
        /// <summary>
        /// Behaves like Authenticate: implicit login never succeeds, and the empty ticket keeps
        /// callers from reading null.
        /// </summary>
        public bool AuthenticateImplicit(out string TicketId){
            TicketId = "";
            return false;
        }
        /// <summary>
        /// Returns an empty string for any option name instead of throwing, so configuration
        /// lookups made at start-up succeed with no value.
        /// </summary>
        public string GetConfiguration(string option){
            return string.Empty;
        }
        /// <summary>
        /// From here on, each query throws SoServerDeactivatedException rather than returning an
        /// empty collection, so a caller cannot mistake a switched-off server for a search with no
        /// hits.
        /// </summary>
        public ICollection<Match> GetMatchesByType(MatchType type, string searchName, string restrictionId){
            throw new SoServerDeactivatedException();
        }
        public ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId){
            throw new SoServerDeactivatedException();
        }
        public ICollection<Match> GetItems(ItemType type){
            throw new SoServerDeactivatedException();
        }
        public DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
        {
            throw new SoServerDeactivatedException();
        }

        public NewDocumentDialogState GetNewDocumentDialogState(int TemplateId)
        {
            throw new SoServerDeactivatedException();
        }

        public DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId)
        {
            throw new SoServerDeactivatedException();
        }


        public ContactDialogState GetContactDialogState(string senderEmail, string senderName)
        {
            throw new SoServerDeactivatedException();
        }


        /// <summary>
        /// The write-stream sequence (Begin, WritePart, End) fails at its first step, so this
        /// service never issues a stream id for the later steps to use.
        /// </summary>
        public bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId)
        {
            throw new SoServerDeactivatedException();
        }

        public bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data)
        {
            throw new SoServerDeactivatedException();
        }

        public EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// The method leaves through the exception, so documentStreamId and metadata are never
        /// assigned; C# allows this because out parameters need assigning only on a normal return.
        /// </summary>
        public bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata)
        {
            throw new SoServerDeactivatedException();
        }

        public bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data)
        {
            throw new SoServerDeactivatedException();
        }

        public bool EndReadDocumentStream(string doucmentStreamId)
        {
            throw new SoServerDeactivatedException();
        }

        public int UpdateDocument(int documentId, DocumentUpdateInfo update)
        {
            throw new SoServerDeactivatedException();
        }

        public ContactInfo GetContact(int contactId)
        {
            throw new SoServerDeactivatedException();
        }

        public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
        {
            throw new SoServerDeactivatedException();
        }


        /// <summary>
        /// Preference reads and writes throw as well; there is no local fallback store here.
        /// </summary>
        public ICollection<PreferenceValue> GetUserPreferences()
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Declared because the interface requires it, but this class never raises it, so handlers
        /// attached here are not called by this class.
        /// </summary>
        public event ServiceReadyHandler ServiceReady;
        /// <summary>
        /// Returns null rather than throwing, so callers reading server details from this service
        /// must handle null.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            return null;
        }

        public Match UpdatePersonInfo(PersonUpdateInfo personInfo)
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails)
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate)
        {
            throw new SoServerDeactivatedException();
        }

        public TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId)
        {
            throw new SoServerDeactivatedException();
        }

        public ArchiveTaskResult ArchiveTask(ArchiveTaskData data)
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<Match> LookupPerson(string senderEmail, string senderName)
        {
            throw new SoServerDeactivatedException();
        }


        /// <summary>
        /// Both overloads throw, with or without substitution variables.
        /// </summary>
        public string GetSoMailBody()
        {
            throw new SoServerDeactivatedException();
        }


        public string GetSoMailBody(SubstitutionVariables variables)
        {
            throw new SoServerDeactivatedException();
        }


        public bool IsAssociate(string email)
        {
            throw new SoServerDeactivatedException();
        }


        public string GetTaskInfo(string TaskId)
        {
            throw new SoServerDeactivatedException();
        }


        public void DeleteTaskInfo(string TaskId)
        {
            throw new SoServerDeactivatedException();
        }


        /// <summary>
        /// Throws before Data is set; as with every throwing member that has out parameters,
        /// nothing is passed back through them.
        /// </summary>
        public bool CreateMergedDocument(string subject, int ContactId, int PersonId, int DocumentId, int ProjectId, int SaleId, out byte[] Data)
        {
            throw new SoServerDeactivatedException();
        }


        public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Throws regardless of how many extensions are passed, including none.
        /// </summary>
        public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions)
        {
            throw new SoServerDeactivatedException();
        }


        public void FlushPreferenceCache()
        {
            throw new SoServerDeactivatedException();
        }



        public CompanyDialogState GetCompanyDialogState()
        {
            throw new SoServerDeactivatedException();
        }

        public Match CreateNewCompany(CompanyInfo company)
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction)
        {
            throw new SoServerDeactivatedException();
        }

        public void UploadImportData(ImportLine[] rows, string[] columnDef, int batchTaskId)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Accepts and discards the client feature string, so the client's announcement of its
        /// features does not fail.
        /// </summary>
        public void SetClientFeatures(string features)
        {
        }

        /// <summary>
        /// Returns null, not an empty string; if this is passed to
        /// MailLinkServerFeatures.DecodeString, null is read as empty and gives no features.
        /// </summary>
        public string GetServerFeatures()
        {
            return null;
        }

        public ICollection<Match> GetCompanyOrPersonSuggestions(string email, string senderName)
        {
            throw new SoServerDeactivatedException();
        }

        public CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId)
        {
            throw new SoServerDeactivatedException();
        }

        public Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Registering a request and adding a message both throw, so the RFC 822 bytes are never
        /// sent.
        /// </summary>
        public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            throw new SoServerDeactivatedException();
        }

        public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<MailBox> GetMailBoxes()
        {
            throw new SoServerDeactivatedException();
        }

        public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
        {
            throw new SoServerDeactivatedException();
        }


        public ArchiveRequestDialogState GetArchiveRequestDialogState(string tag)
        {
            throw new SoServerDeactivatedException();
        }

        public void ReportUsageData(UsageStatReport usageStatisticReport)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Throws before documentStreamId or documentLength is assigned, so no merge stream is
        /// started.
        /// </summary>
        public bool BeginCreateMergedDocumentEx(DocumentMergeSettings settings, out string documentStreamId, out long documentLength)
        {
            throw new SoServerDeactivatedException();
        }

        public int GetAppointmentIdFromUid(string uid)
        {
            throw new SoServerDeactivatedException();
        }

        /// <summary>
        /// Appointment lookups and ICS response handling end the throwing members; every data path
        /// of this class stops here.
        /// </summary>
        public bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData)
        {
            throw new SoServerDeactivatedException();
        }
    }
}
