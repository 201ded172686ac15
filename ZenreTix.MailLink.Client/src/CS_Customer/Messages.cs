// Message classes of the CS_Customer SOAP service, in the shape the service-reference generator gives them
// (the wrapper methods in Reference.cs set and read exactly these members).
namespace ZenreTix.MailLink.Client.CS_Customer {
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using S = System.Xml.Schema.XmlSchemaForm;

    using static ZenreTix.MailLink.Client.CS_Customer.MessageNamespace;

    static class MessageNamespace { public const string M = "http://tempuri.org/message/"; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addAttachment", WrapperNamespace=M, IsWrapped=true)]
    public partial class addAttachmentRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string contentType;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addAttachmentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addAttachmentResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=4)] public string[] attachmentIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="checkPassword", WrapperNamespace=M, IsWrapped=true)]
    public partial class checkPasswordRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string username;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string password;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="checkPasswordResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class checkPasswordResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="closeTicket", WrapperNamespace=M, IsWrapped=true)]
    public partial class closeTicketRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="closeTicketResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class closeTicketResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteAttachment", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteAttachmentRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string attachmentId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteAttachmentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteAttachmentResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_findEntries", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_findEntriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string searchWords;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string categoryId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_findEntriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_findEntriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqEntryStruct[] faqEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_findEntries2", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_findEntries2Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string searchWords;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] categoryIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_findEntries2ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_findEntries2Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqEntryStruct[] faqEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getCategory", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getCategoryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string categoryId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getCategoryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getCategoryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqCategoryStruct[] faqSubCategories;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public FaqEntryStruct[] faqEntries;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=3)] public FaqCategoryStruct[] faqParents;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=4)] public FaqGroupStruct[] faqGroups;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string description;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=6)] public string name;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getEntry", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getEntryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string entryId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getEntryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getEntryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string question;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string answer;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=4)] public FaqLinkStruct[] links;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=5)] public AttachmentInfoStruct[] attachmentInfo;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public bool hasHtml;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=7)] public string score;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=8)] public FaqCategoryStruct[] faqParents;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public System.Nullable<System.DateTime> lastChanged;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=10)] public string scoreVotes;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getGroupEntries", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getGroupEntriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string groupId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getGroupEntriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getGroupEntriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqEntryStruct[] faqEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getMostPopularEntries", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getMostPopularEntriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string categoryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string maxEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getMostPopularEntriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getMostPopularEntriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqEntryStruct[] faqEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getMostReadEntries", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getMostReadEntriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string categoryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string maxEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_getMostReadEntriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_getMostReadEntriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public FaqEntryStruct[] faqEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_scoreEntry", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_scoreEntryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string entryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string score;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="faq_scoreEntryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class faq_scoreEntryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTickets", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CriteriaStruct[] searchCriteria;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] searchFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTicketsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", typeof(ResultStruct[]), Form=S.Unqualified, IsNullable=false)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false, NestingLevel=1)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[][] searchResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachment", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachmentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string contentType;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachmentBinary", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentBinaryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachmentBinaryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentBinaryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string contentType;
        [XmlElement(Form=S.Unqualified, DataType="base64Binary", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public byte[] data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCategories", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCategoriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCategoriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCategoriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CategoryStruct[] categoryIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCustLangCategories", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCustLangCategoriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCustLangCategoriesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCustLangCategoriesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CustLangCategoryStruct[] categoryIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCategory", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCategoryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string categoryId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCategoryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCategoryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public CategoryStruct category;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCompany", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCompanyRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=1)] public string[] companyFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCompanyResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCompanyResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[] companyResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCustomer", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCustomerRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=1)] public string[] customerFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[] customerResult;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] customerEmail;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getErrorMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class getErrorMessageRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getErrorMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getErrorMessageResponse {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorMessage;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getExtraFields", WrapperNamespace=M, IsWrapped=true)]
    public partial class getExtraFieldsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string domain;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getExtraFieldsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getExtraFieldsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ExtraFieldsStruct[] extraFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getLanguages", WrapperNamespace=M, IsWrapped=true)]
    public partial class getLanguagesRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getLanguagesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getLanguagesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public LanguageStruct[] languageEntries;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getMailboxes", WrapperNamespace=M, IsWrapped=true)]
    public partial class getMailboxesRequest {
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getMailboxesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getMailboxesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public MailboxStruct[] mailboxes;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class getMessageRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] messageFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getMessageResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[] messageResult;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public AttachmentInfoStruct[] attachmentInfo;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getPriorities", WrapperNamespace=M, IsWrapped=true)]
    public partial class getPrioritiesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getPrioritiesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getPrioritiesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public PriorityStruct[] priorities;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getTicket", WrapperNamespace=M, IsWrapped=true)]
    public partial class getTicketRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] ticketFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getTicketResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getTicketResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[] ticketResult;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] messageIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="login", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string username;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string password;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loginResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loginAsCustomer", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginAsCustomerRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string username;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string password;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string customerUserName;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loginAsCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginAsCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="logout", WrapperNamespace=M, IsWrapped=true)]
    public partial class logoutRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="logoutResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class logoutResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCustomer", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCustomerRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string userName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string password;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicket", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicketRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string sLevel;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string categoryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string priorityId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=5)] public ValuePairStruct[] extraFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicketResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicketResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicketAsMail", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicketAsMailRequest {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string filterId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="sendPassword", WrapperNamespace=M, IsWrapped=true)]
    public partial class sendPasswordRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string email;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="sendPasswordResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class sendPasswordResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    public partial class AttachmentInfoStruct {
    }
    public partial class CategoryStruct {
    }
    public partial class CriteriaStruct {
    }
    public partial class CustLangCategoryStruct {
    }
    public partial class ExtraFieldsStruct {
    }
    public partial class FaqCategoryStruct {
    }
    public partial class FaqEntryStruct {
    }
    public partial class FaqGroupStruct {
    }
    public partial class FaqLinkStruct {
    }
    public partial class LanguageStruct {
    }
    public partial class MailboxStruct {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string id;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string name;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string categoryName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string priorityName;
    }
    public partial class PriorityStruct {
    }
    public partial class ResultStruct {
    }
    public partial class ValuePairStruct {
    }
}
