/*
 * Wrapped messages for updating a person with categories: the request carries one
 * PersonWithCategoriesInfo, and the response returns a single Match as Value.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "UpdatePersonWithCategoriesRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdatePersonWithCategoriesRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public PersonWithCategoriesInfo PersonInfo;

        public UpdatePersonWithCategoriesRequest() { }

        /// <summary>
        /// The info object is stored by reference and is not checked for null.
        /// </summary>
        public UpdatePersonWithCategoriesRequest(PersonWithCategoriesInfo personInfo)
        {
            this.PersonInfo = personInfo;
        }
    }

    [MessageContract(WrapperName = "UpdatePersonWithCategoriesResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdatePersonWithCategoriesResponse : MailLinkResponse
    {
        /// <summary>
        /// Null when the message is built with the parameterless constructor.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public Match Value;

        /// <summary>
        /// Stores the returned Match; code, message and URL go to the MailLinkResponse base.
        /// </summary>
        public UpdatePersonWithCategoriesResponse(MailLinkResponseCode responseCode,
            string Message, string Url, Match value)
            : base(responseCode, Message, Url)
        {
            this.Value = value;
        }

        public UpdatePersonWithCategoriesResponse() { }
    }
}
