/*
 * Carries detector input; WebServiceDetector reads SoUsername and reads and rewrites ServiceUrl.
 */
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.Detectors
{
    public class DetectorParameters
    {
        public IMailLinkService Service { get; set; }
        public string ServiceUrl { get; set; }
        public string SoUsername { get; set; }
    }
}
