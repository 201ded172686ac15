/*
 * Starts one Outlook add-in the way the Office host does, against an in-process Application that
 * already shows its inbox, and drives its ribbon through the OfficeRibbon wrapper. The
 * StartedAddIn fixture is shared by every test in AddInTests, and it quits the application and
 * shuts the add-in down when the class ends. Each test first writes its own site file, through the
 * SiteFileTests base and its CrmServers fixture. Tests either put mails into the inbox from .eml
 * files and poll ribbon callbacks until the expected state appears, or record the CRM server's
 * call log around an action. A separate class builds the command-bar interface for an application
 * whose Version is set to 12.0.0.0.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using ZenreTix.MailLink.Outlook;
using ZenreTix.Ribbon.Outlook;
using ZenreTix.Tests.Client;

namespace ZenreTix.Tests.AddIn
{
    /// <summary>
    /// The add-in started as Outlook starts it: the VSTO runtime's part constructs OutlookAddIn with
    /// its Factory and a service provider giving the (stand-in) Application, runs Startup, and Office
    /// loads the ribbon through IRibbonExtensibility. Globals take the add-in once per process, so
    /// one add-in serves the class's tests; it shuts down with the class.
    /// </summary>
    public class StartedAddIn : IDisposable
    {
        /// <summary>
        /// Null until Start runs. AddIn doubles as the only marker that startup has already
        /// happened.
        /// </summary>
        public Application App;
        public OutlookAddIn AddIn;
        public OfficeRibbon Ribbon;

        /// <summary>
        /// Answers only a request for Application. Every other service type gets null, and this is
        /// the whole host the add-in's constructor is given.
        /// </summary>
        class Host : IServiceProvider
        {
            public Application Application;
            public object GetService(Type serviceType) { return serviceType == typeof(Application) ? Application : null; }
        }

        /// <summary>
        /// Called from each AddInTests constructor. The null check makes every call after the first
        /// do nothing, so one Application and one add-in serve all tests in the class.
        /// </summary>
        public void Start()
        {
            if (AddIn != null)
                return;
            App = new Application();
            // Showing the inbox opens an explorer window, which the tests later fetch through
            // ActiveExplorer and pass to the ribbon callbacks.
            App.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
            AddIn = new OutlookAddIn(new Microsoft.Office.Tools.Outlook.Factory(), new Host { Application = App });
            AddIn.RunStartup();
            // The ribbon is queried only after RunStartup and is loaded under the explorer's
            // ribbon id, so Get and Click answer as they would for the main window.
            Ribbon = new OfficeRibbon((IRibbonExtensibility)AddIn.QueryService(typeof(IRibbonExtensibility).GUID), "Microsoft.Outlook.Explorer");
        }

        public void Dispose() // Outlook closes its windows, then unloads the add-in
        {
            // Both checks let Dispose run even when Start never did, for instance when a
            // constructor threw before reaching it.
            if (App != null)
                App.Quit();
            if (AddIn != null)
                AddIn.RunShutdown();
        }
    }

    [Collection("Site file")] // SiteInfo.SiteDirectoryOverride is one static setting
    public class AddInTests : SiteFileTests, IClassFixture<StartedAddIn>
    {
        readonly StartedAddIn _outlook;

        /// <summary>
        /// xUnit builds this class anew for every test, so the site file is rewritten into that
        /// test's own folder each time. It is saved before Start, so the site is in place when the
        /// add-in first starts.
        /// </summary>
        public AddInTests(CrmServers servers, StartedAddIn outlook) : base(servers)
        {
            SaveSite(_servers.Facade);
            _outlook = outlook;
            _outlook.Start();
        }

        /// <summary>
        /// Polls every 100 ms for up to 20 seconds, then checks once more. A condition that turns
        /// true right at the deadline still counts, and that last result is returned for the
        /// assertion.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(100);
            return condition();
        }

        /// <summary>
        /// Writes a minimal plain-text message with the given From and Message-ID into the test's
        /// folder and adds it to the inbox, returning the new item. The file name is fixed, so each
        /// call overwrites the previous file.
        /// </summary>
        MailItem Receive(string from, string messageId)
        {
            var inbox = (MAPIFolderClass)_outlook.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            var eml = Path.Combine(_dir, "mail.eml");
            File.WriteAllText(eml, "From: " + from + "\r\nTo: me@example.org\r\nSubject: Hello\r\n" +
                "Message-ID: <" + messageId + ">\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nHello there\r\n");
            return (MailItem)inbox.AddFromFile(eml);
        }

        // What the CRM stand-in was asked while the action ran.
        string CrmCalls(System.Action action)
        {
            // The log is attached only while the action runs and is detached in finally, so a
            // throwing action still leaves the shared server without a log. The result is whatever
            // the server wrote during the action.
            var log = new StringWriter();
            _servers.Facade.Log = log;
            try { action(); }
            finally { _servers.Facade.Log = null; }
            return log.ToString();
        }

        [Fact]
        public void StartedAddInEnablesTheRibbonForASelectedMail()
        {
            var mail = Receive("Ann Smith <ann@example.com>", "addin-hello@example.com");
            var explorer = _outlook.App.ActiveExplorer();
            Func<string, bool> enabled = id => (bool)_outlook.Ribbon.Get(id, "enabled", explorer);
            // Starts from an empty selection, so the first check sees the disabled state whatever
            // earlier tests left selected.
            explorer.ClearSelection();
            Assert.True(WaitFor(() => !enabled("ArchiveOnCompany")), "the ribbon was enabled without a selection");

            explorer.Activate();
            explorer.AddToSelection(mail);
            // Both the archive and the lookup control must become enabled. Invalidated must also
            // hold at least one entry after the selection change.
            Assert.True(WaitFor(() => enabled("ArchiveOnCompany") && enabled("LookupButtonRead")), "the ribbon was not enabled for the selected mail");
            Assert.NotEmpty(_outlook.Ribbon.Invalidated);

            explorer.ClearSelection();
            Assert.True(WaitFor(() => !enabled("ArchiveOnCompany")), "the ribbon stayed enabled without a selection");
        }

        [Fact]
        public void FlaggedMailIsArchivedWhenSentAndAnUnflaggedOneIsNot()
        {
            // Each call creates, shows and sends one new mail and returns the CRM calls made
            // meanwhile. Only the flagged mail gets the archive flag set before it is sent.
            Func<bool, string> send = flagged => CrmCalls(() =>
            {
                var mail = (MailItem)_outlook.App.CreateItem(OlItemType.olMailItem);
                mail.To = "Kari Nordmann <kari@acme.example>";
                mail.Subject = flagged ? "Flagged" : "Not flagged";
                mail.Display();
                if (flagged)
                    ArchiveFlagHelper.SetFor(mail, true);
                mail.Send(); // the archive dialog that follows is WPF, which fails under Mono
            });
            // The CRM's preference ArchiveMailSentFromMailClient is off: a mail never flagged stays.
            Assert.DoesNotContain("GetDocumentDialogState", send(false));
            Assert.Contains("GetDocumentDialogState", send(true));
        }

        [Fact]
        public void TemplateButtonOpensANewMailWithTheTemplatesText()
        {
            var explorer = _outlook.App.ActiveExplorer();
            // The template menu's content is polled until it includes the button id for template
            // 101. Clicking that id must then open an inspector whose current item carries the
            // template's subject and body.
            Assert.True(WaitFor(() => ((string)_outlook.Ribbon.Get("ZenreTixEmailTemplates", "content", explorer) ?? "").Contains("SoMailTemplate101")));
            _outlook.Ribbon.Click("SoMailTemplate101", explorer);
            var mail = (MailItem)_outlook.App.ActiveInspector().CurrentItem;
            Assert.Equal("Welcome to Nordlys Data AS", mail.Subject);
            Assert.Contains("welcome as a customer of Nordlys Data AS", mail.Body);
        }

        [Fact]
        public void LookUpOfAKnownSenderLaunchesThePersonsCrmLink()
        {
            var mail = Receive("Kari Nordmann <kari@acme.example>", "addin-lookup@example.com");
            var explorer = _outlook.App.ActiveExplorer();
            explorer.ClearSelection();
            explorer.AddToSelection(mail);
            ZenreTix.Mail.Log.Settings.EnableDebug = true; // the client logs the URL it launches
            try
            {
                // The click must reach the CRM lookup. The launched URL is then checked in the
                // debug log, which is written only while EnableDebug is set; finally resets it so
                // other tests run with it off.
                Assert.Contains("LookupPerson", CrmCalls(() => _outlook.Ribbon.Click("LookupButtonRead", explorer)));
            }
            finally
            {
                ZenreTix.Mail.Log.Settings.EnableDebug = false;
            }
            // The sender here is the one LookupFindsPersonByEmail resolves to person 1. The
            // trailing & requires further parameters after person_id.
            Assert.Contains("Starting url: zenretix://person.main.activityarchive.activate?person_id=1&", File.ReadAllText(ZenreTix.Mail.Log.Settings.LogFile));
        }

    }

    // Outlook 2007 has no ribbon: the add-in installs its toolbar and menus (an Outlook of its own).
    [Collection("Site file")]
    public class LegacyToolbarTests : SiteFileTests
    {
        public LegacyToolbarTests(CrmServers servers) : base(servers)
        {
        }

        [Fact]
        public void Outlook2007GetsTheLegacyToolbarAndTemplates()
        {
            SaveSite(_servers.Facade);
            var app = new Application();
            ((ApplicationClass)app).Version = "12.0.0.0";
            app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
            var explorer = app.ActiveExplorer();
            try
            {
                // The check must answer true for this version. Install then adds the command bar
                // that is looked up by name below.
                Assert.True(LegacyCustomizationProvider.VerifyLegacyCustomizationRequired(explorer));
                var legacy = new LegacyCustomizationProvider(explorer, new OutlookMailLinkAdapter(app));
                legacy.Install();
                var bar = explorer.CommandBars["ZenreTix CommandBar"];
                // Disabled must turn off every toolbar button and every button inside the
                // toolbar's popup. Single also fails unless there is exactly one popup.
                legacy.UpdateToolbarState(RibbonUIState.Disabled);
                Assert.All(bar.Controls.OfType<CommandBarButton>(), button => Assert.False(button.Enabled));
                Assert.All(bar.Controls.OfType<CommandBarPopup>().Single().Controls.OfType<CommandBarButton>(), item => Assert.False(item.Enabled));
                // After Enabled, only the top-level buttons are checked.
                legacy.UpdateToolbarState(RibbonUIState.Enabled);
                Assert.All(bar.Controls.OfType<CommandBarButton>(), button => Assert.True(button.Enabled));

                // UpdateTemplates must add an entry under File > New whose Tag is the template id
                // as text.
                legacy.UpdateTemplates();
                var file = explorer.CommandBars.ActiveMenuBar.Controls.OfType<CommandBarPopup>().First(c => c.Caption == "&File");
                var fileNew = file.Controls.OfType<CommandBarPopup>().First(c => c.Caption == "Ne&w");
                Assert.Contains(fileNew.Controls.OfType<CommandBarButton>(), item => item.Caption == "Welcome mail" && item.Tag == "101");

                // Disposing the provider must remove its command bar from the explorer again.
                legacy.Dispose();
                Assert.DoesNotContain(explorer.CommandBars.OfType<CommandBar>(), b => b.Name == "ZenreTix CommandBar");
            }
            finally
            {
                // Quit runs even when an assertion fails, so the application does not outlive the
                // test.
                app.Quit();
            }
        }
    }
}
