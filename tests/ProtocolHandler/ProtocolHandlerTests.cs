/*
 * Exercises the somail: protocol handler in two ways. ProtocolHandlerProgramTests starts the built
 * handler executable under mono, with HOME, XDG_CONFIG_HOME and the Mono registry moved into a
 * temporary folder for each test. It then checks the registration switches, the help text and a
 * task URL through the child's standard output and the registry files it writes.
 * ProtocolHandlerTaskTests calls SydaLor.ProtocolHandler directly in this process after
 * SaveSite(_servers.Facade) stores the site. It checks the mails, sent items and import rows each
 * task leaves in Outlook and on the CRM side. In both classes a handled task is expected to be
 * gone from the CRM's task store.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Outlook;
using ZenreTix.Tests.Client;
using Exception = System.Exception;

namespace ZenreTix.Tests.ProtocolHandler
{
    // The handler program's switches, run as a child `mono` process with its own HOME and registry.
    // The program reads LocalPreferences first, which needs PresentationFramework (see tests/Client):
    // the child gets the type-only stand-in on MONO_PATH, as README starts it.
    [Collection("Site file")]
    public class ProtocolHandlerProgramTests : IClassFixture<CrmServers>, IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder to use
        /// as the child's HOME, config and registry root.
        /// </summary>
        readonly string _temp = Path.Combine(Path.GetTempPath(), "handler-" + Guid.NewGuid().ToString("N"));
        readonly CrmServers _servers;

        public ProtocolHandlerProgramTests(CrmServers servers)
        {
            _servers = servers;
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // Resets the site-folder override set by TaskUrlOpensTheMailInTheProgramsOutlook, so
            // later tests in the "Site file" collection use the default folder again; an
            // IOException while deleting the temporary folder is ignored.
            SiteInfo.SiteDirectoryOverride = null;
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        /// <summary>
        /// Starts the handler with one raw argument string and returns all it wrote to standard
        /// output; a child that runs longer than 60 seconds is killed and the test fails.
        /// </summary>
        string Run(string arg)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenreTix.Mail.ProtocolHandler.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // With HOME and XDG_CONFIG_HOME in the temporary folder, the child touches none of the
            // settings of the user running the tests; MONO_REGISTRY_PATH makes its registry writes
            // land as files under _temp/registry, where the tests read them.
            info.EnvironmentVariables["HOME"] = _temp;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(_temp, ".config");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_temp, "registry");
            info.EnvironmentVariables["MONO_PATH"] = WpfTypesForMono.Folder;
            using (var process = Process.Start(info))
            {
                // Both pipes are read asynchronously before the wait, so a child that fills its
                // output or error pipe cannot block while the test waits for it to exit; the error
                // text is read only to drain it.
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    Assert.True(false, "the handler did not end (a message box?)");
                }
                // Result is taken after the exit, when the read holds the complete output.
                return output.Result;
            }
        }

        [Fact]
        public void RegisterAndUnregisterTheSoMailProtocol()
        {
            Run("/r");
            // Mono's file registry keeps each key as a folder with a values.xml file, so the open
            // command is read as XML, where its quotes appear as &quot;: the expected value is the
            // quoted exe path followed by a quoted "%1".
            var command = Path.Combine(_temp, "registry", "ClassesRoot", "somail", "shell", "open", "command", "values.xml");
            Assert.Contains("ZenreTix.Mail.ProtocolHandler.exe&quot; &quot;%1&quot;", File.ReadAllText(command));
            Assert.Contains("URL Protocol", File.ReadAllText(Path.Combine(_temp, "registry", "ClassesRoot", "somail", "values.xml")));

            Run("/u");
            // Unregistering removes the whole somail key folder, not only its values.
            Assert.False(Directory.Exists(Path.Combine(_temp, "registry", "ClassesRoot", "somail")));
        }

        [Fact]
        public void HelpListsTheSwitches()
        {
            var output = Run("/?");
            Assert.Contains("/r     Register the protocol handler", output);
            Assert.Contains("/u     Unregister the protocol handler", output);
        }

        // The program's own Outlook (the stand-in of the child process) prints what its inspector shows.
        [Fact]
        public void TaskUrlOpensTheMailInTheProgramsOutlook()
        {
            // Points this process's SaveSite at the ZenreTix/MailLink folder under the child's
            // XDG_CONFIG_HOME, so the handler process finds the site written here.
            SiteInfo.SiteDirectoryOverride = Directory.CreateDirectory(Path.Combine(_temp, ".config", "ZenreTix", "MailLink")).FullName;
            SiteFileTests.SaveSite(_servers.Facade);

            // The whole URL is quoted so mono hands it to the handler as one argument; the task id
            // travels as Base64 of its UTF-8 bytes.
            var output = Run("\"somail:outlook&taskid=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("a1b2c3")) + "\"");

            Assert.Contains("Outlook: inspector shows new mail \"Your contract and our prices\"", output);
            Assert.Contains("2 attachment(s): contract.txt, pricelist.txt", output);
            // After opening the mail, the handler has deleted the task on the CRM side.
            Assert.False(_servers.Facade.Data.Tasks.ContainsKey("a1b2c3"));
        }
    }

    // somail: URLs through SydaLor's own classes in this process: the Outlook stand-in lives in one process,
    // so a child handler would get an Outlook of its own. The CRM stand-in serves the tasks.
    [Collection("Site file")]
    public class ProtocolHandlerTaskTests : SiteFileTests
    {
        public ProtocolHandlerTaskTests(CrmServers servers) : base(servers)
        {
        }

        /// <summary>
        /// Encodes text the way task ids and URL values are sent: UTF-8 bytes in Base64.
        /// </summary>
        static string B64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        static void Execute(string url)
        {
            new SydaLor.ProtocolHandler(url).Execute();
        }

        // The newest mail of that subject that Outlook shows in an inspector.
        static MailItem Shown(string subject)
        {
            // Last with a predicate throws InvalidOperationException when no inspector shows a
            // mail of that subject, so a task that opened nothing fails here.
            return new Application().Inspectors.Cast<Inspector>().Select(i => i.CurrentItem as MailItem).Last(m => m != null && m.Subject == subject);
        }

        [Fact]
        public void NewMailTaskOpensMailWithCrmDocumentsAndDeletesTheTask()
        {
            SaveSite(_servers.Facade);

            Execute("somail:outlook&taskid=" + B64("a1b2c3"));

            var mail = Shown("Your contract and our prices");
            Assert.Contains("contract and our price list", mail.Body);
            Assert.Equal(new[] { "contract.txt", "pricelist.txt" }, mail.Attachments.Cast<Attachment>().Select(a => a.FileName).ToArray());
            Assert.Contains("ola.hansen@acme.example", mail.Recipients.Cast<Recipient>().Select(r => r.Address));
            Assert.False(_servers.Facade.Data.Tasks.ContainsKey("a1b2c3"));
        }
        [Fact]
        public void ReplyTaskOpensTheCrmMailAndRepliesToIt()
        {
            SaveSite(_servers.Facade);
            var inspectors = new Application().Inspectors;
            // Counting the inspectors first lets the assertions skip every inspector open before
            // the task, so only a mail this task opened can count as the reply.
            int before = inspectors.Count;

            Execute("somail:outlook&taskid=" + B64("g7h8i9"));

            var reply = inspectors.Cast<Inspector>().Skip(before).Select(i => i.CurrentItem as MailItem).Last(m => m != null);
            Assert.StartsWith("RE:", reply.Subject, StringComparison.OrdinalIgnoreCase);
            // The reply is only opened for editing, not sent.
            Assert.False(reply.Sent);
            Assert.False(_servers.Facade.Data.Tasks.ContainsKey("g7h8i9"));
        }

        [Fact]
        public void PercentEncodedTaskWithPlainTextRecipientsKeepsTheirAddresses()
        {
            SaveSite(_servers.Facade);
            _servers.Facade.Data.Tasks["plain"] = System.Xml.Linq.XElement.Parse(
                "<zenretix><mails><mail action='new'><subject>Plain recipients</subject><to>kari@acme.example;per@acme.example</to><plainbody>Hello</plainbody></mail></mails></zenretix>");

            // Base64 of the 5 bytes of "plain" is 8 characters ending in one "=", which is sent as
            // %3D, so the handler must undo the percent-encoding before it decodes the task id.
            Execute("somail:outlook&taskid=" + B64("plain").Replace("=", "%3D"));

            var mail = Shown("Plain recipients");
            // The plain-text to element holds two addresses split by ";", and both must come out
            // as recipients, in that order.
            Assert.Equal(new[] { "kari@acme.example", "per@acme.example" }, mail.Recipients.Cast<Recipient>().Select(r => r.Address).ToArray());
        }

        [Fact]
        public void NewMailWithoutBodyGetsTheCrmMailBodyAndTheArchiveFlag()
        {
            SaveSite(_servers.Facade);
            _servers.Facade.Data.Tasks["empty"] = System.Xml.Linq.XElement.Parse(
                "<zenretix><mails><mail action='new'><subject>Empty mail</subject><to><personid>1</personid></to></mail></mails></zenretix>");

            Execute("somail:outlook&taskid=" + B64("empty"));

            var mail = Shown("Empty mail");
            // A new mail without a body gets the CRM mail body in HTML with the {fullName}
            // placeholder replaced, and the archive flag set.
            Assert.Contains("Kind regards", mail.HTMLBody);
            Assert.DoesNotContain("{fullName}", mail.HTMLBody);
            Assert.True(ArchiveFlagHelper.GetFor(mail));
        }

        [Fact]
        public void SendTaskSendsTheMail()
        {
            SaveSite(_servers.Facade);
            _servers.Facade.Data.Tasks["send"] = System.Xml.Linq.XElement.Parse(
                "<zenretix><mails><mail action='send'><subject>Sent by the CRM</subject><to><name>Kari</name><address>kari@acme.example</address></to><plainbody>Hi</plainbody></mail></mails></zenretix>");

            Execute("somail:outlook&taskid=" + B64("send"));

            // An action of "send" sends the mail, so the check looks in the default Sent Mail
            // folder rather than in an inspector.
            var sent = new Application().Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Cast<object>().OfType<MailItem>();
            Assert.Contains(sent, m => m.Subject == "Sent by the CRM" && m.Recipients.Cast<Recipient>().Any(r => r.Address == "kari@acme.example"));
            Assert.False(_servers.Facade.Data.Tasks.ContainsKey("send"));
        }

        // The task of an import from Outlook: the mail users of Outlook's address book go to the CRM's import batch.
        [Fact]
        public void ImportTaskUploadsTheAddressBooksMailUsersToTheBatch()
        {
            SaveSite(_servers.Facade);
            // Redemption's RDOSession is opened on Outlook's own MAPI session, so entries added to
            // this address list are the ones the handler reads.
            var book = new Redemption.RDOSession { MAPIOBJECT = new Application().Session.MAPIOBJECT }.AddressBook.DefaultAddressList.AddressEntries;
            var known = new Redemption.RDOAddressEntry { FirstName = "Kari", LastName = "Nordmann" };
            known.SetContact(new Redemption.RDOContactItem { EntryID = "kari", Email1AddressType = "SMTP", Email1Address = "kari@acme.example" });
            // Three entries go into the list: one whose address comes from a linked contact, one
            // with its own SMTP address and company, and one with DisplayType = 1.
            book.Add(known);
            book.Add(new Redemption.RDOAddressEntry { FirstName = "Per", LastName = "Olsen", SMTPAddress = "per.olsen@fjord.example", CompanyName = "Fjord Shipping AS" });
            book.Add(new Redemption.RDOAddressEntry { DisplayType = 1, LastName = "Sales team", SMTPAddress = "sales@acme.example" });

            // batchTaskId=9 names the CRM import batch that the rows are counted against.
            Execute("somail:outlook&taskid=" + B64("imp001") + "&batchTaskId=9");

            var data = _servers.Facade.Data;
            var per = data.PersonsByEmail("per.olsen@fjord.example").Single();
            // Per Olsen's CompanyName must become a CRM company that his person row links to.
            Assert.Equal("Fjord Shipping AS", data.Companies.Single(c => c.Id == per.CompanyId).Name);
            // Of the three entries added, the batch must report 2 imported rows.
            Assert.Equal(2, data.ImportedRows[9]);
            Assert.False(data.Tasks.ContainsKey("imp001"));
        }

        [Fact]
        public void ConfigUrlWritesTheSite()
        {
            // The config data is itself a query string with Base64 values, and the whole string is
            // Base64-encoded again for the URL; no site is saved first, since this task is the one
            // that writes it.
            var configData = "ticket=" + B64("7T:abc") + "&companyName=" + B64("Acme AS");
            Execute("somail:outlook&taskid=" + B64("config") + "&user=" + B64("jdoe") + "&url=" + B64(_servers.Facade.BaseUrl) + "&configdata=" + B64(configData));

            var site = SiteInfo.Load();
            // The service URL is the given base URL with Services/MailLinkService.svc appended.
            Assert.Equal(_servers.Facade.BaseUrl + "Services/MailLinkService.svc", site.ServiceUrl);
            Assert.Equal("jdoe", site.SoUsername);
            Assert.Equal("7T:abc", site.Ticket);
            Assert.Equal("Acme AS", site.Name);
        }
    }
}
