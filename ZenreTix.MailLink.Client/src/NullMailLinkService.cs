/*
 * Implements IMailLinkService5 with no backend. The readiness, greeting, authentication,
 * configuration, server info and feature calls return fixed neutral values, and every other method
 * throws SoNotConfiguredException. Because IsReady reports true, callers go ahead and call it.
 * They must then handle that exception instead of null or empty results.
 */
using System.Collections.Generic;

using ZenreTix.Mail;
using ZenreTix.MailLink.Core;
using DocumentInfo = ZenreTix.MailLink.Core.DocumentInfo;
using ZenreTix.MailLink.Exceptions;

namespace ZenreTix.MailLink.Client
{
	public class NullMailLinkService : IMailLinkService5
	{
		public bool IsReady()
		{
			return true;
		}

		public void Hello()
		{
		}

		/// <summary>
		/// Login never succeeds, and TicketId comes back as an empty string rather than null.
		/// </summary>
		public bool Authenticate(string username, string password, out string TicketId)
		{
			TicketId = "";
			return false;
		}

		public bool AuthenticateImplicit(out string TicketId)
		{
			TicketId = "";
			return false;
		}

		/// <summary>
		/// Returns the empty string for every option, whether or not it exists.
		/// </summary>
		public string GetConfiguration(string option)
		{
			return string.Empty;
		}

		/// <summary>
		/// Lookups throw rather than return empty collections, so a caller can tell "no matches"
		/// apart from "no service".
		/// </summary>
		public ICollection<Match> GetMatchesByType(MatchType type, string searchName, string restrictionId)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<Match> GetItems(ItemType type)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// Dialog-state requests throw before any argument is examined.
		/// </summary>
		public DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
		{
			throw new SoNotConfiguredException();
		}

		public NewDocumentDialogState GetNewDocumentDialogState(int TemplateId)
		{
			throw new SoNotConfiguredException();
		}

		public DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId)
		{
			throw new SoNotConfiguredException();
		}

		public ContactDialogState GetContactDialogState(string senderEmail, string senderName)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// The stream protocol fails at its first step, so no stream id is ever issued and the
		/// write and end calls have nothing valid to act on.
		/// </summary>
		public bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId)
		{
			throw new SoNotConfiguredException();
		}

		public bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data)
		{
			throw new SoNotConfiguredException();
		}

		public EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo)
		{
			throw new SoNotConfiguredException();
		}

		public bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata)
		{
			throw new SoNotConfiguredException();
		}

		public bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data)
		{
			throw new SoNotConfiguredException();
		}

		public bool EndReadDocumentStream(string doucmentStreamId)
		{
			throw new SoNotConfiguredException();
		}

		public int UpdateDocument(int documentId, DocumentUpdateInfo update)
		{
			throw new SoNotConfiguredException();
		}

		public Match UpdatePersonInfo(PersonUpdateInfo personInfo)
		{
			throw new SoNotConfiguredException();
		}

		public ContactInfo GetContact(int contactId)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, System.DateTime startDate, System.DateTime endDate)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// Throws even when no extensions are passed.
		/// </summary>
		public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions)
		{
			throw new SoNotConfiguredException();
		}

		public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<PreferenceValue> GetUserPreferences()
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences)
		{
			throw new SoNotConfiguredException();
		}

		public TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId)
		{
			throw new SoNotConfiguredException();
		}

		public ArchiveTaskResult ArchiveTask(ArchiveTaskData data)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<Match> LookupPerson(string senderEmail, string senderName)
		{
			throw new SoNotConfiguredException();
		}

		public string GetSoMailBody()
		{
			throw new SoNotConfiguredException();
		}

		public string GetSoMailBody(SubstitutionVariables variables)
		{
			throw new SoNotConfiguredException();
		}

		public bool IsAssociate(string email)
		{
			throw new SoNotConfiguredException();
		}

		public string GetTaskInfo(string TaskId)
		{
			throw new SoNotConfiguredException();
		}

		public void DeleteTaskInfo(string TaskId)
		{
			throw new SoNotConfiguredException();
		}

		public bool CreateMergedDocument(string subject, int ContactId, int PersonId, int DocumentId, int ProjectId, int SaleId, out byte[] Data)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// Throws even though it returns nothing, unlike Hello and SetClientFeatures, which do
		/// nothing.
		/// </summary>
		public void FlushPreferenceCache()
		{
			throw new SoNotConfiguredException();
		}

		public CompanyDialogState GetCompanyDialogState()
		{
			throw new SoNotConfiguredException();
		}

		public Match CreateNewCompany(CompanyInfo company)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction)
		{
			throw new SoNotConfiguredException();
		}

		public void UploadImportData(ImportLine[] rows, string[] columnDef, int batchTaskId)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// Never raised by this class, so handlers added here are never called.
		/// </summary>
		public event ServiceReadyHandler ServiceReady;

		/// <summary>
		/// Returns null rather than throwing, so callers must check for null.
		/// </summary>
		public ServerInfo GetServerInfo()
		{
			return null;
		}

		public int GetAppointmentIdFromUid(string uid)
		{
			throw new SoNotConfiguredException();
		}

		public bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData)
		{
			throw new SoNotConfiguredException();
		}

		public void SetClientFeatures(string features)
		{
		}

		/// <summary>
		/// Returns null, whereas GetConfiguration returns the empty string.
		/// </summary>
		public string GetServerFeatures()
		{
			return null;
		}

		public ICollection<Match> GetCompanyOrPersonSuggestions(string email, string senderName)
		{
			throw new SoNotConfiguredException();
		}

		public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData)
		{
			throw new SoNotConfiguredException();
		}

		public CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId)
		{
			throw new SoNotConfiguredException();
		}

		public Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// The ticket calls throw like the rest.
		/// </summary>
		public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
		{
			throw new SoNotConfiguredException();
		}

		public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<MailBox> GetMailBoxes()
		{
			throw new SoNotConfiguredException();
		}

		public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
		{
			throw new SoNotConfiguredException();
		}

		public ArchiveRequestDialogState GetArchiveRequestDialogState(string tag)
		{
			throw new SoNotConfiguredException();
		}

		/// <summary>
		/// Usage reporting throws too, so callers that send statistics must catch the exception.
		/// </summary>
		public void ReportUsageData(UsageStatReport usageStatisticReport)
		{
			throw new SoNotConfiguredException();
		}

		public bool BeginCreateMergedDocumentEx(DocumentMergeSettings settings, out string documentStreamId, out long documentLength)
		{
			throw new SoNotConfiguredException();
		}
	}
}
