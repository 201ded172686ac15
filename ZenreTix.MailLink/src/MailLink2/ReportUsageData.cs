/*
 * Request and response messages for reporting usage data: the request carries one UsageStatReport,
 * and the response adds nothing beyond the MailLinkResponse status.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "ReportUsageDataRequest", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ReportUsageDataRequest : MailLinkRequest
    {
        /// <summary>
        /// The field and its type share the name UsageStatReport, which C# allows; the wire element
        /// takes the field name.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public UsageStatReport UsageStatReport;

        public ReportUsageDataRequest(UsageStatReport usageStatReport)
	    {
            this.UsageStatReport = usageStatReport;
	    }

        public ReportUsageDataRequest()
        {
        }
    }

    [MessageContract(WrapperName = "ReportUsageDataResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ReportUsageDataResponse : MailLinkResponse
    {
        /// <summary>
        /// All three arguments go straight to the base.
        /// </summary>
        public ReportUsageDataResponse(MailLinkResponseCode responseCode,
            string Message, string Url)
		    : base(responseCode, Message, Url)
	    {
	    }

        public ReportUsageDataResponse()
        {
        }
    } 
}
