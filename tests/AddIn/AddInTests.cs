using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.Ribbon.Outlook;
using ZenreTix.Tests.Client;

namespace ZenreTix.Tests.AddIn
{
    /// <summary>
    /// The add-in started as Outlook starts it: the VSTO runtime's part constructs OutlookAddIn with
    /// its Factory and a service provider giving the (stand-in) Application, runs Startup, and Office
    /// loads the ribbon through IRibbonExtensibility. Globals take the add-in once per process, so
    /// the whole life-cycle is one test.
    /// </summary>
    [Collection("Site file")] // SiteInfo.SiteDirectoryOverride is one static setting
    public class AddInTests : SiteFileTests
    {
        public AddInTests(CrmServers servers) : base(servers)
        {
        }

        class Host : IServiceProvider
        {
            public Application Application;
            public object GetService(Type serviceType) { return serviceType == typeof(Application) ? Application : null; }
        }

        static bool WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void StartedAddInEnablesTheRibbonForASelectedMail()
        {
            new SiteInfo(_servers.Facade.BaseUrl) { UseClient = ClientType.Web, SoUsername = "jdoe", SoPassword = "secret" }.Save();
            var app = new Application();
            var inbox = (MAPIFolderClass)app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            var eml = Path.Combine(_dir, "hello.eml");
            File.WriteAllText(eml, "From: Ann Smith <ann@example.com>\r\nTo: me@example.org\r\nSubject: Hello\r\n" +
                "Message-ID: <addin-hello@example.com>\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nHello there\r\n");
            var mail = inbox.AddFromFile(eml);
            inbox.Display();
            var explorer = app.ActiveExplorer();
            try
            {
                var addIn = new OutlookAddIn(new Microsoft.Office.Tools.Outlook.Factory(), new Host { Application = app });
                addIn.RunStartup();
                var ribbon = new OfficeRibbon((IRibbonExtensibility)addIn.QueryService(typeof(IRibbonExtensibility).GUID), "Microsoft.Outlook.Explorer");
                Func<string, bool> enabled = id => (bool)ribbon.Get(id, "enabled", explorer);
                Assert.False(enabled("ArchiveOnCompany"));

                explorer.Activate();
                explorer.AddToSelection(mail);
                Assert.True(WaitFor(() => enabled("ArchiveOnCompany") && enabled("LookupButtonRead")), "the ribbon was not enabled for the selected mail");
                Assert.NotEmpty(ribbon.Invalidated);

                explorer.ClearSelection();
                Assert.True(WaitFor(() => !enabled("ArchiveOnCompany")), "the ribbon stayed enabled without a selection");

                addIn.RunShutdown();
            }
            finally
            {
                app.Quit();
            }
        }
        [Fact]
        public void Outlook2007GetsTheLegacyToolbarAndTemplates()
        {
            new SiteInfo(_servers.Facade.BaseUrl) { UseClient = ClientType.Web, SoUsername = "jdoe", SoPassword = "secret" }.Save();
            var app = new Application();
            ((ApplicationClass)app).Version = "12.0.0.0";
            app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Display();
            var explorer = app.ActiveExplorer();
            try
            {
                Assert.True(LegacyCustomizationProvider.VerifyLegacyCustomizationRequired(explorer));
                var legacy = new LegacyCustomizationProvider(explorer, new OutlookMailLinkAdapter(app));
                legacy.Install();
                var bar = explorer.CommandBars["ZenreTix CommandBar"];
                legacy.UpdateToolbarState(RibbonUIState.Disabled);
                Assert.All(bar.Controls.OfType<CommandBarButton>(), button => Assert.False(button.Enabled));
                legacy.UpdateToolbarState(RibbonUIState.Enabled);
                Assert.All(bar.Controls.OfType<CommandBarButton>(), button => Assert.True(button.Enabled));

                legacy.UpdateTemplates();
                var file = explorer.CommandBars.ActiveMenuBar.Controls.OfType<CommandBarPopup>().First(c => c.Caption == "&File");
                var fileNew = file.Controls.OfType<CommandBarPopup>().First(c => c.Caption == "Ne&w");
                Assert.Contains(fileNew.Controls.OfType<CommandBarButton>(), item => item.Caption == "Welcome mail" && item.Tag == "101");

                legacy.Dispose();
                Assert.DoesNotContain(explorer.CommandBars.OfType<CommandBar>(), b => b.Name == "ZenreTix CommandBar");
            }
            finally
            {
                app.Quit();
            }
        }
    }
}
