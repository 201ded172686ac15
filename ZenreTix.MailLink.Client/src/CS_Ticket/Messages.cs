// Message classes of the CS_Ticket SOAP service, in the shape the service-reference generator gives them
// (the wrapper methods in ticketServicePortTypeClient.cs set and read exactly these members).
namespace ZenreTix.MailLink.Client.CS_Ticket {
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using S = System.Xml.Schema.XmlSchemaForm;

    using static ZenreTix.MailLink.Client.CS_Ticket.MessageNamespace;

    static class MessageNamespace { public const string M = "http://tempuri.org/message/"; }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addAttachment", WrapperNamespace=M, IsWrapped=true)]
    public partial class addAttachmentRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string contentType;
        [XmlElement(Form=S.Unqualified, DataType="base64Binary", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public byte[] data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addAttachmentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addAttachmentResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addInvoiceEntry", WrapperNamespace=M, IsWrapped=true)]
    public partial class addInvoiceEntryRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ValuePairStruct[] values;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addInvoiceEntryResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addInvoiceEntryResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string invoiceEntryId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=4)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=5)] public bool sendNotification;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage2", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage2Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string replyTemplateId;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=5)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public bool sendNotification;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=7)] public string[] to;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public string[] cc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public string[] bcc;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage2ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage2Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage3", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage3Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string messageHtmlBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string replyTemplateId;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=7)] public bool sendNotification;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public string[] to;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public string[] cc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=10)] public string[] bcc;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage3ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage3Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage4", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage4Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string messageHtmlBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string replyTemplateId;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=7)] public bool sendNotification;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public string[] to;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public string[] cc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=10)] public string[] bcc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=11)] public ValuePairStruct[] pvalues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage4ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage4Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="editMessage", WrapperNamespace=M, IsWrapped=true)]
    public partial class editMessageRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] pvalues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="editMessageResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class editMessageResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage5", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage5Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string messageHtmlBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string replyTemplateId;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=7)] public bool sendNotification;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public string[] to;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public string[] cc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=10)] public string[] bcc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=11)] public ValuePairStruct[] pvalues;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=12)] public ValuePairStruct[] pparserVariables;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage5ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage5Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage6", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage6Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string messageHtmlBody;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string replyTemplateId;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string sLevel;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] attachmentIds;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=7)] public bool sendNotification;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public string[] to;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=9)] public string[] cc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=10)] public string[] bcc;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=11)] public ValuePairStruct[] pvalues;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=12)] public ValuePairStruct[] pparserVariables;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=13)] public ValuePairStruct[] pcontentIds;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessage6ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessage6Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageAsMail", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageAsMailRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageAsMailResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageAsMailResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string owner;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string category;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string priority;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=6)] public string ticketUrl;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageHeader", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageHeaderRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] headers;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="addMessageHeaderResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class addMessageHeaderResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="allocUserNotifications", WrapperNamespace=M, IsWrapped=true)]
    public partial class allocUserNotificationsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string source;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="allocUserNotificationsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class allocUserNotificationsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string notificationKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="dbiSendObjects", WrapperNamespace=M, IsWrapped=true)]
    public partial class dbiSendObjectsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string psessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string pagentScheduleId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] pparameters;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", typeof(ValuePairStruct[]), Form=S.Unqualified, IsNullable=false)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false, NestingLevel=1)] [MessageBodyMember(Namespace=M, Order=3)] public ValuePairStruct[][] pobjects;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="dbiSendObjectsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class dbiSendObjectsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteExtraTableRow", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteExtraTableRowRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string tableId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string rowId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="deleteExtraTableRowResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class deleteExtraTableRowResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="executeScript", WrapperNamespace=M, IsWrapped=true)]
    public partial class executeScriptRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string psessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string pincludeName;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] pparameters;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="executeScriptResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class executeScriptResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string output;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string exceptionMessage;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCustomers", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCustomersRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CriteriaStruct[] searchCriteria;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] searchFields;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string maxRows;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string orderBy;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=5)] public bool ascending;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCustomersResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCustomersResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", typeof(ResultStruct[]), Form=S.Unqualified, IsNullable=false)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false, NestingLevel=1)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[][] searchResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCustomerFromEmail", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCustomerFromEmailRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string username;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string password;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string custEmail;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCustomerFromEmailResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCustomerFromEmailResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string custUsername;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCompanies", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCompaniesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CriteriaStruct[] searchCriteria;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] searchFields;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string maxRows;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string orderBy;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=5)] public bool ascending;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findCompaniesResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findCompaniesResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", typeof(ResultStruct[]), Form=S.Unqualified, IsNullable=false)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false, NestingLevel=1)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[][] searchResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTickets", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public CriteriaStruct[] searchCriteria;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] searchFields;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string maxRows;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string orderBy;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=5)] public bool ascending;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTicketsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", typeof(ResultStruct[]), Form=S.Unqualified, IsNullable=false)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false, NestingLevel=1)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[][] searchResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTicketsByTitleOrId", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsByTitleOrIdRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string maxRows;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findTicketsByTitleOrIdResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findTicketsByTitleOrIdResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public TicketInfoShortStruct[] searchResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findUser", WrapperNamespace=M, IsWrapped=true)]
    public partial class findUserRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string field;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string value;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="findUserResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class findUserResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string userId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getActiveTicketsStatus", WrapperNamespace=M, IsWrapped=true)]
    public partial class getActiveTicketsStatusRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getActiveTicketsStatusResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getActiveTicketsStatusResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ActiveTicketsStruct[] ticketStatusResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachment", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string attachmentKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getAttachmentResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getAttachmentResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string attachmentName;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string contentType;
        [XmlElement(Form=S.Unqualified, DataType="base64Binary", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public byte[] data;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getCategories", WrapperNamespace=M, IsWrapped=true)]
    public partial class getCategoriesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getExtraTableResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getExtraTableResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public ExtraTablesStruct extraTable;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getExtraTables", WrapperNamespace=M, IsWrapped=true)]
    public partial class getExtraTablesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getPriorities", WrapperNamespace=M, IsWrapped=true)]
    public partial class getPrioritiesRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getReplyTemplateFolders", WrapperNamespace=M, IsWrapped=true)]
    public partial class getReplyTemplateFoldersRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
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
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUser", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=1)] public string[] fields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ResultStruct[] userResult;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserNotifications", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserNotificationsRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string notificationKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="getUserNotificationsResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class getUserNotificationsResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public NotificationStruct[] userNotifications;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="insertIntoExtraTable", WrapperNamespace=M, IsWrapped=true)]
    public partial class insertIntoExtraTableRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string tableId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string rowId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=3)] public ValuePairStruct[] columnValues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="insertIntoExtraTableResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class insertIntoExtraTableResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string rowId;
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
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loginAsUser", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginAsUserRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string userId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string username;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string password;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="loginAsUserResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class loginAsUserResponse {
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
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCompany", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCompanyRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string name;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCompanyResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCompanyResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string companyId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCustomer", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCustomerRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string customerId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicket", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicketRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string sLevel;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string categoryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string priorityId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string owner;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] customers;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=7)] public ValuePairStruct[] extraFields;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicketResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicketResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicket2", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicket2Request {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string sLevel;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string categoryId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string priorityId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string owner;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public string[] customers;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=7)] public ValuePairStruct[] extraFields;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=8)] public bool sendNotification;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="newTicket2ResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class newTicket2Response {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="parseText", WrapperNamespace=M, IsWrapped=true)]
    public partial class parseTextRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ptext;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=2)] public string pticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string pcustomerId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string pcompanyId;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="parseTextResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class parseTextResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string text;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="queryExtraTable", WrapperNamespace=M, IsWrapped=true)]
    public partial class queryExtraTableRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string tableId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public string[] fields;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=3)] public ExtraTableCriteriaStruct[] criterias;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=4)] public string orderByField;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=5)] public string maxEntries;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=6)] public bool ascending;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="queryExtraTableResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class queryExtraTableResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=1)] public ExtraTableRowStruct[] rows;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setCompany", WrapperNamespace=M, IsWrapped=true)]
    public partial class setCompanyRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string companyId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] companyValues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setCompanyResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setCompanyResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setCustomer", WrapperNamespace=M, IsWrapped=true)]
    public partial class setCustomerRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string customerId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] customerValues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setCustomerResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setCustomerResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setInvolvedCustomers", WrapperNamespace=M, IsWrapped=true)]
    public partial class setInvolvedCustomersRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string messageId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] nameAndAddresses;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setInvolvedCustomersResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setInvolvedCustomersResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setTicket", WrapperNamespace=M, IsWrapped=true)]
    public partial class setTicketRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string ticketId;
        [XmlArray(Form=S.Unqualified, IsNullable=true)] [XmlArrayItem("item", Form=S.Unqualified, IsNullable=false)] [MessageBodyMember(Namespace=M, Order=2)] public ValuePairStruct[] ticketValues;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setTicketResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setTicketResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setUserIdleTime", WrapperNamespace=M, IsWrapped=true)]
    public partial class setUserIdleTimeRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public string idleTime;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="setUserIdleTimeResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class setUserIdleTimeResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="weekScheduleAddTimeSpan", WrapperNamespace=M, IsWrapped=true)]
    public partial class weekScheduleAddTimeSpanRequest {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string sessionKey;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=1)] public weekScheduleStruct pweekSchedule;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=2)] public System.Nullable<System.DateTime> pfrom;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] [MessageBodyMember(Namespace=M, Order=3)] public string palertTimeInMinutes;
    }
    [GeneratedCode("System.ServiceModel", "4.0.0.0")] [MessageContract(WrapperName="weekScheduleAddTimeSpanResponseStruct", WrapperNamespace=M, IsWrapped=true)]
    public partial class weekScheduleAddTimeSpanResponse {
        [XmlElement(Form=S.Unqualified, DataType="integer", IsNullable=true)] [MessageBodyMember(Namespace=M, Order=0)] public string errorCode;
        [XmlElement(Form=S.Unqualified)] [MessageBodyMember(Namespace=M, Order=1)] public System.Nullable<System.DateTime> difference;
    }
    public partial class ActiveTicketsStruct {
    }
    public partial class AttachmentInfoStruct {
    }
    public partial class CategoryStruct {
    }
    public partial class CriteriaStruct {
    }
    public partial class ExtraFieldsStruct {
    }
    public partial class ExtraTableCriteriaStruct {
    }
    public partial class ExtraTableRowStruct {
    }
    public partial class ExtraTablesStruct {
    }
    public partial class NotificationStruct {
    }
    public partial class PriorityStruct {
    }
    public partial class ReplyTemplateFolderStruct {
    }
    public partial class ReplyTemplateStruct {
    }
    public partial class ResultStruct {
    }
    public partial class TicketInfoShortStruct {
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string ticketId;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string title;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string customer;
        [XmlElement(Form=S.Unqualified, IsNullable=true)] public string company;
    }
    public partial class ValuePairStruct {
    }
    public partial class weekScheduleStruct {
    }
}
