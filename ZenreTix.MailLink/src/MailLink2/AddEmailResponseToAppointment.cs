/*
 * Defines the wrapped WCF request and response messages for adding an email's response to an
 * appointment. The request carries an address string and raw byte data. The response adds a
 * Success flag to the status fields of MailLinkResponse.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    /// <summary>
    /// The wrapper element is named AddEmailResponseToAppointment, without a Request suffix, so
    /// callers must send exactly that name.
    /// </summary>
    [MessageContract(WrapperName = "AddEmailResponseToAppointment", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class AddEmailResponseToAppointmentRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string EmailAddress;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public byte[] IcsResponseData;

        public AddEmailResponseToAppointmentRequest() { }

        public AddEmailResponseToAppointmentRequest(string emailAddress, byte[] icsResponseData)
        {
            EmailAddress = emailAddress;
            IcsResponseData = icsResponseData;
        }
    }
    [MessageContract(WrapperName = "AddEmailResponseToAppointmentResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class AddEmailResponseToAppointmentResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool Success { get; set; }

        /// <summary>
        /// Status code, message and URL go to the MailLinkResponse base; only the flag is stored
        /// here.
        /// </summary>
        public AddEmailResponseToAppointmentResponse(MailLinkResponseCode responseCode, string Message, string Url, bool success)
            : base(responseCode, Message, Url)
        {
            Success = success;
        }
        public AddEmailResponseToAppointmentResponse() { }
    }
}
