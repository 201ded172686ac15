/*
 * Defines the WCF contracts for the mail link service as a chain of interfaces: each numbered
 * version inherits every operation of the one before it and adds a few more, so a class
 * implementing IMailLinkWcfService5 serves the full set. All versions share one XML namespace but
 * carry distinct Name and ConfigurationName values, letting each be exposed and configured as its
 * own endpoint. Alongside them sit data-contract enums describing import results, string constants
 * for feature names and well-known keys, and two delegate types for authentication and restart
 * events.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ZenreTix.MailLink
{
	/// <summary>
	/// Base contract; every operation here except AuthenticateImplicit takes a single MailLink2
	/// request message and returns a matching response message, so adding data means changing those
	/// message types rather than the operation signatures.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[ServiceContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", Name = "MailLink", ConfigurationName = "MailLinkService")]
	public interface IMailLinkWcfService
	{
		[OperationContract]
		MailLink2.HelloResponse Hello(MailLink2.HelloRequest request);

		[OperationContract]
		MailLink2.AuthenticateResponse Authenticate(MailLink2.AuthenticateRequest request);

		/// <summary>
		/// Unlike Authenticate, this operation has no request parameter, so whatever it uses to
		/// identify the caller cannot come from the message body.
		/// </summary>
		[OperationContract]
		MailLink2.AuthenticateResponse AuthenticateImplicit();

		[OperationContract]
		MailLink2.GetConfigurationResponse GetConfiguration(MailLink2.GetConfigurationRequest request);

		[OperationContract]
		MailLink2.GetMatchesByTypeResponse GetMatchesByType(MailLink2.GetMatchesByTypeRequest request);

		[OperationContract]
		MailLink2.GetHistoryMatchesByTypeResponse GetHistoryMatchesByType(MailLink2.GetHistoryMatchesByTypeRequest request);

		[OperationContract]
		MailLink2.GetItemsResponse GetItems(MailLink2.GetItemsRequest request);

		[OperationContract]
		MailLink2.GetDocumentDialogStateResponse GetDocumentDialogState(MailLink2.GetDocumentDialogStateRequest request);

		[OperationContract]
		MailLink2.GetNewDocumentDialogStateResponse GetNewDocumentDialogState(MailLink2.GetNewDocumentDialogStateRequest request);

		[OperationContract]
		MailLink2.GetDocumentArchivedStateResponse GetDocumentArchivedState(MailLink2.GetDocumentArchivedStateRequest request);

		[OperationContract]
		MailLink2.GetContactDialogStateResponse GetContactDialogState(MailLink2.GetContactDialogStateRequest request);

		[OperationContract]
		MailLink2.GetCompanyDialogStateResponse GetCompanyDialogState(MailLink2.GetCompanyDialogStateRequest request);

		[OperationContract]
		MailLink2.CreateNewCompanyResponse CreateNewCompany(MailLink2.CreateNewCompanyRequest request);

		/// <summary>
		/// Begin, Part and End are separate operations, and nothing in the contract ties them
		/// together or enforces their order; any link between calls has to come from data in the
		/// request and response messages.
		/// </summary>
		[OperationContract]
		MailLink2.BeginWriteDocumentStreamResponse BeginWriteDocumentStream(MailLink2.BeginWriteDocumentStreamRequest request);

		[OperationContract]
		MailLink2.WriteDocumentStreamPartResponse WriteDocumentStreamPart(MailLink2.WriteDocumentStreamPartRequest request);

		[OperationContract]
		MailLink2.EndWriteDocumentStreamResponse EndWriteDocumentStream(MailLink2.EndWriteDocumentStreamRequest request);

		/// <summary>
		/// Reading mirrors the write sequence above, again as three independent operations with no
		/// order enforced by the contract.
		/// </summary>
		[OperationContract]
		MailLink2.BeginReadDocumentStreamResponse BeginReadDocumentStream(MailLink2.BeginReadDocumentStreamRequest request);

		[OperationContract]
		MailLink2.ReadDocumentStreamPartResponse ReadDocumentStreamPart(MailLink2.ReadDocumentStreamPartRequest request);

		[OperationContract]
		MailLink2.EndReadDocumentStreamResponse EndReadDocumentStream(MailLink2.EndReadDocumentStreamRequest request);

		[OperationContract]
		MailLink2.GetUserPreferencesResponse GetUserPreferences(MailLink2.GetUserPreferencesRequest request);

		[OperationContract]
		MailLink2.SetUserPreferencesResponse SetUserPreferences(MailLink2.SetUserPreferencesRequest request);

		[OperationContract]
		MailLink2.GetServerInfoResponse GetServerInfo(MailLink2.GetServerInfoRequest request);

		[OperationContract]
		MailLink2.UpdatePersonInfoResponse UpdatePersonInfo(MailLink2.UpdatePersonInfoRequest request);

		[OperationContract]
		MailLink2.GetEmailForTypeResponse GetEmailForType(MailLink2.GetEmailForTypeRequest request);

		[OperationContract]
		MailLink2.GetDocumentsForTypeResponse GetDocumentsForType(MailLink2.GetDocumentsForTypeRequest request);

		[OperationContract]
		MailLink2.GetTaskDialogStateResponse GetTaskDialogState(MailLink2.GetTaskDialogStateRequest request);

		[OperationContract]
		MailLink2.ArchiveTaskResponse ArchiveTask(MailLink2.ArchiveTaskRequest request);

		[OperationContract]
		MailLink2.LookupPersonResponse LookupPerson(MailLink2.LookupPersonRequest request);

		[OperationContract]
		MailLink2.GetSoMailBodyResponse GetSoMailBody(MailLink2.GetSoMailBodyRequest request);

		[OperationContract]
		MailLink2.GetSoMailBodyWithVariablesResponse GetSoMailBodyWithVariables(MailLink2.GetSoMailBodyWithVariablesRequest request);

		[OperationContract]
		MailLink2.GetTaskInfoResponse GetTaskInfo(MailLink2.GetTaskInfoRequest request);

		[OperationContract]
		MailLink2.DeleteTaskInfoResponse DeleteTaskInfo(MailLink2.DeleteTaskInfoRequest request);

		[OperationContract]
		MailLink2.CreateMergedDocumentResponse CreateMergedDocument(MailLink2.CreateMergedDocumentRequest request);

		[OperationContract]
		MailLink2.GetMergedDocumentResponse GetMergedDocument(MailLink2.GetMergedDocumentRequest request);

		[OperationContract]
		MailLink2.GetDocumentTemplatesResponse GetDocumentTemplates(MailLink2.GetDocumentTemplatesRequest request);

		[OperationContract]
		MailLink2.IsAssociateResponse IsAssociate(MailLink2.IsAssociateRequest request);

		[OperationContract]
		MailLink2.UpdateDocumentResponse UpdateDocument(MailLink2.UpdateDocumentRequest request);

		[OperationContract]
		MailLink2.GetContactResponse GetContact(MailLink2.GetContactRequest request);

		[OperationContract]
		MailLink2.SubstituteTemplateVariablesResponse SubstituteTemplateVariables(MailLink2.SubstituteTemplateVariablesRequest request);

		[OperationContract]
		MailLink2.UploadImportDataResponse UploadImportData(MailLink2.UploadImportDataRequest request);

		[OperationContract]
		MailLink2.GetMdoListResponse GetMdoList(MailLink2.GetMdoListRequest request);
	}

	/// <summary>
	/// Inherits every base operation, so this endpoint serves the old calls under the name
	/// MailLink3 plus the three added here; ConfigurationName must match the service configuration
	/// entry for this version.
	/// </summary>
	[ServiceContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", Name = "MailLink3", ConfigurationName = "MailLinkService3")]
	public interface IMailLinkWcfService3 : IMailLinkWcfService
	{
		/// <summary>
		/// The added operations in this version name their parameter req rather than request, which
		/// matters only to callers that pass arguments by name.
		/// </summary>
		[OperationContract]
		MailLink2.GetCompanyOrPersonSuggestionsResponse GetCompanyOrPersonSuggestions(MailLink2.GetCompanyOrPersonSuggestionsRequest req);

		[OperationContract]
		MailLink2.GetCreateCompanyOrPersonDialogStateResponse GetCreateCompanyOrPersonDialogState(MailLink2.GetCreateCompanyOrPersonDialogStateRequest req);

		[OperationContract]
		MailLink2.UpdatePersonWithCategoriesResponse UpdatePersonWithCategories(MailLink2.UpdatePersonWithCategoriesRequest req);
	}

	/// <summary>
	/// Version 4 includes everything from versions 3 and 1 through inheritance, then adds mailbox,
	/// ticket and usage-reporting operations.
	/// </summary>
	[ServiceContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", Name = "MailLink4", ConfigurationName = "MailLinkService4")]
	public interface IMailLinkWcfService4 : IMailLinkWcfService3
	{
		[OperationContract]
		MailLink2.RegisterRequestResponse RegisterRequest(MailLink2.RegisterRequestRequest request);

		[OperationContract]
		MailLink2.AddMessageResponse AddMessage(MailLink2.AddMessageRequest request);

		[OperationContract]
		MailLink2.GetMailBoxesResponse GetMailBoxes(MailLink2.GetMailBoxesRequest request);

		[OperationContract]
		MailLink2.GetTicketsByTitleOrIdResponse GetTicketsByTitleOrId(MailLink2.GetTicketsByTitleOrIdRequest request);

		[OperationContract]
		MailLink2.ReportUsageDataResponse ReportUsageData(MailLink2.ReportUsageDataRequest request);
	}

	/// <summary>
	/// Newest contract in the chain; a client bound to it can call every operation declared in this
	/// file.
	/// </summary>
	[ServiceContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", Name = "MailLink5", ConfigurationName = "MailLinkService5")]
	public interface IMailLinkWcfService5 : IMailLinkWcfService4
	{
		[OperationContract]
		MailLink2.BeginCreateMergedDocumentExResponse BeginCreateMergedDocumentEx(MailLink2.BeginCreateMergedDocumentExRequest req);
		[OperationContract]
		MailLink2.GetAppointmentIdFromUidResponse GetAppointmentIdFromUid(MailLink2.GetAppointmentIdFromUidRequest req);
		[OperationContract]
		MailLink2.AddEmailResponseToAppointmentResponse AddEmailResponseToAppointment(MailLink2.AddEmailResponseToAppointmentRequest req);
	}

	/// <summary>
	/// Event signature used to report authentication to subscribers; the event argument type
	/// carries the details.
	/// </summary>
	public delegate void MailLinkAuthenticationHandler(object sender, MailLinkAuthenticationEventArgs args);

	/// <summary>
	/// Result of importing one entity: Unknown is 0, values 1 to 3 describe persons and 4 to 6
	/// describe contacts, and each member is sent over the wire by name through EnumMember.
	/// </summary>
	[DataContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
	[System.FlagsAttribute]
	public enum ImportAction : int
	{
		[EnumMember]
		Unknown = 0,

		[EnumMember]
		PersonAdded = 1,

		[EnumMember]
		PersonUpdated = 2,

		[EnumMember]
		PersonNoChange = 3,

		[EnumMember]
		ContactAdded = 4,

		[EnumMember]
		ContactUpdated = 5,

		[EnumMember]
		ContactNoChange = 6,
	}

	/// <summary>
	/// Person (1) and Contact (2) are distinct bits, so under Flags a value of 3 reads as both
	/// Person and Contact.
	/// </summary>
	[DataContract(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
	[System.FlagsAttribute]
	public enum ImportEntityType : int
	{
		[EnumMember]
		Unknown = 0,

		[EnumMember]
		Person = 1,

		[EnumMember]
		Contact = 2,
	}

	/// <summary>
	/// Names of optional capabilities as plain strings; each value is spelled exactly like its
	/// constant, and code comparing strings depends on the value, not the identifier.
	/// </summary>
	public static class MailLinkFeatureNames
	{
		public const string Personize = "Personize";
		public const string Suggestions = "Suggestions";
		public const string CreateStandaloneContact = "CreateStandaloneContact";
		public const string ReplaceDocument = "ReplaceDocument";
		public const string NetserverFacade = "NetserverFacade";
		public const string SupportsPersonEmailAndDocumentSearch = "SupportsPersonEmailAndDocumentSearch";
		public const string SupportsReportingUsageStats = "SupportsReportingUsageStats";
		public const string SupportsBufferedTemplates = "SupportsBufferedTemplates";
		public const string SupportsUpdatingAppointments = "SupportsUpdatingAppointments";
	}

	/// <summary>
	/// Shared string constants for the service namespace, setting keys and special identifiers.
	/// </summary>
	public static class MailLinkHelper
	{
		/// <summary>
		/// Same literal as the Namespace in every ServiceContract and DataContract attribute above,
		/// so the two must be changed together or they stop matching.
		/// </summary>
		public const string ServiceNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/";
		/// <summary>
		/// Key names, not URLs or flags themselves; the value here is the text used to look an
		/// entry up.
		/// </summary>
		public const string CSTicketUrl = "CSSoapTicketUrl";
		public const string HasUserCsLicense = "HasUserCSLicense";
		public const string HasSiteCsLicense = "HasSiteCSLicense";
		public const string FederationGatewayUrl = "FederationGatewayUrl";
		/// <summary>
		/// Negative numbers held as strings, so they are compared as text and can sit in the same
		/// string field as ordinary identifiers.
		/// </summary>
		public const string ExceptionId = "-100001";
		public const string PermissionProblemId = "-100002";
	}

	/// <summary>
	/// Event signature for signalling that the service needs a restart; the event argument type
	/// carries any details.
	/// </summary>
	public delegate void RequireRestartServiceHandler(object o, RequireRestartEventArgs args);
}
