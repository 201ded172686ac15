// Stand-in for the CRM server: the console program.
//   mono CrmServer.exe <base url> [data file] [--no-netserver-facade]
// Hosts the stand-in under the base URL (e.g. http://127.0.0.1:8080/crm/), prints its URLs and
// one line per request, and runs until stopped (Ctrl+C or kill); it does not read stdin, so it
// also runs without one.
using System;
using System.Linq;
using System.Threading;

namespace ZenreTix.Stubs.Crm
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var positional = args.Where(a => !a.StartsWith("--")).ToList();
            var options = args.Where(a => a.StartsWith("--")).ToList();
            if (positional.Count < 1 || positional.Count > 2 || options.Any(o => o != "--no-netserver-facade"))
            {
                Console.Error.WriteLine("usage: mono CrmServer.exe <base url> [data file] [--no-netserver-facade]");
                return 1;
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (var server = new CrmServer(positional[0], positional.Count > 1 ? positional[1] : null, !options.Contains("--no-netserver-facade")))
            {
                server.Log = Console.Out;
                server.Start();
                Console.WriteLine("CRM stand-in running. MailLink service: " + server.ServiceUrl);
                Console.WriteLine("Customer service: " + server.CsTicketUrl + " , " + server.CsCustomerUrl);
                Console.WriteLine("Server features: " + server.ServerFeatures);
                Console.WriteLine("Press Ctrl+C to stop.");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
