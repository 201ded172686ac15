/*
 * Request and response messages that look up an appointment id from a UID string and return it as
 * an int in the response, alongside the MailLinkResponse status.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    /// <summary>
    /// The wrapper name GetAppointmentIdFromUid has no Request suffix, unlike the response wrapper.
    /// </summary>
    [MessageContract(WrapperName = "GetAppointmentIdFromUid", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetAppointmentIdFromUidRequest : MailLinkRequest
    {
        /// <summary>
        /// The body member and its wire element are both named UID in capitals, because the field
        /// is.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string UID;

        public GetAppointmentIdFromUidRequest() { }

        public GetAppointmentIdFromUidRequest(string uid)
        {
            this.UID = uid;
        }
    }

    [MessageContract(WrapperName = "GetAppointmentIdFromUidResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetAppointmentIdFromUidResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int AppointmentId;

        public GetAppointmentIdFromUidResponse(MailLinkResponseCode responseCode, string Message, string Url, int appointmentId)
            : base(responseCode, Message, Url)
        {
            this.AppointmentId = appointmentId;
        }

        public GetAppointmentIdFromUidResponse() { }
    }
}
