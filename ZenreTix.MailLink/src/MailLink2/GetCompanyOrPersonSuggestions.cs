/*
 * Wrapped messages that ask for suggestions from an email address and a sender name; the response
 * returns the suggestions as an ICollection of Match items alongside the MailLinkResponse status.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetCompanyOrPersonSuggestionsRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetCompanyOrPersonSuggestionsRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Email;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string SenderName;

        public GetCompanyOrPersonSuggestionsRequest() { }

        /// <summary>
        /// Both strings are stored unchanged; null or empty values are not checked.
        /// </summary>
        public GetCompanyOrPersonSuggestionsRequest(string email, string senderName) 
        { 
            this.Email = email;
            this.SenderName = senderName;
        }
    }

    [MessageContract(WrapperName = "GetCompanyOrPersonSuggestionsResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetCompanyOrPersonSuggestionsResponse : MailLinkResponse
    {
        /// <summary>
        /// Typed as the ICollection interface, so any collection can be assigned; it stays null
        /// when the parameterless constructor is used.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public ICollection<Match> Items;

        public GetCompanyOrPersonSuggestionsResponse(MailLinkResponseCode responseCode, 
            string Message, string Url, ICollection<Match> Items)
            : base(responseCode, Message, Url)
        {
            // The this qualifier is needed because the parameter Items has the same name as the
            // field.
            this.Items = Items;
        }

        public GetCompanyOrPersonSuggestionsResponse() { }
    }
}
