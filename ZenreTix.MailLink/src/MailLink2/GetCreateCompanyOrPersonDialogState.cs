/*
 * Request and response messages for fetching the state of a create company or person dialog. The
 * request carries an email, a sender name and integer person and company ids. The response returns
 * a single CreateCompanyOrPersonDialogState as Value.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetCreateCompanyOrPersonDialogStateRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetCreateCompanyOrPersonDialogStateRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Email;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string SenderName;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int PersonId;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public int CompanyId;

        public GetCreateCompanyOrPersonDialogStateRequest() { }

        /// <summary>
        /// The ids are stored without checks; with the parameterless constructor both PersonId and
        /// CompanyId stay zero.
        /// </summary>
        public GetCreateCompanyOrPersonDialogStateRequest(string email, string senderName, int personId, int companyId)
        {
            this.Email = email;
            this.SenderName = senderName;
            this.PersonId = personId;
            this.CompanyId = companyId;
        }
    }

    [MessageContract(WrapperName = "GetCreateCompanyOrPersonDialogStateResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetCreateCompanyOrPersonDialogStateResponse : MailLinkResponse
    {
        /// <summary>
        /// Holds the one state object returned; the field name Value is also the wire element name.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public CreateCompanyOrPersonDialogState Value;

        /// <summary>
        /// The dialog state is stored here; code, message and URL go to the base.
        /// </summary>
        public GetCreateCompanyOrPersonDialogStateResponse(MailLinkResponseCode responseCode,
            string Message, string Url, CreateCompanyOrPersonDialogState value)
            : base(responseCode, Message, Url)
        {
            this.Value = value;
        }

        public GetCreateCompanyOrPersonDialogStateResponse() { }
    }
}
