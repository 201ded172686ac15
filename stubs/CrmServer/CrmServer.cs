// Stand-in for the CRM server: hosts, under a base URL, the MailLink WCF service at
// <base>Services/MailLinkService.svc and the customer-service SOAP endpoints at <base>cs/soapTicket
// and <base>cs/soapCustomer, over one in-memory CrmData. Usable in-process (tests) and from Program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ZenreTix.MailLink;

namespace ZenreTix.Stubs.Crm
{
    public class CrmServer : IDisposable
    {
        readonly List<ServiceHost> _hosts = new List<ServiceHost>();
        readonly Dictionary<string, int> _tickets = new Dictionary<string, int>();
        readonly Dictionary<string, int> _csSessions = new Dictionary<string, int>();

        public string BaseUrl { get; private set; }
        public string ServiceUrl { get { return BaseUrl + "Services/MailLinkService.svc"; } }
        public string CsTicketUrl { get { return BaseUrl + "cs/soapTicket"; } }
        public string CsCustomerUrl { get { return BaseUrl + "cs/soapCustomer"; } }
        public CrmData Data { get; private set; }
        public bool NetserverFacade { get; private set; }
        // One line per request when set (the console program sets it to stdout).
        public TextWriter Log { get; set; }

        public CrmServer(string baseUrl, string dataFile = null, bool netserverFacade = true)
        {
            BaseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
            Data = CrmData.Load(dataFile);
            NetserverFacade = netserverFacade;
        }

        // The features every MailLink response advertises; without NetserverFacade the client
        // takes its customer-service SOAP path.
        public string ServerFeatures
        {
            get
            {
                var features = new List<string> { MailLinkFeatureNames.Personize, MailLinkFeatureNames.Suggestions, MailLinkFeatureNames.CreateStandaloneContact,
                    MailLinkFeatureNames.SupportsPersonEmailAndDocumentSearch, MailLinkFeatureNames.SupportsReportingUsageStats,
                    MailLinkFeatureNames.SupportsBufferedTemplates, MailLinkFeatureNames.SupportsUpdatingAppointments };
                if (NetserverFacade)
                    features.Add(MailLinkFeatureNames.NetserverFacade);
                return string.Join("|", features);
            }
        }

        public void Start()
        {
            var mailLink = new ServiceHost(new MailLinkService(this), new Uri(BaseUrl));
            mailLink.AddServiceEndpoint(typeof(IMailLinkWcfService5), Binding(), "Services/MailLinkService.svc");
            var cs = new ServiceHost(new CustomerServiceSoap(this), new Uri(BaseUrl));
            cs.AddServiceEndpoint(typeof(ICustomerServiceSoap), Binding(), "cs/soapTicket");
            cs.AddServiceEndpoint(typeof(ICustomerServiceSoap), Binding(), "cs/soapCustomer");
            foreach (var host in new[] { mailLink, cs })
            {
                // No help page at the base address: both hosts share it.
                var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
                debug.IncludeExceptionDetailInFaults = true;
                debug.HttpHelpPageEnabled = false;
                foreach (var endpoint in host.Description.Endpoints)
                    endpoint.Behaviors.Add(new CloseConnections());
                host.Open();
                _hosts.Add(host);
            }
        }

        static BasicHttpBinding Binding()
        {
            var binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 64 * 1024 * 1024;
            return binding;
        }

        public void Dispose()
        {
            foreach (var host in _hosts)
                host.Abort();
            _hosts.Clear();
        }

        // Every answer closes its connection: Mono's client loses a request now and then when it
        // reuses a kept-alive connection (it waits for ever on a request it never sends).
        class CloseConnections : IEndpointBehavior, IDispatchMessageInspector
        {
            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher dispatcher) { dispatcher.DispatchRuntime.MessageInspectors.Add(this); }
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection parameters) { }
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime runtime) { }
            public void Validate(ServiceEndpoint endpoint) { }
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext context) { return null; }

            public void BeforeSendReply(ref Message reply, object state)
            {
                var http = new HttpResponseMessageProperty();
                http.Headers["Connection"] = "close";
                reply.Properties[HttpResponseMessageProperty.Name] = http;
            }
        }

        internal void Trace(string line)
        {
            if (Log != null)
                lock (Log)
                    Log.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + line);
        }

        // Checks user name and password against the associates; hands out a new ticket (MailLink)
        // or session key (customer service).
        internal string Login(string user, string password, bool customerService)
        {
            var associate = Data.Associates.FirstOrDefault(a => string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase) && a.Password == (password ?? string.Empty));
            if (associate == null || (customerService && !associate.CsLicense))
                return null;
            var ticket = (customerService ? "cs:" : "7T:") + Guid.NewGuid().ToString("N");
            (customerService ? _csSessions : _tickets)[ticket] = associate.Id;
            return ticket;
        }

        internal string TicketUrl(Ticket ticket)
        {
            return BaseUrl + "cs/ticket/" + ticket.Id;
        }

        internal Associate UserOf(string ticket, bool customerService)
        {
            int id;
            return ticket != null && (customerService ? _csSessions : _tickets).TryGetValue(ticket, out id) ? Data.AssociateById(id) : null;
        }
    }
}
