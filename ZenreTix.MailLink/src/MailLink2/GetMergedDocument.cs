/*
 * Request and response messages for getting a merged document from contact, person and document
 * ids; the result comes back as a Success flag and a byte array. It has the shape of
 * CreateMergedDocument without subject, project or sale.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetMergedDocumentRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetMergedDocumentRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int ContactId;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int PersonId;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int DocumentId;

        public GetMergedDocumentRequest() { }

        /// <summary>
        /// Parameters reuse the field names, so every assignment needs the this qualifier or the
        /// fields stay zero.
        /// </summary>
        public GetMergedDocumentRequest(int ContactId, int PersonId, int DocumentId)
        {
            this.ContactId = ContactId;
            this.PersonId = PersonId;
            this.DocumentId = DocumentId;
        }
    }

    [MessageContract(WrapperName = "GetMergedDocumentResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetMergedDocumentResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool Success;
        /// <summary>
        /// Byte arrays are sent base64 encoded in the XML body.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public byte[] Data;

        /// <summary>
        /// Success and Data are stored unchanged, with no check that Data is present on success.
        /// </summary>
        public GetMergedDocumentResponse(MailLinkResponseCode responseCode, string Message, string Url, bool Success, byte[] Data)
            : base(responseCode, Message, Url)
        {
            this.Success = Success;
            this.Data = Data;
        }

        public GetMergedDocumentResponse() { }
    }
}
