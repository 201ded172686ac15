/*
 * Request and response messages for fetching a SoMailBody string; the request has no body members
 * of its own.
 */
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetSoMailBodyRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetSoMailBodyRequest : MailLinkRequest
    {
        public GetSoMailBodyRequest() { }
    }

    [MessageContract(WrapperName = "GetSoMailBodyResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetSoMailBodyResponse : MailLinkResponse
    {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string SoMailBody;

        /// <summary>
        /// Stores the body text; status, message and URL go to the MailLinkResponse base.
        /// </summary>
        public GetSoMailBodyResponse(MailLinkResponseCode responseCode, string Message, string Url, string soMailBody)
            : base(responseCode, Message, Url)
        {
            this.SoMailBody = soMailBody;
        }

        public GetSoMailBodyResponse() { }
    }
}
