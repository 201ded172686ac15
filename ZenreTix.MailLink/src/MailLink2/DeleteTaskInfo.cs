/*
 * Wrapped request and response messages for deleting task info by a string TaskId; the response
 * has no body member of its own beyond what MailLinkResponse supplies.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "DeleteTaskInfoRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class DeleteTaskInfoRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string TaskId;

        public DeleteTaskInfoRequest() { }
        /// <summary>
        /// The this qualifier is required because the parameter shadows the TaskId field of the
        /// same name.
        /// </summary>
        public DeleteTaskInfoRequest(string TaskId) { this.TaskId = TaskId; }
    }

    [MessageContract(WrapperName = "DeleteTaskInfoResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class DeleteTaskInfoResponse : MailLinkResponse
    {
        public DeleteTaskInfoResponse(MailLinkResponseCode responseCode, string Message, string Url)
            : base(responseCode, Message, Url)
        {
        }

        public DeleteTaskInfoResponse() { }
    }
}
