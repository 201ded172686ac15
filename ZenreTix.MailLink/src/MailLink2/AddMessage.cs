/*
 * Wrapped request and response messages for adding a message to a ticket: the request pairs an
 * integer ticket id with raw message bytes, and the response returns a TicketInfo2 alongside the
 * MailLinkResponse status.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "AddMessageRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class AddMessageRequest : MailLinkRequest
    {
        /// <summary>
        /// With no Order set, WCF lays body members out alphabetically, so RequestDataAsRfc822
        /// precedes TicketId on the wire.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int TicketId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public byte[] RequestDataAsRfc822;

        public AddMessageRequest() { }

        public AddMessageRequest(int ticketId, byte[] requestDataAsRfc822)
        {
            this.TicketId = ticketId;
            this.RequestDataAsRfc822 = requestDataAsRfc822;
        }
    }

    [MessageContract(WrapperName = "AddMessageResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class AddMessageResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public TicketInfo2 TicketInfo;

        /// <summary>
        /// Only ticketInfo is stored here; the other three arguments go to the base.
        /// </summary>
        public AddMessageResponse(MailLinkResponseCode responseCode,
            string Message, string Url, TicketInfo2 ticketInfo)
            : base(responseCode, Message, Url)
        {
            this.TicketInfo = ticketInfo;
        }

        public AddMessageResponse() { }
    }
}
