/*
 * Wrapped messages for registering a request: the request carries an integer filter id and raw
 * message bytes, and the response returns a TicketInfo2, as AddMessageResponse does.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "RegisterRequestRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class RegisterRequestRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int FilterId;

        /// <summary>
        /// These are raw bytes with no Order, so alphabetical wire order puts FilterId before
        /// RequestDataAsRfc822.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public byte[] RequestDataAsRfc822;

        public RegisterRequestRequest() { }

        /// <summary>
        /// Stores both values unchecked; a null byte array is kept as null.
        /// </summary>
        public RegisterRequestRequest(int filterId, byte[] requestDataAsRfc822)
        {
            this.FilterId = filterId;
            this.RequestDataAsRfc822 = requestDataAsRfc822;
        }
    }

    [MessageContract(WrapperName = "RegisterRequestResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class RegisterRequestResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public TicketInfo2 TicketInfo;

        /// <summary>
        /// Only ticketInfo is stored here.
        /// </summary>
        public RegisterRequestResponse(MailLinkResponseCode responseCode,
            string Message, string Url, TicketInfo2 ticketInfo)
            : base(responseCode, Message, Url)
        {
            this.TicketInfo = ticketInfo;
        }

        public RegisterRequestResponse() { }
    }
}
