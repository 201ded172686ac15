/*
 * Wrapped messages for listing document templates: the request passes a string array of
 * extensions, and the response returns an array of DocumentTemplateInfo with the MailLinkResponse
 * status.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetDocumentTemplatesRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentTemplatesRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string[] Extensions;

        public GetDocumentTemplatesRequest() { }

        /// <summary>
        /// The array reference is stored as given, so later changes to the caller's array show
        /// through until the message is serialized.
        /// </summary>
        public GetDocumentTemplatesRequest(string[] extensions)
        {
            this.Extensions = extensions;
        }
    }

    [MessageContract(WrapperName = "GetDocumentTemplatesResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentTemplatesResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public DocumentTemplateInfo[] Templates;

        public GetDocumentTemplatesResponse(MailLinkResponseCode responseCode, string Message, string Url, DocumentTemplateInfo[] Templates)
            : base(responseCode, Message, Url)
        {
            // The this qualifier marks the field because the parameter Templates shares its name.
            this.Templates = Templates;
        }

        public GetDocumentTemplatesResponse() { }
    }
}
