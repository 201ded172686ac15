/*
 * Sends mail to a remote ticket system over two SOAP services, one for tickets and one for
 * customers, and maps the replies into ticket and mailbox objects. Each public method builds a
 * lambda that calls a generated client and fills a response object through out parameters.
 * TicketExecute or CustomerExecute runs that lambda, turns the returned string code into an
 * AuthenticationResult and maps transport exceptions to the application's own exception types. On
 * an HTTP 401 both executors swap the cached client for freshly built ones with other credential
 * types, and TicketExecute also renews the session stored in SiteInfo and retries once. SiteInfo
 * is shared state holding the endpoint, IIS credentials and ticket session key.
 */
using ZenreTix.Mail;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.CS_Customer;
using ZenreTix.MailLink.Client.CS_Ticket;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using CS_Customer = ZenreTix.MailLink.Client.CS_Customer;

namespace ZenreTix.MailLink.Client.CS
{
    /// <summary>
    /// Instances come only from CreateCustomerService or a subclass, since the constructor is
    /// protected.
    /// </summary>
    public class CustomerService : ICustomerService
    {
        public SiteInfo SiteInfo
        {
            get { return _siteInfo; }
            set { _siteInfo = value; }
        }

        /// <summary>
        /// Ticket service address, set once by the constructor; CustomerEndpoint is derived from
        /// it.
        /// </summary>
        public string Endpoint { get; private set; }
        private SiteInfo _siteInfo;
        /// <summary>
        /// Every occurrence of soapTicket in Endpoint is replaced by soapCustomer, so the customer
        /// address differs from the ticket one only in that text; an endpoint without it is used
        /// unchanged for both services, and a null or empty Endpoint gives an empty string.
        /// </summary>
        public string CustomerEndpoint
        {
            get
            {
                if (string.IsNullOrEmpty(Endpoint))
                    return string.Empty;
                return Endpoint.Replace("soapTicket", "soapCustomer");
            }
        }

        /// <summary>
        /// Built on first read as an anonymous client; GenerateTicketService lifts it to Transport
        /// security for https endpoints. TicketExecute may replace the backing field with a client
        /// using other credentials, and later calls then reuse that client.
        /// </summary>
        public ticketServicePortTypeClient TicketClient
        {
            get
            {
                if (_ticketClient == null)
                {
                    _ticketClient = GenerateTicketService(BasicHttpSecurityMode.None, HttpClientCredentialType.None);
                }
                return _ticketClient;
            }
            set { _ticketClient = value; }
        }

        /// <summary>
        /// Same lazy creation as TicketClient, but against CustomerEndpoint; CustomerExecute may
        /// replace the backing field during its IIS credential fallback.
        /// </summary>
        public customerServicePortTypeClient CustomerClient
        {
            get
            {
                if (_customerClient == null)
                {
                    _customerClient = GenerateCustomerService(BasicHttpSecurityMode.None, HttpClientCredentialType.None);
                }

                return _customerClient;
            }
            set { _customerClient = value; }
        }
        private ticketServicePortTypeClient _ticketClient;
        private customerServicePortTypeClient _customerClient;

        /// <summary>
        /// Return codes come back from the SOAP methods as strings: "0" is success, "1", "2" and
        /// "5" are treated as a service-level authentication failure, and any other code counts as
        /// an error.
        /// </summary>
        private const string RetCodeSoapInvalidSession = "5";
        private const string RetCodeSoapIncorrectLoginCustomer = "1";
        private const string RetCodeSoapIncorrectLoginUser = "2";
        private const string RetCodeSoapSuccess = "0";

        /// <summary>
        /// Shared by all instances; each public method opens a named block from it in a using
        /// statement, so the block closes when the method leaves, also on exceptions.
        /// </summary>
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator(typeof(CustomerService).Name);

        protected CustomerService(SiteInfo siteInfo, string endpointAddress)
        {
            SiteInfo = siteInfo;
            Endpoint = endpointAddress;
        }

        /// <summary>
        /// The URL already in siteInfo.CsURL wins, otherwise the CSSoapTicketUrl configuration
        /// value is read. The result is written back to siteInfo, so later calls with the same
        /// SiteInfo skip the configuration lookup.
        /// </summary>
        public static CustomerService CreateCustomerService(SiteInfo siteInfo, IMailLinkService service)
        {
            using (Logblock.Invoke("CreateCustomerService(site, service)"))
            {
                var customerService = siteInfo.CsURL;
                if (string.IsNullOrEmpty(customerService))
                    customerService = service.GetConfiguration("CSSoapTicketUrl");
                siteInfo.CsURL = customerService;

                return new CustomerService(siteInfo, customerService);
            }
        }

        /// <summary>
        /// Creates a ticket from a raw RFC 822 message for the given filter id, the same id
        /// GetMailBoxes exposes as FilterId. It goes through the customer service, which takes no
        /// session key, so CustomerExecute only applies the IIS credential fallback and never
        /// renews a session.
        /// </summary>
        public TicketInfo RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("RegisterRequest"))
            {
                // The message bytes travel as a Base64 string, which grows by a third: every 3
                // bytes become 4 characters.
                var rawData = System.Convert.ToBase64String(requestDataAsRfc822);
                TicketInfo ticketInfo;
                // The lambda writes each out value straight into the fields of the TicketInfo that
                // CustomerExecute created, and returns the service's return code for
                // CustomerExecute to classify.
                CustomerExecute((TicketInfo ti) =>
                {
                    return CustomerClient.newTicketAsMail(
                        filterId.ToString(),
                        rawData,
                        out ti._TicketId,
                        out ti._Title,
                        out ti._Owner,
                        out ti._Category,
                        out ti._Priority,
                        out ti._TicketUrl
                        );
                }, out ticketInfo
                );
                if (ticketInfo != null)
                {
                    ticketInfo._Owner = TransformOwner(ticketInfo._Owner);
                }
                return ticketInfo;
            }
        }

        /// <summary>
        /// A null or empty owner becomes the localized ML_REQUEST_UNASSIGNED text; any other value
        /// is returned as it is.
        /// </summary>
        private string TransformOwner(string ownerVal)
        {
            if (string.IsNullOrEmpty(ownerVal))
                return Mail.ResourceStrings.ML_REQUEST_UNASSIGNED;
            return ownerVal;
        }

        /// <summary>
        /// Appends an RFC 822 message to an existing ticket through the ticket service. That
        /// service needs the session key from SiteInfo, so an expired session is renewed by
        /// TicketExecute.
        /// </summary>
        public TicketInfo AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("AddMessage"))
            {
                var ticketIdS = ticketId.ToString();
                var rawData = System.Convert.ToBase64String(requestDataAsRfc822);
                // The lambda can run several times: once, again for each IIS credential candidate,
                // and again after a session renewal. Each run must therefore start from the
                // caller's id, which this copy preserves.
                var ticketIdSOrig = ticketIdS;
                TicketInfo ticketInfo;
                TicketExecute((TicketInfo ti) =>
                {
                    ticketIdS = ticketIdSOrig; //the value ticketIdS is changed by values from webservice (passed in 'ref' parameter) that cause overwriting the value to incorrect one, use separate variable as workaround

                    var retCode = TicketClient.addMessageAsMail(
                        _siteInfo.CSTicketSession,
                        ref ticketIdS,
                        rawData,
                        out ti._Title,
                        out ti._Owner,
                        out ti._Category,
                        out ti._Priority,
                        out ti._TicketUrl
                        );

                    // The id comes back from the service through the ref argument, and that
                    // returned value is what the TicketInfo carries.
                    ti._TicketId = ticketIdS;
                    return retCode;
                }, out ticketInfo
                );
                if (ticketInfo != null)
                {
                    ticketInfo._Owner = TransformOwner(ticketInfo._Owner);
                }
                return ticketInfo;
            }
        }

        /// <summary>
        /// Holds the out array so the mailbox call fits OnExecute, whose response type needs a
        /// parameterless constructor.
        /// </summary>
        private class GetMailBoxesResponse
        {
            public MailboxStruct[] MailBoxes;
        }

        public ICollection<Core.MailBox> GetMailBoxes()
        {
            using (Logblock.Invoke("GetMailBoxes"))
            {
                GetMailBoxesResponse response;
                CustomerExecute((GetMailBoxesResponse m) =>
                {
                    return CustomerClient.getMailboxes(out m.MailBoxes);
                }, out response
                );

                // Each struct's id is converted with Convert.ToInt32 here, outside the executor. A
                // conversion failure therefore surfaces as it is rather than as
                // SoCSServicesException.
                if (response.MailBoxes != null)
                {
                    return response.MailBoxes.Select(m => new Core.MailBox()
                    {
                        FilterId = System.Convert.ToInt32(m.id),
                        Name = m.name,
                        Category = m.categoryName,
                        Priority = m.priorityName
                    }
                    ).ToList();
                }
                else
                {
                    return new List<Core.MailBox>(); //performance of MailLink archive dialog, MailBox = null brings some underlying issue that TimeOut is thrown up to 20 minutes
                }
            }
        }


        /// <summary>
        /// Holds the short ticket structs filled by the search call.
        /// </summary>
        private class GetTicketsResponse
        {
            public TicketInfoShortStruct[] Tickets;
        }
        /// <summary>
        /// Passes needle to findTicketsByTitleOrId together with the session key. Only id, title,
        /// customer and company are filled on each result, so the other TicketInfo fields stay at
        /// their defaults; a null array gives an empty list.
        /// </summary>
        public ICollection<TicketInfo> GetTicketsByTitleOrId(string needle)
        {
            using (Logblock.Invoke("GetTicketsByTitleOrId"))
            {
                GetTicketsResponse resp;
                TicketExecute((GetTicketsResponse ti) =>
                {
                    return TicketClient.findTicketsByTitleOrId(_siteInfo.CSTicketSession, needle, "20", out ti.Tickets);
                }, out resp
                );

                if (resp != null && resp.Tickets != null)
                {
                    return resp.Tickets.Select(m => new TicketInfo()
                    {
                        _TicketId = m.ticketId,
                        _Title = m.title,
                        _Customer = m.customer,
                        _Company = m.company
                    }).ToList();
                }
                else
                {
                    return new List<TicketInfo>();
                }
            }
        }

        /// <summary>
        /// Always throws InvalidOperationException.
        /// </summary>
        [Obsolete]
        public bool HasRight(CustomerRight right)
        {
            throw new InvalidOperationException("Obsolete");
        }

        /// <summary>
        /// The tag argument is not read; only MailBoxes is filled, by one GetMailBoxes call.
        /// </summary>
        public ArchiveRequestDialogState GetArchiveRequestDialogState(string tag)
        {
            using (Logblock.Invoke("GetArchiveRequestDialogState"))
            {
                var state = new ArchiveRequestDialogState();

                state.MailBoxes = GetMailBoxes();

                return state;
            }
        }

        /// <summary>
        /// Signature of the lambdas the executors run: fill the given response object and return
        /// the service's return code string.
        /// </summary>
        protected delegate string OnExecute<TResponse>(TResponse response);

        #region CRM Service Exec Enhancements

        /// <summary>
        /// Same as CustomerExecute, but automatically renews the CS session as needed
        /// </summary>
        protected TResponse TicketExecute<TResponse>(OnExecute<TResponse> execute, out TResponse response, bool requireAuth = true) where TResponse : new()
        {
            // One response object serves every attempt below, and the same object is both returned
            // and handed out through the out parameter.
            response = new TResponse();
            var retCode = string.Empty;
            var status = AuthenticationResult.Ok;
            try
            {
                status = TicketInnerExecute(execute, response, out retCode);
                // An HTTP 401 from IIS triggers a walk through the candidates from
                // GetTicketServices: anonymous, Windows, Digest, then Basic on https only. The
                // previous client is aborted before each swap, and the loop stops at the first
                // candidate that gets past 401, which then stays cached. If all get 401, the last
                // candidate stays cached and the status remains AuthFailIIS.
                if (status == AuthenticationResult.AuthFailIIS)
                {
                    foreach (var ticketClient in GetTicketServices())
                    {
                        _ticketClient?.Abort();
                        _ticketClient = ticketClient;
                        status = TicketInnerExecute(execute, response, out retCode);
                        if (status != AuthenticationResult.AuthFailIIS)
                            break;
                    }
                }
                // If authentication failed, renew ticket and try again
                if (status == AuthenticationResult.AuthFailCS && requireAuth && RenewTicketSession())
                {
                    // Only one retry happens after renewal, and the lambda reads CSTicketSession
                    // again, so it sends the new key. Example: the first call returns "5", renewal
                    // stores a new key, the second call returns "0" and the response is returned.
                    // A second refusal keeps AuthFailCS and ends in "Authentication failed" below.
                    status = TicketInnerExecute(execute, response, out retCode);
                }
            }
            catch (SoApplicationExitException ex)
            {
                // Exceptions from anywhere in the try, including RenewTicketSession, are
                // rewrapped. These two keep their own type, so callers can still tell a cancelled
                // login from an application exit.
                throw new SoApplicationExitException(ex);
            }
            catch (SoLoginCancelException ex)
            {
                throw new SoLoginCancelException(ex);
            }
            catch (ChannelTerminatedException ex)
            {
               // A dropped channel and an unreachable endpoint both become
               // SoServerUnavailableException carrying the site.
               throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (EndpointNotFoundException ex)
            {
               throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (SoServerErrorException ex)
            {
                // The server's response code and message are copied into the text of the new
                // exception.
                throw new SoCSServicesException(string.Format("Error '{0}' on Server: {1}", ex.Response.ResponseCode, ex.Response.Message), ex);
            }
            catch (ProtocolException ex)
            {
                // A 502 Bad Gateway under the protocol error is reported as
                // SoCSNotConfiguredException; any other protocol error is logged and becomes
                // SoCSServicesException.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException is WebException iex)
                    {
                        if (iex.Response is HttpWebResponse httpResponse && httpResponse.StatusCode == HttpStatusCode.BadGateway)
                        {
                            throw new SoCSNotConfiguredException("SOAP ranges might not be configured.", ex);
                        }
                    }
                }
                Log.TraceError("Error TicketExecute: " + ex.Message);
                throw new SoCSServicesException(string.Format("Error server -  {0}", ex.Message), ex);
            }
            catch (TimeoutException ex)
            {
                // Timeouts, including the 2 minute send and receive limits set on the binding,
                // become SoTimeOutException.
                throw new SoTimeOutException("TicketExecute timed out!", ex);
            }
            catch (Exception ex)
            {
                // This catch-all is also reached by the generic Exception that TicketInnerExecute
                // throws for non-401 security failures. It must stay last, since every earlier
                // type also derives from Exception.
                Log.TraceError("Error TicketExecute: " + ex.Message);
                throw new SoCSServicesException(string.Format("Error server -  {0}", ex.Message), ex);
            }
            // Non-Ok results become exceptions. For example, code "7" (anything other than 0, 1, 2
            // or 5) gives ErrorRetCode, which throws "Failed running method" carrying "7".
            if (status == AuthenticationResult.Ok)
                return response;
            else
            {
                if (status == AuthenticationResult.ErrorRetCode)
                    throw new SoCSServicesException("Failed running method", retCode);
                else if (status == AuthenticationResult.Error)
                    throw new SoCSServicesException("Exception occurred", "");
                else if (status == AuthenticationResult.AuthFailCS || status == AuthenticationResult.AuthFailIIS)
                    throw new SoCSServicesException("Authentication failed", retCode);
            }
            return response;
        }

        /// <summary>
        /// Logs in again through LoginHelper, which hands user and password to the callback. A "0"
        /// reply stores the new session key in SiteInfo, where the ticket lambdas read it on their
        /// next run. The method returns true once Login returns, so TicketExecute then retries. The
        /// lock on the shared SiteInfo keeps two renewals for the same site from running at once.
        /// </summary>
        private bool RenewTicketSession()
        {
            lock (_siteInfo)
            {
                var retCode = "";

                LoginHelper.Login(_siteInfo,
                    (SiteInfo s, string u, string p) =>
                    {
                        // Uses the currently cached TicketClient, which may be the credential
                        // client chosen by the IIS fallback.
                        retCode = TicketClient.login(u, p, out var sessionKey);
                        if (retCode == RetCodeSoapSuccess)
                        {
                            _siteInfo.CSTicketSession = sessionKey;
                            return true;
                        }
                        return false;
                    }
                    );
                return true;
            }
        }

        /// <summary>
        /// Runs the lambda once and classifies its code: "0" gives Ok, "1", "2" and "5" give
        /// AuthFailCS, and anything else gives ErrorRetCode. A message security failure maps to
        /// AuthFailIIS only when its inner WebException is an HTTP 401; other security failures are
        /// rethrown wrapped, and all other exceptions pass to the caller unchanged.
        /// </summary>
        private AuthenticationResult TicketInnerExecute<TResponse>(OnExecute<TResponse> execute, TResponse resp, out string retCode)
        {
            retCode = "";
            try
            {
                retCode = execute(resp);
                if (retCode == RetCodeSoapSuccess)
                    return AuthenticationResult.Ok;
                if (retCode == RetCodeSoapIncorrectLoginCustomer)
                    return AuthenticationResult.AuthFailCS;
                if (retCode == RetCodeSoapIncorrectLoginUser)
                    return AuthenticationResult.AuthFailCS;
                if (retCode == RetCodeSoapInvalidSession)
                    return AuthenticationResult.AuthFailCS;
                return AuthenticationResult.ErrorRetCode;
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                if (ex.InnerException is System.Net.WebException)
                {
                    var webException = ex.InnerException as System.Net.WebException;
                    if (webException.Status == System.Net.WebExceptionStatus.ProtocolError
                        && webException.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return AuthenticationResult.AuthFailIIS;
                    }
                }
                throw new Exception("Unexpected communication failure", ex);
            }
        }

        /// <summary>
        /// Same flow as TicketExecute for the customer service, but without session renewal: codes
        /// "1", "2" and "5" lead directly to "Authentication failed".
        /// </summary>
        protected TResponse CustomerExecute<TResponse>(OnExecute<TResponse> execute, out TResponse response) where TResponse : new()
        {
            response = new TResponse();
            var retCode = string.Empty;
            var status = AuthenticationResult.Ok;
            try
            {
                status = CustomerInnerExecute(execute, response, out retCode);
                // On a 401 the candidates come from GetCustomerServices, and the first one that
                // gets past 401 replaces _customerClient.
                if (status == AuthenticationResult.AuthFailIIS)
                {
                    foreach (var customerClient in GetCustomerServices())
                    {
                        _customerClient?.Abort();
                        _customerClient = customerClient;
                        status = CustomerInnerExecute(execute, response, out retCode);
                        if (status != AuthenticationResult.AuthFailIIS)
                            break;
                    }
                }

            }
            catch (SoApplicationExitException ex)
            {
                throw new SoApplicationExitException(ex);
            }
            catch (SoLoginCancelException ex)
            {
                throw new SoLoginCancelException(ex);
            }
            catch (ChannelTerminatedException ex)
            {
                throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new SoServerUnavailableException(ex, _siteInfo);
            }
            catch (SoServerErrorException ex)
            {
                throw new SoCSServicesException(string.Format("Error '{0}' on Server: {1}", ex.Response.ResponseCode, ex.Response.Message), ex);
            }
            catch (ProtocolException ex)
            {
                if (ex.InnerException != null)
                {
                    if (ex.InnerException is WebException iex)
                    {
                        if (iex.Response is HttpWebResponse httpResponse && httpResponse.StatusCode == HttpStatusCode.BadGateway)
                        {
                            throw new SoCSNotConfiguredException("SOAP ranges might not be configured.", ex);
                        }
                    }
                }
                Log.TraceError("Error CustomerExecute: " + ex.Message);
                throw new SoCSServicesException(string.Format("Error server -  {0}", ex.Message), ex);
            }
            catch (TimeoutException ex)
            {
                throw new SoTimeOutException("CustomerExecute timed out!", ex);
            }
            catch (Exception ex)
            {
                Log.TraceError("Error CustomerExecute: " + ex.Message);
                throw new SoCSServicesException(string.Format("Error server -  {0}", ex.Message), ex);
            }

            if (status == AuthenticationResult.Ok)
                return response;
            else
            {
                if (status == AuthenticationResult.ErrorRetCode)
                    throw new SoCSServicesException("Failed running method", retCode);
                else if (status == AuthenticationResult.Error)
                    throw new SoCSServicesException("Failed running method", "");
                else if (status == AuthenticationResult.AuthFailCS || status == AuthenticationResult.AuthFailIIS)
                    throw new SoCSServicesException("Authentication failed", retCode);
            }
            return response;
        }

        /// <summary>
        /// AuthFailIIS comes from an HTTP 401 at the transport, AuthFailCS from the service's own
        /// return codes.
        /// </summary>
        private enum AuthenticationResult
        {
            AuthFailIIS,
            AuthFailCS,
            ErrorRetCode,
            Error,
            Ok
        }

        /// <summary>
        /// Same classification as TicketInnerExecute, used by CustomerExecute.
        /// </summary>
        private AuthenticationResult CustomerInnerExecute<TResponse>(OnExecute<TResponse> execute, TResponse resp, out string retCode)
        {
            retCode = "";
            try
            {
                retCode = execute(resp);
                if (retCode == RetCodeSoapSuccess)
                    return AuthenticationResult.Ok;
                if (retCode == RetCodeSoapIncorrectLoginCustomer)
                    return AuthenticationResult.AuthFailCS;
                if (retCode == RetCodeSoapIncorrectLoginUser)
                    return AuthenticationResult.AuthFailCS;
                if (retCode == RetCodeSoapInvalidSession)
                    return AuthenticationResult.AuthFailCS;
                return AuthenticationResult.ErrorRetCode;
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                if (ex.InnerException is System.Net.WebException)
                {
                    var webException = ex.InnerException as System.Net.WebException;
                    if (webException.Status == System.Net.WebExceptionStatus.ProtocolError
                        && webException.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return AuthenticationResult.AuthFailIIS;
                    }
                }
                throw new Exception("Unexpected communication failure", ex);
            }
        }

        #endregion

        /// <summary>
        /// Builds a new ticket client for one security mode and credential type. It is called once
        /// lazily by TicketClient and once per candidate drawn from GetTicketServices.
        /// </summary>
        protected ticketServicePortTypeClient GenerateTicketService(BasicHttpSecurityMode mode, HttpClientCredentialType cred)
        {
            using (Logblock.Invoke("GenerateTicketService"))
            {
                // For an https endpoint the mode is lifted to one that uses TLS: None and
                // TransportCredentialOnly become Transport, and Message becomes
                // TransportWithMessageCredential. For example, the Windows candidate runs as
                // Transport with Windows credentials. Other modes and all http endpoints keep the
                // given mode.
                if (Endpoint.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
                {
                    switch (mode)
                    {
                        case BasicHttpSecurityMode.None:
                        case BasicHttpSecurityMode.TransportCredentialOnly:
                            mode = BasicHttpSecurityMode.Transport;
                            break;
                        case BasicHttpSecurityMode.Message:
                            mode = BasicHttpSecurityMode.TransportWithMessageCredential;
                            break;
                    }
                }

                BasicHttpBinding wsbinding = new BasicHttpBinding();
                wsbinding.Security.Mode = mode;
                // Replies above 4194304 bytes (4 MiB) are refused by the binding, even though the
                // string and array quotas set next allow 8 MiB.
                wsbinding.MaxReceivedMessageSize = 4194304;
                wsbinding.ReaderQuotas.MaxStringContentLength = 8388608; //needed for large base64 message bodies
                wsbinding.ReaderQuotas.MaxArrayLength = 8388608; //needed for large base64 message bodies
                wsbinding.SendTimeout = new TimeSpan(0, 2, 0);    //we need independence on CRM TimeOut settings as we might connect to uncontrolled servers of 3rd party
                wsbinding.ReceiveTimeout = new TimeSpan(0, 2, 0); //we need independence on CRM TimeOut settings as we might connect to uncontrolled servers of 3rd party
                // The credential type picks both the HTTP auth scheme and which credential block
                // below is filled.
                wsbinding.Security.Transport.ClientCredentialType = cred;

                var serv = new ticketServicePortTypeClient(wsbinding, new EndpointAddress(Endpoint));

                // Credentials
                var domain = GetDomanPart(_siteInfo.IISUsername);
                // Domain and user are split from IISUsername: name@corp gives domain corp and user
                // name, and CORP\name gives CORP and name.
                var usernm = GetUserNamePart(_siteInfo.IISUsername);
                // Basic gets the full IISUsername unsplit; Windows, Ntlm and Digest get the split
                // domain and user.
                if (cred == HttpClientCredentialType.Basic)
                {
                    serv.ClientCredentials.UserName.UserName = _siteInfo.IISUsername;
                    serv.ClientCredentials.UserName.Password = _siteInfo.IISPassword;
                }
                else if (cred == HttpClientCredentialType.Windows || cred == HttpClientCredentialType.Ntlm)
                {
                    serv.ClientCredentials.Windows.ClientCredential.Domain = domain;
                    serv.ClientCredentials.Windows.ClientCredential.UserName = usernm;
                    serv.ClientCredentials.Windows.ClientCredential.Password = _siteInfo.IISPassword;
                }
                else if (cred == HttpClientCredentialType.Digest)
                {
                    serv.ClientCredentials.HttpDigest.ClientCredential.Domain = domain;
                    serv.ClientCredentials.HttpDigest.ClientCredential.UserName = usernm;
                    serv.ClientCredentials.HttpDigest.ClientCredential.Password = _siteInfo.IISPassword;
                    // Digest additionally allows the service to impersonate the client's identity.
                    serv.ClientCredentials.HttpDigest.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
                }
                else
                {
                    /*** Anonymous option ***/
                }
                return serv;
            }
        }


        /// <summary>
        /// Lazy iterator: a client is built only when the executor's loop asks for the next one, so
        /// a loop that stops early builds no further clients. The first candidate has the same
        /// settings as the default TicketClient.
        /// </summary>
        protected IEnumerable<ticketServicePortTypeClient> GetTicketServices()
        {
            yield return GenerateTicketService(BasicHttpSecurityMode.None, HttpClientCredentialType.None);
            yield return GenerateTicketService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Windows);
            yield return GenerateTicketService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Digest);
            if (Endpoint.StartsWith("https", StringComparison.InvariantCultureIgnoreCase)) // Basic sends the password as it is
                yield return GenerateTicketService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Basic);
        }

        /// <summary>
        /// Same construction as GenerateTicketService but against CustomerEndpoint, so the https
        /// check looks at the derived customer address.
        /// </summary>
        protected customerServicePortTypeClient GenerateCustomerService(BasicHttpSecurityMode mode, HttpClientCredentialType cred)
        {
            using (Logblock.Invoke("GenerateCustomerService"))
            {
                if (CustomerEndpoint.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
                {
                    switch (mode)
                    {
                        case BasicHttpSecurityMode.None:
                        case BasicHttpSecurityMode.TransportCredentialOnly:
                            mode = BasicHttpSecurityMode.Transport;
                            break;
                        case BasicHttpSecurityMode.Message:
                            mode = BasicHttpSecurityMode.TransportWithMessageCredential;
                            break;
                    }
                }

                BasicHttpBinding wsbinding = new BasicHttpBinding();
                wsbinding.Security.Mode = mode;
                wsbinding.MaxReceivedMessageSize = 4194304;
                wsbinding.ReaderQuotas.MaxStringContentLength = 8388608; //needed for large base64 message bodies
                wsbinding.ReaderQuotas.MaxArrayLength = 8388608; //needed for large base64 message bodies
                wsbinding.SendTimeout = new TimeSpan(0, 2, 0);    //we need independence on CRM TimeOut settings as we might connect to uncontrolled servers of 3rd party
                wsbinding.ReceiveTimeout = new TimeSpan(0, 2, 0); //we need independence on CRM TimeOut settings as we might connect to uncontrolled servers of 3rd party
                wsbinding.Security.Transport.ClientCredentialType = cred;

                var serv = new customerServicePortTypeClient(wsbinding, new EndpointAddress(CustomerEndpoint));

                // Credentials
                var domain = GetDomanPart(_siteInfo.IISUsername);
                var usernm = GetUserNamePart(_siteInfo.IISUsername);
                if (cred == HttpClientCredentialType.Basic)
                {
                    serv.ClientCredentials.UserName.UserName = _siteInfo.IISUsername;
                    serv.ClientCredentials.UserName.Password = _siteInfo.IISPassword;
                }
                else if (cred == HttpClientCredentialType.Windows || cred == HttpClientCredentialType.Ntlm)
                {
                    serv.ClientCredentials.Windows.ClientCredential.Domain = domain;
                    serv.ClientCredentials.Windows.ClientCredential.UserName = usernm;
                    serv.ClientCredentials.Windows.ClientCredential.Password = _siteInfo.IISPassword;
                }
                else if (cred == HttpClientCredentialType.Digest)
                {
                    serv.ClientCredentials.HttpDigest.ClientCredential.Domain = domain;
                    serv.ClientCredentials.HttpDigest.ClientCredential.UserName = usernm;
                    serv.ClientCredentials.HttpDigest.ClientCredential.Password = _siteInfo.IISPassword;
                    serv.ClientCredentials.HttpDigest.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
                }
                else
                {
                    /*** Anonymous option ***/
                }
                return serv;
            }
        }


        /// <summary>
        /// Customer candidates come in the same order as GetTicketServices, and Basic is offered
        /// only when CustomerEndpoint is https.
        /// </summary>
        protected IEnumerable<customerServicePortTypeClient> GetCustomerServices()
        {
            yield return GenerateCustomerService(BasicHttpSecurityMode.None, HttpClientCredentialType.None);
            yield return GenerateCustomerService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Windows);
            yield return GenerateCustomerService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Digest);
            if (CustomerEndpoint.StartsWith("https", StringComparison.InvariantCultureIgnoreCase)) // Basic sends the password as it is
                yield return GenerateCustomerService(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Basic);
        }

        /// <summary>
        /// Returns the text after the first '@', otherwise the text before the first backslash,
        /// otherwise an empty string. For example, name@corp gives corp, CORP\name gives CORP, and
        /// a plain name gives an empty domain. With two '@' signs only the piece between them is
        /// returned.
        /// </summary>
        private string GetDomanPart(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return string.Empty;
            if (userName.Contains('@'))
            {
                return userName.Split(new char[] { '@' })[1];
            }
            else if (userName.Contains('\\'))
            {
                return userName.Split(new char[] { '\\' })[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// Counterpart of GetDomanPart: returns the text before the first '@', otherwise the text
        /// after the first backslash up to any second one, otherwise the whole name; null or empty
        /// gives an empty string.
        /// </summary>
        private string GetUserNamePart(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return string.Empty;
            if (userName.Contains('@'))
            {
                return userName.Split(new char[] { '@' })[0];
            }
            else if (userName.Contains('\\'))
            {
                return userName.Split(new char[] { '\\' })[1];
            }
            return userName;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        [Obsolete]
        public ICollection<Core.Match> LookupPerson(string senderEmail, string senderName)
        {
            throw new NotSupportedException();
        }
    }
}
