/*
 * Wrapped messages for requesting an MdoItem list. The request names the list in a string and adds
 * a FlattenList flag and a restriction string. The response returns the items as an ICollection of
 * MdoItem.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "GetMdoListRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetMdoListRequest : MailLinkRequest
    {
        /// <summary>
        /// These fields have no Order, so WCF sorts them alphabetically on the wire: FlattenList,
        /// List, Restriction.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string List;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool FlattenList;
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string Restriction;

        public GetMdoListRequest() { }
        /// <summary>
        /// No this qualifier is needed here because the parameters are lower case and differ from
        /// the field names.
        /// </summary>
        public GetMdoListRequest(string list, bool flattenList, string restriction) 
        { 
            List = list;
            FlattenList = flattenList;
            Restriction = restriction;
        }
    }

    [MessageContract(WrapperName = "GetMdoListResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetMdoListResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public ICollection<MdoItem> Items;

        public GetMdoListResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<MdoItem> Items)
            : base(responseCode, Message, Url)
        {
            this.Items = Items;
        }

        public GetMdoListResponse() { }
    }
}
