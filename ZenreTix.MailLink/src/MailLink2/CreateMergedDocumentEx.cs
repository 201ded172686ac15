/*
 * Request and response messages that start a merged document creation from a DocumentMergeSettings
 * object. Unlike CreateMergedDocumentResponse, the response holds no document bytes, only a
 * Success flag, a string stream identifier and a length held in a long.
 */
using System.ServiceModel;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
    [MessageContract(WrapperName = "BeginCreateMergedDocumentEx", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginCreateMergedDocumentExRequest : MailLinkRequest
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public DocumentMergeSettings Settings;

        public BeginCreateMergedDocumentExRequest() { }

        public BeginCreateMergedDocumentExRequest(DocumentMergeSettings settings)
        {
            this.Settings = settings;
        }
    }

    /// <summary>
    /// The wrapper element is CreateMergedDocumentExResponse, without the Begin prefix of the class
    /// name, so the wire name and the class name differ.
    /// </summary>
    [MessageContract(WrapperName = "CreateMergedDocumentExResponse", WrapperNamespace = "http://www.crmvendor.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginCreateMergedDocumentExResponse : MailLinkResponse
    {
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public bool Success;

        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId;

        /// <summary>
        /// A long, so lengths above int.MaxValue (2,147,483,647) still fit.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.crmvendor.example/ws/crm/MailLink/0/")]
        public long DocumentLength;

        /// <summary>
        /// Stores the three payload values; the status arguments go to the base.
        /// </summary>
        public BeginCreateMergedDocumentExResponse(MailLinkResponseCode responseCode, string Message, string Url, bool success, string documentStreamId, long documentLength)
            : base(responseCode, Message, Url)
        {
            this.Success = success;
            this.DocumentStreamId = documentStreamId;
            this.DocumentLength = documentLength;
        }

        public BeginCreateMergedDocumentExResponse() { }
    }

}
