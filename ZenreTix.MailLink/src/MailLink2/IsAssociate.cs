/*
 * Request and response messages that send an email string and return an IsAssociate bool in the
 * response, with the MailLinkResponse status.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "IsAssociateRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class IsAssociateRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Email;

        /// <summary>
        /// The this qualifier is needed because the parameter Email has the same name as the field.
        /// </summary>
        public IsAssociateRequest(string Email)
        {
            this.Email = Email;
        }

        public IsAssociateRequest() { }
    }

    [MessageContract(WrapperName = "IsAssociateResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class IsAssociateResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool IsAssociate;

        /// <summary>
        /// The parameter IsAssociate shadows the field, so the this qualifier is what makes the
        /// flag reach the field.
        /// </summary>
        public IsAssociateResponse(MailLinkResponseCode responseCode, string Message, string Url, bool IsAssociate)
            : base (responseCode, Message, Url)
	    {
            this.IsAssociate = IsAssociate;
	    }

        public IsAssociateResponse() { }
    }
}
