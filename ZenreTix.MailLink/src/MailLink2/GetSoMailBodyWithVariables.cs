/*
 * Wrapped messages that fetch a SoMailBody string using a SubstitutionVariables object sent in the
 * request. The response has the same single string member as GetSoMailBodyResponse but its own
 * wrapper name.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetSoMailBodyWithVariablesRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetSoMailBodyWithVariablesRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public SubstitutionVariables Variables;

        public GetSoMailBodyWithVariablesRequest() { }

        /// <summary>
        /// The parameter shadows the field, so the this qualifier is required for the assignment to
        /// reach the field.
        /// </summary>
        public GetSoMailBodyWithVariablesRequest(SubstitutionVariables Variables)
        {
            this.Variables = Variables;
        }
    }

    [MessageContract(WrapperName = "GetSoMailBodyWithVariablesResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetSoMailBodyWithVariablesResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string SoMailBody;

        /// <summary>
        /// Only the body string is kept here.
        /// </summary>
        public GetSoMailBodyWithVariablesResponse(MailLinkResponseCode responseCode, string Message, string Url, string soMailBody)
            : base(responseCode, Message, Url)
        {
            this.SoMailBody = soMailBody;
        }

        public GetSoMailBodyWithVariablesResponse() { }
    }
}
