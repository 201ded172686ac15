/*
 * Declares the contract between the client and the mail link service: data-contract enums, the
 * versioned service interfaces, the ready delegate and the preference key names. The service
 * interfaces form a chain in which each version inherits every earlier one, so an
 * IMailLinkService5 object can be passed to code written against IMailLinkService.
 * IMailLinkCustomerService joins the chain at version 4, while ICustomerService stands apart from
 * it. Alias names in the enums add no new values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;
using ZenreTix.MailLink.MailLink2;
using System.IO;
using System.Xml.Serialization;

namespace ZenreTix.MailLink.Core
{
	#region Enums
	
	//THIS INFORMATION IS FROM MSDN:
	//Warning:
	//When using an enumeration type with the DataContractSerializer, you must decorate the enumeration with the DataContractAttribute and the EnumMemberAttribute to specify which members to serialize. In addition, you should specify default values for all members of the enumeration in case a member is missing from the XML. For more information, see Specifying Default Values for Data Contracts.
	
	//DataContractSerializer does not allow you to serialize an enum item without adding the DataContractAttribute and the EnumMemberAttribute.

	//http://msdn.microsoft.com/en-us/library/ms729813.aspx

	[DataContract(Namespace = MailLinkHelper.ServiceNamespace)]
	public enum ItemType : int
	{
		/// <summary>
		/// The DataContractSerializer writes the member name rather than the number, so the
		/// explicit numbers matter only where values are cast to or from int.
		/// </summary>
		[EnumMember]
		Email = 0,
		[EnumMember]
		Task = 1,
		[EnumMember]
		DocumentTemplate = 2,
		[EnumMember]
		VisibleFor = 3,

		// The mail document types (first class objects), under the name the client uses. No
		// [EnumMember], so the wire keeps one name per value.
		FirstClassObject = Email,
	}
	
	[DataContract(Namespace = MailLinkHelper.ServiceNamespace)]
	public enum MatchType : int
	{
		/// <summary>
		/// Contact is 0, which is default(MatchType), so a MatchType field that was never set reads
		/// as Contact.
		/// </summary>
		[EnumMember]
		Contact = 0,
		[EnumMember]
		Person = 1,
		[EnumMember]
		Sale = 2,
		[EnumMember]
		Project = 3,
		[EnumMember]
		Template = 4,
		[EnumMember]
		Selection = 5,
		[EnumMember]
		UserGroup = 6,
		[EnumMember]
		User = 7,
		[EnumMember]
		ContactAndPerson = 8,
		[EnumMember]
		ContactOnly = 9,
		[EnumMember]
		EmailTemplate = 10,
		/// <summary>
		/// The highest value is 11. An int such as 12 cast to MatchType matches no marked member,
		/// and the serializer cannot write it.
		/// </summary>
		[EnumMember]
		DocumentTemplateLanguage = 11,

		// Other names callers use for the members above. They carry no [EnumMember], so the
		// wire keeps one name per value.
		Company = ContactOnly,
		/// <summary>
		/// Company is 9 and Associate is 7, so MatchType.Company == MatchType.ContactOnly is true.
		/// A switch cannot list both names as case labels, because duplicate constants fail to
		/// compile.
		/// </summary>
		Associate = User,
		DocTemplateLanguage = DocumentTemplateLanguage,
		/// <summary>
		/// DocTemplatePredefined is 10, the same as EmailTemplate. ToString on 10 may give either
		/// name, so compare the values, not their names.
		/// </summary>
		DocTemplatePredefined = EmailTemplate,
	}
	
	[DataContract(Namespace = MailLinkHelper.ServiceNamespace)]
	public enum MdoType : int
	{
		[EnumMember]
		History = 0,
		[EnumMember]
		Item = 1,
		[EnumMember]
		Group = 2,
		[EnumMember]
		Separator = 3,

		// Other names callers use; no [EnumMember], as above.
		Project = Group,
		/// <summary>
		/// Doctype and Association both equal Item (1), and Project equals Group (2). A test for
		/// Item also matches values set through either alias.
		/// </summary>
		Doctype = Item,
		Association = Item,
	}

	#endregion

	#region Interfaces

	/// <summary>
	/// The handler receives the service that became ready, so one handler can serve several service
	/// instances.
	/// </summary>
	public delegate void ServiceReadyHandler(IMailLinkService service);

	public interface IMailLinkService
	{
		event ServiceReadyHandler ServiceReady;

		bool IsReady();

		//1.0 methods

		void Hello();
		/// <summary>
		/// Both sign-ins report success as a bool and hand out the ticket id through an out
		/// parameter; the implicit one takes no credentials.
		/// </summary>
		bool Authenticate(string username, string password, out string TicketId);
		bool AuthenticateImplicit(out string TicketId);
		string GetConfiguration(string option);
		ICollection<Match> GetMatchesByType(MatchType type, string searchName, string restrictionId);
		ICollection<Match> GetHistoryMatchesByType(MatchType type, string restrictionId);
		ICollection<Match> GetItems(ItemType type);
		ICollection<Match> LookupPerson(string senderEmail, string senderName);
		ServerInfo GetServerInfo();
		DocumentDialogState GetDocumentDialogState(string senderEmail, string senderName, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query);
		NewDocumentDialogState GetNewDocumentDialogState(int templateId);
		DocumentArchivedState GetDocumentArchivedState(string uniqueEmailId);
		ContactDialogState GetContactDialogState(string senderEmail, string senderName);
		CompanyDialogState GetCompanyDialogState();
		Match CreateNewCompany(CompanyInfo company);
		TaskDialogState GetTaskDialogState(string senderEmail, string senderName, string uniqueEmailId);
		ArchiveTaskResult ArchiveTask(ArchiveTaskData data);
		/// <summary>
		/// Upload order: BeginWriteDocumentStream hands out a stream id. Each
		/// WriteDocumentStreamPart takes that id, a byte position and a chunk, and
		/// EndWriteDocumentStream takes the id together with the DocumentInfo. For example, 2500
		/// bytes sent in 1000-byte parts use positions 0, 1000 and 2000.
		/// </summary>
		bool BeginWriteDocumentStream(long estimatedLength, out string documentStreamId);
		bool WriteDocumentStreamPart(string documentStreamId, long position, byte[] data);
		EndWriteDocumentStreamResult EndWriteDocumentStream(string documentIdentfier, DocumentInfo docInfo);
		/// <summary>
		/// Reading mirrors writing: a stream id and metadata are obtained by document id, parts are
		/// requested by position and length through an out array, and the id is then passed to
		/// EndReadDocumentStream.
		/// </summary>
		bool BeginReadDocumentStream(int documentId, out string documentStreamId, out DocumentMetadataInfo metadata);
		bool ReadDocumentStreamPart(string documentStreamId, long position, int length, out byte[] data);
		bool EndReadDocumentStream(string doucmentStreamId);
		int UpdateDocument(int DocumentId, DocumentUpdateInfo update);
		Match UpdatePersonInfo(PersonUpdateInfo personInfo);
		ContactInfo GetContact(int contactId);
		string SubstituteTemplateVariables(TemplateVariablesInfo info);
		ICollection<Match> GetEmailForType(MatchType type, Match searchCriteria, bool getAllEmails);
		ICollection<AttachmentInfo> GetDocumentsForType(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate);
		ICollection<PreferenceValue> GetUserPreferences();
		ICollection<PreferenceValue> SetUserPreferences(ICollection<PreferenceValue> preferences);
		string GetSoMailBody();
		string GetSoMailBody(SubstitutionVariables variables);
		bool IsAssociate(string email);
		ICollection<MdoItem> GetMdoList(string listName, bool flattenList, string restriction);
		string GetTaskInfo(string TaskId);
		void DeleteTaskInfo(string TaskId);
		void UploadImportData(ImportLine[] rows, string[] columnDefs, int batchTaskId);
		bool CreateMergedDocument(string subject, int contactId, int personId, int documentId, int projectId, int saleId, out byte[] data);
		bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] mergedData);
		/// <summary>
		/// With params, a call with no arguments passes an empty array, and a call with two
		/// extensions passes a two-element array.
		/// </summary>
		DocumentTemplateInfo[] GetDocumentTemplates(params string[] extensions);
		void FlushPreferenceCache();
	}

	//2.0 methods

	public interface IMailLinkService2 : IMailLinkService
	{
		/// <summary>
		/// The client's features are sent and the server's are read back as plain strings; the
		/// interface does not fix their format.
		/// </summary>
		void SetClientFeatures(string features);
		string GetServerFeatures();
	}

	//3.0 methods

	public interface IMailLinkService3 : IMailLinkService2, IMailLinkService
	{
		ICollection<Match> GetCompanyOrPersonSuggestions(string email, string senderName);
		CreateCompanyOrPersonDialogState GetCreateCompanyOrPersonDialogState(string senderEmail, string senderName, int personId, int companyId);
		Match UpdatePersonWithCategories(PersonWithCategoriesInfo personInfo);
	}

	public interface ICustomerService
	{
		TicketInfo RegisterRequest(int filterId, byte[] requestDataAsRfc822);

		TicketInfo AddMessage(int ticketId, byte[] requestDataAsRfc822);

		ICollection<MailBox> GetMailBoxes();

		ICollection<TicketInfo> GetTicketsByTitleOrId(string needle);

		ArchiveRequestDialogState GetArchiveRequestDialogState(string tag);

		/// <summary>
		/// Obsolete has no error flag here, so calls still compile, with a warning.
		/// </summary>
		[Obsolete()]
		bool HasRight(CustomerRight right);

		ICollection<Match> LookupPerson(string senderEmail, string senderName);
	}

	//4.0 methods

	[DataContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
	public enum CustomerRight : int
	{
		/// <summary>
		/// Unlike the other enums, this contract names its own namespace string, so its wire name
		/// is qualified apart from them.
		/// </summary>
		[EnumMember]
		AddMessage = 0,
		[EnumMember]
		AddRequest = 1,

		// Other names callers use; no [EnumMember], as above.
		Customer = AddMessage,
		OnlyWebPage = AddRequest,
	}

	public interface IMailLinkCustomerService
	{
		TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822);

		TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822);

		ICollection<MailBox> GetMailBoxes();

		ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle);
	}
	
	/// <summary>
	/// Relisting bases that IMailLinkService3 already brings adds no members.
	/// </summary>
	public interface IMailLinkService4 : IMailLinkCustomerService, IMailLinkService3, IMailLinkService2, IMailLinkService
	{
		void ReportUsageData(UsageStatReport usageStatisticReport);
	}

	//5.0 methods

	public interface IMailLinkService5 : IMailLinkService4, IMailLinkCustomerService, IMailLinkService3, IMailLinkService2, IMailLinkService
	{
		/// <summary>
		/// Unlike CreateMergedDocument, which returns the bytes in one array, this hands back a
		/// document stream id and the total length through out parameters.
		/// </summary>
		bool BeginCreateMergedDocumentEx(DocumentMergeSettings documentMergeSettings, out string documentStreamId, out long documentLength);

		int GetAppointmentIdFromUid(string uid);

		bool AddEmailResponseToAppointment(string emailAddress, byte[] icsResponseData);
	}


	#endregion

	#region Helpers
	/// <summary>
	/// These are const strings, so their values are compiled into every caller, and changing one
	/// means rebuilding the callers.
	/// </summary>
	public static class PreferenceKeys
	{
		#region preference keys for version 2.4

		public const string DefaultDocumentType = "DefaultDocumentType";
		public const string ShowConfirmationDialog = "ShowConfirmationDialog";
		public const string ArchiveMailSentFromZenreTix = "ArchiveMailSentFromZenreTix";
		public const string ArchiveMailSentFromMailClient = "ArchiveMailSentFromMailClient";
		public const string ArchiveMailToAssociates = "ArchiveMailToAssociates";
		public const string ArchiveRepliesFromZenreTix = "ArchiveRepliesFromZenreTix";
		public const string ArchiveForwardsFromZenreTix = "ArchiveForwardsFromZenreTix";
		public const string ArchiveAppointmentsFromZenreTix = "ArchiveAppointmentsFromZenreTix";
		public const string ArchiveDocumentsFromZenreTix = "ArchiveDocumentsFromZenreTix";
		public const string DefaultIncomingEmailTypeID = "DefaultIncomingEmailTypeID";
		public const string DefaultOutgoingEmailTypeID = "DefaultOutgoingEmailTypeID";
		public const string DeleteAfterArchive = "DeleteAfterArchive";
		public const string CloseAfterArchive = "CloseAfterArchive";
		public const string ShowAllTemplates = "ShowAllTemplates";
		public const string WarnAboutLargeAttachments = "WarnAboutLargeAttachments";
		/// <summary>
		/// The stored key is "LargeAttachmentTreshold", not the field's name; only the string value
		/// is stored and compared.
		/// </summary>
		public const string LargeAttachmentWarningTreshold = "LargeAttachmentTreshold";
		public const string UseSoMailBody = "UseSoMailBody";
		public const string UseSoProtocolIntegration = "UseSoProtocolIntegration";
		public const string SoAppointmentArchivedExecuteCommand = "SoAppointmentArchivedExecuteCommand";
		public const string SoDocumentArchivedExecuteCommand = "SoDocumentArchivedExecuteCommand";
		public const string DefaultTaskTypeID = "DefaultTaskTypeID";
		public const string IsUsingSynchronizer = "IsUsingSynchronizer";
		public const string CreateUpdateAppointmentsInSO = "CreateUpdateAppointmentsInSO";
		public const string SundayFirstDay = "SundayFirstDay";

		#endregion
	}
	#endregion
}
