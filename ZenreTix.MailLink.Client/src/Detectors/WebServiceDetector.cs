/*
 * Finds a working MailLink web service from a URL the user gives. DetectConfiguration cleans the
 * URL and passes three candidate addresses in turn to CheckAvailability. CheckAvailability builds
 * a service through MailLinkFactory and calls Hello on it. The two methods share three fields: the
 * last SoException, a stop flag that a cancelled login sets, and the configuration built on
 * success. DetectConfiguration resets the first two at the start of each call.
 */
using System;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client.Detectors
{
    public class WebServiceDetector : IServiceDetector
    {
        private const string ServiceName = "MailLinkService.svc";
        /// <summary>
        /// Kept to become the inner exception of ClientNotDetectedException; other exception types
        /// are only logged and leave it as it was.
        /// </summary>
        private SoException _lastException;
        private ServiceConfiguration _detectedConfiguration;
        /// <summary>
        /// Once set, every further CheckAvailability call in the same detection returns false at
        /// once.
        /// </summary>
        private bool _stop;

        private bool CheckAvailability(string url, string username)
        {
            if (_stop)
            {
                return false;
            }

            try
            {
                var siteInfo = new SiteInfo(url);
                siteInfo.SoUsername = username;
                siteInfo.UseClient = ClientType.Web;
                siteInfo.IsTransparent = true;
                siteInfo.ServiceUrl = url;
                var factory = new MailLinkFactory { Site = siteInfo };
                IMailLinkService service = factory.GetMailLinkService();

                service.Hello();

                // Copies the user name, password, ticket and refresh token from siteInfo once
                // Hello has succeeded.
                _detectedConfiguration = new ServiceConfiguration();
                _detectedConfiguration.SoUsername = siteInfo.SoUsername;
                _detectedConfiguration.SoPassword = siteInfo.SoPassword;
                _detectedConfiguration.Ticket = siteInfo.Ticket;
                _detectedConfiguration.RefreshToken = siteInfo.RefreshToken;
                _detectedConfiguration.Client = ClientType.Web;
                _detectedConfiguration.ServiceUrl = url;

                return true;
            }
            catch (SoLoginCancelException cancelEx)
            {
                _lastException = cancelEx;
                // A cancelled login stops the remaining candidate URLs from being tried.
                _stop = true;
            }
            catch (SoException ex)
            {
                _lastException = ex;
            }
            catch (Exception ex)
            {
                Log.TraceError("Error detecting web: " + ex.Message);
            }

            return false;
        }

        public ServiceConfiguration DetectConfiguration(DetectorParameters parameters, bool throwException)
        {
            _stop = false;
            _lastException = null;

            if (parameters != null && !string.IsNullOrEmpty(parameters.ServiceUrl))
            {
                try
                {
                    // If the URL cannot be parsed, the exception is swallowed and the URL is tried
                    // unchanged.
                    var uriBuilder = new UriBuilder(parameters.ServiceUrl);

                    uriBuilder.Query = string.Empty;
                    uriBuilder.Path = uriBuilder.Path.ToLower();
                    uriBuilder.Path = uriBuilder.Path.Replace(@"security/login.aspx", "").Replace(@"default.aspx", "");

                    if (uriBuilder.Path.EndsWith("/"))
                        uriBuilder.Path = uriBuilder.Path.Substring(0, uriBuilder.Path.Length - 1);

                    parameters.ServiceUrl = uriBuilder.Uri.ToString();
                }
                catch (Exception)
                {

                }

                // Tried in this order; the first that answers Hello wins.
                var urlsToTry = new[]
                {
                    parameters.ServiceUrl,
                    parameters.ServiceUrl + @"/" + ServiceName, // direct but not ending with slash
                    parameters.ServiceUrl + @"/Services/" + ServiceName // indirect but not ending with slash
                };

                foreach (string url in urlsToTry)
                {
                    if (CheckAvailability(url, parameters.SoUsername))
                    {
                        if (_detectedConfiguration != null)
                        {
                            return _detectedConfiguration;
                        }

                        return new ServiceConfiguration()
                        {
                            Client = ClientType.Web,
                            ServiceUrl = url
                        };
                    }
                }
            }

            // Reached when parameters is null, the URL is empty, or no candidate answered; the
            // inner exception is null unless an SoException was caught.
            if (throwException)
            {
                throw new ClientNotDetectedException("Web client not detected", _lastException);
            }

            return null;
        }
    }
}
