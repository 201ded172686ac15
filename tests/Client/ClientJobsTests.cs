/*
 * Gives the mail client's service layer two live CRM servers on free loopback ports: one reports
 * the NetserverFacade feature and one does not. The CrmServers fixture installs the WPF type
 * resolver, sets the client's local preferences by reflection and starts both servers.
 * SiteFileTests then gives every test a folder of its own and points the static
 * SiteInfo.SiteDirectoryOverride there. Each test saves a site file for the server it needs,
 * builds a client that reads it, and drives authentication, lookup, documents, templates, customer
 * service, preferences and usage against that server. Classes sharing the override run in the
 * "Site file" collection so they do not run in parallel. ClientRulesTests check encoding helpers
 * that need no server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Xunit;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Core;
using ZenreTix.Stubs.Crm;
using MailLinkClient = ZenreTix.MailLink.Client.MailLink;

namespace ZenreTix.Tests.Client
{
    // Mono has no WPF (PresentationFramework). The client's LocalPreferences holds window settings
    // typed over ZenreTix.MailLink.Controls's windows, so loading it needs System.Windows.Window and IStyleConnector to
    // exist; where the assembly can't be found, tests load the type-only stand-in
    // (stubs/PresentationFramework), copied to mono/. Nothing WPF runs on it.
    static class WpfTypesForMono
    {
        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mono");

        /// <summary>
        /// Adds a resolver that answers only a request for PresentationFramework, loading it from
        /// Folder; any other name falls through with null. The runtime asks the handler only when
        /// normal loading fails, and each call adds another handler.
        /// </summary>
        public static void Install()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                new AssemblyName(e.Name).Name == "PresentationFramework" ? Assembly.LoadFrom(Path.Combine(Folder, "PresentationFramework.dll")) : null;
        }
    }

    // Two CRM stand-ins for the client's jobs: one with NetserverFacade (WCF customer service), one
    // without (customer-service SOAP). The client's local preferences are given without the registry.
    public class CrmServers : IDisposable
    {
        /// <summary>
        /// Start's flag sets the difference between the two: true for Facade, false for NoFacade.
        /// </summary>
        public readonly CrmServer Facade, NoFacade;
        /// <summary>
        /// Unique per fixture, so repeated or parallel runs never share files. Dispose deletes it.
        /// </summary>
        public readonly string Temp = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));

        public CrmServers()
        {
            Directory.CreateDirectory(Temp);
            WpfTypesForMono.Install();
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("APPDATA")))
                Environment.SetEnvironmentVariable("APPDATA", Temp); // the log's settings file
            SetLocalPreferences();
            Facade = Start(true);
            NoFacade = Start(false);
        }

        // Its own method, so that LocalPreferences loads after WpfTypesForMono is installed.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void SetLocalPreferences()
        {
            // GetUninitializedObject creates the preferences without running any constructor, so
            // nothing is read from the registry. Only BufferSize is set; every other field keeps
            // its default.
            var prefs = (LocalPreferences)FormatterServices.GetUninitializedObject(typeof(LocalPreferences));
            prefs.BufferSize = 1; // KB: uploads and downloads go in several parts
            // Replaces the private static _instance field, looked up by name, with this object for
            // the whole process. A rename of that field makes GetField return null, and this line
            // then throws.
            typeof(LocalPreferences).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, prefs);
        }

        static CrmServer Start(bool facade)
        {
            // Binding port 0 lets the system pick a free loopback port. The listener is stopped at
            // once so the server can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new CrmServer("http://127.0.0.1:" + port + "/crm/", null, facade);
            server.Start();
            return server;
        }

        public void Dispose()
        {
            Facade.Dispose();
            NoFacade.Dispose();
            // Only IOException is caught, so a folder that cannot be deleted, for example because
            // a file is still open, is left behind while other exceptions still propagate.
            try { Directory.Delete(Temp, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Tests whose client reads the site from a default.site of their own, in a temporary folder.
    /// </summary>
    public abstract class SiteFileTests : IClassFixture<CrmServers>, IDisposable
    {
        protected readonly CrmServers _servers;
        protected readonly string _dir;

        /// <summary>
        /// Each test gets a fresh folder under the fixture's Temp, and the static override points
        /// there, so the client reads only this test's site file.
        /// </summary>
        protected SiteFileTests(CrmServers servers)
        {
            _servers = servers;
            _dir = Path.Combine(servers.Temp, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            SiteInfo.SiteDirectoryOverride = _dir;
        }

        public void Dispose()
        {
            // Cleared after each test, so a later test in another class never reads this folder.
            SiteInfo.SiteDirectoryOverride = null;
        }

        // The site as the configuration tool writes it: a web site with stored credentials.
        internal static void SaveSite(CrmServer server, string ticket = "")
        {
            // The ticket defaults to empty. The stored user name and password are what let the
            // client log in again when a ticket is refused.
            new SiteInfo(server.BaseUrl) { UseClient = ClientType.Web, SoUsername = "jdoe", SoPassword = "secret", Ticket = ticket }.Save();
        }
    }

    [Collection("Site file")] // SiteInfo.SiteDirectoryOverride is one static setting
    public class ClientJobsTests : SiteFileTests
    {
        public ClientJobsTests(CrmServers servers) : base(servers)
        {
        }

        MailLinkClient Client(CrmServer server, string ticket = "")
        {
            // The site is saved first because the new client takes its site from the file, not
            // from arguments.
            SaveSite(server, ticket);
            return new MailLinkClient { MailClient = "Outlook", MailClientVersion = "16.0" };
        }

        [Fact]
        public void UnknownTicketIsRenewedWithStoredCredentials()
        {
            // A ticket the server does not know forces Authenticate to log in with the stored
            // credentials. The new ticket must keep the 7T: prefix, differ from the stale one, and
            // stay the same across a further service call.
            var client = Client(_servers.Facade, "7T:stale");
            Assert.True(client.Authenticate());
            var ticket = client.Factory.Site.Ticket;
            Assert.StartsWith("7T:", ticket);
            Assert.NotEqual("7T:stale", ticket);
            Assert.Equal("jdoe", client.Service.GetServerInfo().Username);
            Assert.Equal(ticket, client.Factory.Site.Ticket); // the new ticket is used without another login
        }

        [Fact]
        public void LoginThatFailsUnexpectedlyIsOver()
        {
            var site = new SiteInfo(_servers.Facade.BaseUrl) { UseClient = ClientType.Web, SoUsername = "jdoe", SoPassword = "secret", RememberMe = true };
            // The login delegate throws. Login must pass that exception on, and InLogin must be
            // false afterwards.
            Assert.Throws<InvalidOperationException>(() => LoginHelper.Login(site, (s, u, p) => { throw new InvalidOperationException(); }));
            Assert.False(LoginHelper.InLogin);
        }

        [Fact]
        public void BasicAuthenticationIsTriedOnlyOverHttps()
        {
            foreach (var url in new[] { "http://crm.example/crm/", "https://crm.example/crm/" })
            {
                var site = new SiteInfo(url) { RememberMe = true, IISUsername = "jdoe", IISPassword = "secret" };
                var saved = 0; // the factories tried before the login dialog is shown (which can't open here)
                // The enumerator is lazy: each MoveNext yields the next factory to try. When it
                // runs out or throws, the catch ends the count, which is then the number of
                // factories yielded before that.
                using (var factories = ChannelFactoryInfo.GetChannelFactories(site).GetEnumerator())
                    try { while (factories.MoveNext()) saved++; } catch (Exception) { }
                Assert.Equal(url.StartsWith("https") ? 5 : 4, saved); // Windows, NTLM as the user, NTLM, Digest (, Basic)
            }
        }

        [Fact]
        public void HelloGivesTheServerFeatures()
        {
            var client = Client(_servers.Facade);
            Assert.True(client.Authenticate());
            var features = client.GetMailLinkServerFeatures();
            Assert.True(features.SupportsNetserverFacade && features.SupportsBufferedTemplates && features.SupportsPersonize);
            Assert.True(client.SupportsDedicatedEmailTemplates);
        }

        [Fact]
        public void LookupFindsPersonByEmail()
        {
            // LookupPerson takes an address and a name. The single match must have Id 1 and
            // ParentId 1.
            var matches = Client(_servers.Facade).Service.LookupPerson("kari@acme.example", "Kari");
            var match = Assert.Single(matches);
            Assert.Equal(new[] { "1", "1" }, new[] { match.Id, match.ParentId });
        }

        [Fact]
        public void DocumentUploadsInPartsAndDownloadsBack()
        {
            var service = Client(_servers.Facade).Service;
            var file = Path.Combine(_dir, "mail.eml");
            var content = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("Subject: parts\r\n", 200)));
            File.WriteAllBytes(file, content); // 3200 bytes: four parts of 1 KB
            var info = new ZenreTix.Mail.DocumentInfo { ContactId = 1, PersonId = 1, Title = "parts", ForeignKey = "<parts@acme.example>", Date = DateTime.Now };
            var upload = new FileUploadHelper(service, info, file, false);
            var done = new ManualResetEvent(false);
            object error = null;
            // ProgressCompleted hands over an error object, or null on success. The test waits up
            // to 30 seconds for it, since Start returns before the upload ends.
            upload.ProgressCompleted += (state, e) => { error = e; done.Set(); };
            upload.Start();
            Assert.True(done.WaitOne(30000));
            Assert.Null(error);
            Assert.Equal(FileUploadHelper.ProgressState.Finished, upload.State);
            Assert.True(upload.DocInfo.DocumentId > 0);

            // The archived state is looked up by the same foreign key the upload set, and must
            // name the uploaded document.
            var state = service.GetDocumentArchivedState("<parts@acme.example>");
            Assert.True(state.IsArchived);
            Assert.Equal(upload.DocInfo.DocumentId, state.DocumentId);

            string streamId;
            DocumentMetadataInfo metadata;
            // Reading back takes three steps. Begin gives a stream id and metadata carrying the
            // length, the download fetches that many bytes, and End closes the stream.
            Assert.True(service.BeginReadDocumentStream(upload.DocInfo.DocumentId, out streamId, out metadata));
            byte[] data;
            Assert.True(FileDownloadHelper.DownloadDocumentWithStreamId(service, streamId, metadata.DocumentLength, out data));
            Assert.True(service.EndReadDocumentStream(streamId));
            Assert.Equal(content, data);
        }

        [Fact]
        public void GetDocumentStreamReadsADocument()
        {
            var client = Client(_servers.Facade);
            // Document 1001 is part of the server's seeded data. Its content and file name must
            // come back unchanged.
            var doc = _servers.Facade.Data.Documents.First(d => d.Id == 1001);
            DocumentMetadataInfo metadata;
            var stream = new MemoryStream();
            client.GetDocumentStream(doc.Id, out metadata).GetStream().CopyTo(stream);
            Assert.Equal(doc.Content, stream.ToArray());
            Assert.Equal("contract.txt", metadata.FileName);
        }

        [Fact]
        public void EmptyDocumentDownloads()
        {
            var client = Client(_servers.Facade);
            var service = client.Service;
            string streamId;
            // Beginning with length 0 and ending with no write in between creates an empty
            // document. Reading it must then copy zero bytes rather than fail.
            Assert.True(service.BeginWriteDocumentStream(0, out streamId));
            var id = service.EndWriteDocumentStream(streamId, new DocumentInfo { Contact = 1, Person = 1, Title = "empty", FileName = "empty.txt" }).DocumentId;
            DocumentMetadataInfo metadata;
            var stream = new MemoryStream();
            client.GetDocumentStream(id, out metadata).GetStream().CopyTo(stream);
            Assert.Equal(0, stream.Length);
        }

        [Fact]
        public void ArchiveTaskCreatesAppointment()
        {
            var service = Client(_servers.Facade).Service;
            var result = service.ArchiveTask(new ArchiveTaskData { Contact = 1, Person = 1, TaskId = 1, DoDate = DateTime.Now, Description = "Call back", ForeignKey = "<task@acme.example>" });
            Assert.True(result.AppointmentId > 0);
            // The appointment id returned by ArchiveTask must match the one the archived state
            // reports for the task's foreign key.
            Assert.Equal(result.AppointmentId, service.GetDocumentArchivedState("<task@acme.example>").AppointmentId);
        }

        [Fact]
        public void NewCompanyIsFound()
        {
            var service = Client(_servers.Facade).Service;
            // The created company's Id comes back as a string. A search by the start of its name
            // must return it.
            var created = service.CreateNewCompany(new CompanyInfo { CompanyName = "Umbrella Test AS", Department = "Oslo", CountryId = 1, BusinessId = 1, CategoryId = 1, OurContactId = 1 });
            Assert.True(int.Parse(created.Id) > 0);
            Assert.Contains(service.GetMatchesByType(MatchType.Contact, "Umbrella Test", ""), m => m.Id == created.Id);
        }

        [Fact]
        public void MergedDocumentFillsTemplate()
        {
            byte[] data;
            // Merging template 101 with the ids 1 and 1 must put the seeded person's first name
            // into the output.
            Assert.True(Client(_servers.Facade).GetMergedDocument(1, 1, 101, out data));
            Assert.Contains("Kari", Encoding.UTF8.GetString(data));
        }

        [Fact]
        public void EmailFromTemplateWithoutDialog()
        {
            var client = Client(_servers.Facade);
            ZenreTix.Mail.DocumentInfo doc;
            Assert.True(client.CreateEmailFromTemplateWithoutDialog(out doc, 101));
            Assert.Equal(101, doc.TemplateId);
            Assert.Contains("Subject: Welcome to Nordlys Data AS", new StreamReader(doc.BinaryStream.GetStream()).ReadToEnd());
        }

        [Fact]
        public void EmailTemplatesAreTheMailTemplates()
        {
            var ids = Client(_servers.Facade).GetEmailTemplates().Select(m => m.Id).ToList();
            Assert.Contains("101", ids);
            Assert.Contains("102", ids);
            // Template 103 is not a mail template, so it must not be listed.
            Assert.DoesNotContain("103", ids); // offer.htm
        }

        [Fact]
        public void ProtocolHandlerCallsReadTaskAndAssociates()
        {
            // The task info is read, then deleted, and a second read must be empty. IsAssociate
            // must be true for the seeded associate's address and false for a customer contact's.
            var client = Client(_servers.Facade);
            Assert.Contains("<zenretix", client.GetTaskInfo("g7h8i9"));
            client.DeleteTaskInfo("g7h8i9");
            Assert.True(string.IsNullOrEmpty(client.GetTaskInfo("g7h8i9")));
            Assert.True(client.IsAssociate("john.doe@nordlys.example"));
            Assert.False(client.IsAssociate("kari@acme.example"));
        }

        [Fact]
        public void ArchivePersonCreatesPersonWithoutDialog()
        {
            var client = Client(_servers.Facade);
            var info = new ZenreTix.Mail.PersonInfo { ContactId = 2, FirstName = "Nina", LastName = "Newcomer", EMails = new[] { "nina@globex.example" },
                DirectPhoneNumbers = new string[0], MobileNumbers = new[] { "+44 7700 900000" } };
            Assert.True(client.ArchivePerson(info));
            var match = Assert.Single(client.Service.LookupPerson("nina@globex.example", ""));
            Assert.Equal("2", match.ParentId);
            // Reads the server's data directly, under a lock on it as the other direct reads do,
            // to check that the mobile number was stored.
            lock (_servers.Facade.Data)
                Assert.Equal("+44 7700 900000", _servers.Facade.Data.Persons.Single(p => p.Id.ToString() == match.Id).Mobile);
        }

        [Fact]
        public void UserPreferencesLoadAndSave()
        {
            var service = Client(_servers.Facade).Service;
            var prefs = new UserPreferences(service);
            // The defaults come from the server's seeded preferences. Changes are saved and read
            // back through a new UserPreferences, and DeleteAfterArchive is then set back to false
            // so later tests start from the same state.
            Assert.Equal(2, prefs.DefaultOutgoingEmailTypeID);
            Assert.True(prefs.ArchiveMailSentFromZenreTix);
            Assert.Equal(DayOfWeek.Monday, prefs.FirstDayOfWeek);
            prefs.DeleteAfterArchive = true;
            prefs.LargeAttachmentWarningTreshold = 25;
            prefs.Save();

            var again = new UserPreferences(service);
            Assert.True(again.DeleteAfterArchive);
            Assert.Equal(25, again.LargeAttachmentWarningTreshold);
            again.DeleteAfterArchive = false;
            again.Save();
        }

        [Fact]
        public void UsageIsReported()
        {
            var data = _servers.Facade.Data;
            long before;
            // The counter may not exist before the first report, in which case TryGetValue leaves
            // before at 0. One report must add exactly one.
            lock (data) data.UsageCounts.TryGetValue("lookup.clicked", out before);
            Client(_servers.Facade).ReportUsageData("lookup", UsageResult.Clicked);
            lock (data) Assert.Equal(before + 1, data.UsageCounts["lookup.clicked"]);
        }

        [Fact]
        public void CustomerServiceGoesThroughSoapWithoutNetserverFacade()
        {
            var client = Client(_servers.NoFacade);
            var service = client.Service;
            Assert.EndsWith("cs/soapTicket", service.GetConfiguration("CSSoapTicketUrl")); // where the SOAP client goes
            Assert.False(client.GetMailLinkServerFeatures().SupportsNetserverFacade);

            // A raw message is registered under the first mail box's filter id. The new ticket
            // must be found by its subject and accept a second message, leaving two messages in
            // the server's data.
            var box = service.GetMailBoxes().First();
            var mail = Encoding.ASCII.GetBytes("Subject: Printer on fire\r\nFrom: kari@acme.example\r\n\r\nHelp.\r\n");
            var ticket = service.RegisterRequest(box.FilterId, mail);
            Assert.False(string.IsNullOrEmpty(ticket.TicketId));

            var found = service.GetTicketsByTitleOrId("Printer on fire"); // logs in to the ticket service first
            Assert.Contains(found, t => t.TicketId == ticket.TicketId);
            var added = service.AddMessage(int.Parse(ticket.TicketId), mail);
            Assert.Equal(ticket.TicketId, added.TicketId);
            Assert.Equal(2, _servers.NoFacade.Data.Tickets.First(t => t.Id.ToString() == ticket.TicketId).Messages.Count);
        }

        [Fact]
        public void CustomerServiceGoesThroughWcfWithNetserverFacade()
        {
            var service = Client(_servers.Facade).Service;
            service.Hello();
            var box = service.GetMailBoxes().First();
            // Registers and finds a ticket as the SOAP test does, but against the server that has
            // the facade.
            var ticket = service.RegisterRequest(box.FilterId, Encoding.ASCII.GetBytes("Subject: Via facade\r\n\r\nx\r\n"));
            Assert.Contains(service.GetTicketsByTitleOrId("Via facade"), t => t.TicketId == ticket.TicketId);
        }
    }

    /// <summary>
    /// Checks helpers that need no server, site file or fixture.
    /// </summary>
    public class ClientRulesTests
    {
        [Fact]
        public void ServerFeaturesDecodeAndEncode()
        {
            // Three feature names are passed in, separated by |. The two not named must be false,
            // encoding must give back the same string in the same order, and null must decode to a
            // value whose ToString is Unreported.
            var features = MailLinkServerFeatures.DecodeString("Personize|NetserverFacade|SupportsBufferedTemplates");
            Assert.True(features.SupportsPersonize && features.SupportsNetserverFacade && features.SupportsBufferedTemplates);
            Assert.False(features.SupportsSuggestions || features.SupportsReportingUsageStats);
            Assert.Equal("Personize|NetserverFacade|SupportsBufferedTemplates", features.EncodeString());
            Assert.Equal("Unreported", MailLinkServerFeatures.DecodeString(null).ToString());
        }

        [Fact]
        public void SoProtocolUrls()
        {
            var person = new SoProtocolTarget { CompanyId = 14, PersonId = 7 };
            // The bool selects the activity archive over the person archive. A target without a
            // person goes to the contact, one with a document id produces a refresh, and a site
            // URL adds a site_url parameter.
            Assert.Equal("zenretix://person.main.activityarchive.activate?person_id=7", SoProtocol.GetFor(person, true));
            Assert.Equal("zenretix://contact.main.personarchive.activate?contact_id=14&person_id=7", SoProtocol.GetFor(person, false));
            Assert.Equal("zenretix://contact.main.activityarchive.activate?contact_id=14", SoProtocol.GetFor(new SoProtocolTarget { CompanyId = 14 }, true));
            Assert.Equal("zenretix://contact.activityarchive.refresh?contact_id=14&document_id=9", SoProtocol.GetFor(new SoProtocolTarget { CompanyId = 14, DocumentId = 9 }, false));
            Assert.Contains("site_url=", SoProtocol.GetFor(person, true, "http://crm/Cust1/"));
        }

        [Fact]
        public void UsageReportNamesAreaAndResult()
        {
            // A report for one area and result must hold a single item named area.result in lower
            // case, with a count of 1.
            var item = Assert.Single(UsageStatReportHelper.CreateUsageStatReport("archivetask", UsageResult.Completed).Items);
            Assert.Equal("archivetask.completed", item.Name);
            Assert.Equal(1L, (long)item.Count);
        }
    }
}
