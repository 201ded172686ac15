/*
 * Request and response messages for uploading import data in a batch. The request carries
 * ImportLine rows, string column definitions and an integer batch task id. The response has only
 * the MailLinkResponse status.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "UploadImportDataRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UploadImportDataRequest : MailLinkRequest
    {
        /// <summary>
        /// The field names are lower case and become the wire element names unchanged, so renaming
        /// them changes the message.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public ImportLine[] rows;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string[] columnDefs;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int batchTaskId;

        public UploadImportDataRequest() { }

        /// <summary>
        /// Parameters share the field names, so the this qualifier is required on each assignment.
        /// </summary>
        public UploadImportDataRequest(ImportLine[] rows, string[] columnDefs, int batchTaskId)
        {
            this.rows = rows;
            this.columnDefs = columnDefs;
            this.batchTaskId = batchTaskId;
        }
    }

    [MessageContract(WrapperName = "UploadImportDataResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UploadImportDataResponse : MailLinkResponse
    {
        public UploadImportDataResponse(MailLinkResponseCode responseCode, string Message, string Url)
            : base(responseCode, Message, Url)
        {
        }

        public UploadImportDataResponse() { }
    }
}
