/*
 * Holds what a detector found: install and config paths, the client type, the service and CS URLs,
 * and the user's credentials and tokens. WebServiceDetector fills in only some of these.
 */
using ZenreTix.MailLink.Client.Authentication;

namespace ZenreTix.MailLink.Client.Detectors
{
    public class ServiceConfiguration
    {
        public string NetServerConfig { get; set; }
        public string SoCrmPath { get; set; }
        public string WinClientPath { get; set; }
        public ClientType Client { get; set; }
        public string ServiceUrl { get; set; }
        public string CSUrl { get; set; }
        public string SoUsername { get; set; }
        public string SoPassword { get; set; }

        public string Ticket { get; set; }
        public string RefreshToken { get; set; }
    }
}
