/*
 * Request and response messages for getting task info by a string TaskId; the response returns a
 * TaskXml string with the MailLinkResponse status.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetTaskInfoRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTaskInfoRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string TaskId;

        public GetTaskInfoRequest() { }
        /// <summary>
        /// The parameter shadows the field, so the this qualifier is required.
        /// </summary>
        public GetTaskInfoRequest(string TaskId) { this.TaskId = TaskId; }
    }

    [MessageContract(WrapperName = "GetTaskInfoResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTaskInfoResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string TaskXml;

        /// <summary>
        /// TaskXml is stored unparsed, with no XML check here; the other arguments go to the base.
        /// </summary>
        public GetTaskInfoResponse(MailLinkResponseCode responseCode, string Message, string Url, string TaskXml)
            : base(responseCode, Message, Url)
        {
            this.TaskXml = TaskXml;
        }

        public GetTaskInfoResponse() { }
    }

}
