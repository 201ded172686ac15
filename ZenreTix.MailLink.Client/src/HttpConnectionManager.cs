/*
 * Copies the locally stored network preferences into process-wide .NET settings: the default
 * proxy, the Expect: 100-continue behaviour, proxy credentials and the allowed TLS versions.
 * WebRequest.DefaultWebProxy and ServicePointManager are global, so the values apply to every
 * request created in the process after this runs.
 */
using System.Net;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// Configures the HTTP connection parameters
    /// </summary>
    public static class HttpConnectionManager
    {
        public static void ConfigureConnectionParameters()
        {
            LocalPreferences preferences = LocalPreferences.Instance;

            string proxyUrl = preferences.ProxyUrl;
            bool disableHttpExpect100Header = preferences.DisableHttpExpect100Header;
            bool proxyUsesDefaultCredentials = preferences.ProxyUsesDefaultCredentials;
            bool disableTls10 = preferences.DisableTls10;

            // A blank or whitespace proxy URL leaves whatever default proxy is already set in
            // place.
            if (!string.IsNullOrWhiteSpace(proxyUrl))
            {
                WebRequest.DefaultWebProxy = new WebProxy(proxyUrl);
            }
            if (disableHttpExpect100Header)
            {
                // This can only ever set the flag to false; when the preference is off, the
                // framework default is kept.
                ServicePointManager.Expect100Continue = !disableHttpExpect100Header;
                Log.Trace("WebProxyManager.ConfigureSupport: Expect100Continue overridden.");
            }
            if (proxyUsesDefaultCredentials)
            {
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                Log.Trace("WebProxyManager.ConfigureSupport: UseDefaultCredentials overridden.");
            }

            // TLS 1.1 and 1.2 are always allowed, and TLS 1.0 is added unless the preference turns
            // it off, so DisableTls10 false gives Tls | Tls11 | Tls12. The assignment replaces the
            // previous global value rather than adding to it.
            SecurityProtocolType securityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            if (!disableTls10)
            {
                securityProtocol |= SecurityProtocolType.Tls;
            }

            ServicePointManager.SecurityProtocol = securityProtocol;
        }
    }
}
