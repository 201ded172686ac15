/*
 * Request and response messages for listing mailboxes; the request has no body members of its own,
 * and the response returns an ICollection of MailBox.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetMailBoxesRequest",  WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/",  IsWrapped = true)]
    public class GetMailBoxesRequest : MailLinkRequest
    {
        /// <summary>
        /// Nothing to set, since the request declares no fields.
        /// </summary>
        public GetMailBoxesRequest() { }
    }

    [MessageContract(WrapperName = "GetMailBoxesResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetMailBoxesResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public ICollection<MailBox> MailBoxes;

        public GetMailBoxesResponse(MailLinkResponseCode responseCode,
            string Message, string Url, ICollection<MailBox> mailBoxes)
		: base(responseCode, Message, Url)
	    {
            // The collection reference is stored as passed; the other arguments go to the
            // MailLinkResponse base.
            this.MailBoxes = mailBoxes;
	    }

        public GetMailBoxesResponse() { }
    }
    
}
