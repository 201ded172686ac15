/*
 * Wrapped messages for searching tickets with a single Needle string; the response returns the
 * matches as an ICollection of TicketInfo2 with the MailLinkResponse status.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetTicketsByTitleOrIdRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTicketsByTitleOrIdRequest : MailLinkRequest
    {
        /// <summary>
        /// Sent as one string; the message neither parses nor validates it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Needle;

        public GetTicketsByTitleOrIdRequest(string needle)
        {
            this.Needle = needle;
        }

        public GetTicketsByTitleOrIdRequest()
        {
        }
    }

    [MessageContract(WrapperName = "GetTicketsByTitleOrIdResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTicketsByTitleOrIdResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public ICollection<TicketInfo2> Tickets;

        /// <summary>
        /// The tickets collection is stored by reference; code, message and URL go to the base.
        /// </summary>
        public GetTicketsByTitleOrIdResponse(MailLinkResponseCode responseCode,
            string Message, string Url, ICollection<TicketInfo2> tickets)
		: base(responseCode, Message, Url)
	    {
            this.Tickets = tickets;
	    }

        /// <summary>
        /// Leaves Tickets null.
        /// </summary>
        public GetTicketsByTitleOrIdResponse()
        {
        }
    }

}
