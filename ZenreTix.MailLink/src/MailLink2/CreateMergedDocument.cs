/*
 * Wrapped request and response messages for creating a merged document in one call. The request
 * names a subject and five integer ids for contact, person, document, project and sale. The
 * response returns a Success flag and the document as a byte array next to the MailLinkResponse
 * status.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "CreateMergedDocumentRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class CreateMergedDocumentRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Subject;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int ContactId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int PersonId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int DocumentId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int ProjectId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int SaleId;

        /// <summary>
        /// Leaves Subject null and every id at zero.
        /// </summary>
        public CreateMergedDocumentRequest() { }

        /// <summary>
        /// Parameters share the field names, so each assignment needs the this qualifier; without
        /// it the parameter would be assigned to itself and the field would keep its default.
        /// </summary>
        public CreateMergedDocumentRequest(string Subject, int ContactId, int PersonId, int DocumentId, int ProjectId, int SaleId)
        {
            this.Subject = Subject;
            this.ContactId = ContactId;
            this.PersonId = PersonId;
            this.DocumentId = DocumentId;
            this.ProjectId = ProjectId;
            this.SaleId = SaleId;
        }
    }

    [MessageContract(WrapperName = "CreateMergedDocumentResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class CreateMergedDocumentResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool Success;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public byte[] Data;

        /// <summary>
        /// Success and Data are stored as given; the constructor does not check that Data is set
        /// when Success is true.
        /// </summary>
        public CreateMergedDocumentResponse(MailLinkResponseCode responseCode, string Message, string Url, bool Success, byte[] Data)
            : base(responseCode, Message, Url)
        {
            this.Success = Success;
            this.Data = Data;
        }

        public CreateMergedDocumentResponse() { }
    }
}
