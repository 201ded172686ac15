/*
 * Runs the configuration tool as a separate process and checks its exit code and console text.
 * Each ConfigTool gets a unique temporary HOME, and Mono's registry is pointed there, so the site
 * file and both registry hives land under that folder. Mono keeps each registry key as a
 * lower-cased directory holding values.xml, which ReadValues reads back as raw XML. Tests that
 * write the site file in-process share the static SiteInfo.SiteDirectoryOverride, so they sit in
 * one xUnit collection. System-wide registration is exercised both as root and as an unprivileged
 * user id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using ZenreTix.MailLink.ClientConfiguration;

namespace ZenreTix.Tests.ClientConfiguration
{
    /// <summary>
    /// Runs the configuration tool from its start, as a user would, in a temporary HOME with its
    /// own registry (user and machine) so the real ones are never touched.
    /// </summary>
    public sealed class ConfigTool : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps parallel tests from sharing a HOME. The directory is
        /// created on the first RunAs and deleted in Dispose.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "cfgtool-" + Guid.NewGuid().ToString("N"));

        public string MachineRegistry => Path.Combine(Home, "machine-registry");
        /// <summary>
        /// Mono derives the current-user hive from HOME, so this path follows from the HOME
        /// variable that RunAs sets.
        /// </summary>
        public string UserRegistry => Path.Combine(Home, ".mono", "registry", "CurrentUser");

        public (int ExitCode, string Output) Run(params string[] args) => RunAs(null, args);

        /// <summary>
        /// With a null user, mono is started directly. Otherwise setpriv switches the real and
        /// effective uid and gid to user, clears supplementary groups, and then runs the same
        /// quoted mono command line. Stdout is read to its end before stderr, and the two are
        /// joined so asserts match a message on either stream.
        /// </summary>
        public (int ExitCode, string Output) RunAs(string user, params string[] args)
        {
            // Created here rather than in the constructor, so a ConfigTool that never runs leaves
            // nothing to clean up.
            Directory.CreateDirectory(Home);
            var exe = typeof(UacHelper).Assembly.Location;
            // Each part is wrapped in double quotes so paths and values with spaces stay single
            // arguments.
            var command = string.Join(" ", new[] { "mono", Quote(exe) }.Concat(args.Select(Quote)));
            // setpriv drops root to another user, so the tool really runs without administrator rights.
            var info = new ProcessStartInfo(user == null ? "mono" : "setpriv",
                user == null ? string.Join(" ", new[] { Quote(exe) }.Concat(args.Select(Quote)))
                             : "--reuid=" + user + " --regid=" + user + " --clear-groups " + command)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            info.EnvironmentVariables["HOME"] = Home;
            // The site file is written under this folder; SetThenGetReadsBackFromTheSiteFile
            // checks for it there.
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            // Sends the machine hive into Home as well, so system-wide registration never reaches
            // the real machine registry.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = MachineRegistry;
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        public string ReadValues(string registryRoot, string keyPath)
        {
            // Matches Mono's layout: backslashes become directory separators and the key path is
            // lower-cased. A key without a values file gives null instead of throwing.
            var file = Path.Combine(registryRoot, keyPath.ToLowerInvariant().Replace('\\', '/'), "values.xml");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        static string Quote(string s) => "\"" + s + "\"";

        public void Dispose()
        {
            // Cleanup errors are swallowed so a failed delete cannot hide the test's own result.
            try { Directory.Delete(Home, true); } catch { }
        }
    }

    /// <summary>
    /// xUnit never runs tests of the same collection in parallel, so no two tests change the
    /// override at once.
    /// </summary>
    [Collection("Site file")] // SiteInfo.SiteDirectoryOverride is one static setting
    public class ClientConfigurationTests
    {
        /// <summary>
        /// The process exit status keeps only the low 8 bits: -1 is 0xFFFFFFFF, and its low byte is
        /// 255.
        /// </summary>
        const int Failed = 255; // Main returns -1

        /// <summary>
        /// Decided by user name. Only root can use setpriv to switch to another uid, and only root
        /// passes the administrator check.
        /// </summary>
        static bool IsRoot => Environment.UserName == "root";

        [Fact]
        public void HelpAndVersion()
        {
            using (var tool = new ConfigTool())
            {
                // Each of -?, -version and no arguments at all exits with 0. Only help and no
                // arguments print usage text.
                var help = tool.Run("-?");
                Assert.Equal(0, help.ExitCode);
                Assert.Contains("ZenreTix.MailLink.ClientConfiguration.exe", help.Output);
                Assert.Contains("-register-system", help.Output);

                var version = tool.Run("-version");
                Assert.Equal(0, version.ExitCode);
                // The version output must be exactly this string once surrounding whitespace is
                // trimmed.
                Assert.Equal("13.1.0.0", version.Output.Trim());

                var none = tool.Run();
                Assert.Equal(0, none.ExitCode);
                Assert.Contains("Usage:", none.Output);
            }
        }

        [Fact]
        public void SetThenGetReadsBackFromTheSiteFile()
        {
            using (var tool = new ConfigTool())
            {
                // Several name/value pairs go in one -set call. The password's confirmation line
                // leaves out the value, which the DoesNotContain check enforces.
                var set = tool.Run("-set", "SmUrl", "http://127.0.0.1:8080/crm/Default.aspx?x=1", "PreferredClient", "sm_web",
                                   "SoUsername", "jdoe", "SoPassword", "secret");
                Assert.Equal(0, set.ExitCode);
                Assert.Contains("Property SmUrl successfully set to \"http://127.0.0.1:8080/crm/Default.aspx?x=1\".", set.Output);
                Assert.Contains("Property SoPassword successfully set.", set.Output);
                Assert.DoesNotContain("secret", set.Output);
                Assert.True(File.Exists(Path.Combine(tool.Home, ".config", "ZenreTix", "MailLink", "default.site")));

                // Values come back one per line, in the order they were asked for. PreferredClient
                // is normalised from sm_web to SM_Web. SmUrl reads back as the service endpoint
                // under the site root, and SiteUrl as that root without page or query. An unset
                // CsUrl prints <empty>.
                var get = tool.Run("-get", "PreferredClient", "SmUrl", "CsUrl", "SiteUrl");
                Assert.Equal(0, get.ExitCode);
                Assert.Equal(new[]
                {
                    "SM_Web",
                    "http://127.0.0.1:8080/crm/Services/MailLinkService.svc",
                    "<empty>",
                    "http://127.0.0.1:8080/crm/"
                }, get.Output.Trim().Split('\n').Select(l => l.Trim()));

                // "--" as a value clears SmUrl. SiteUrl then reads back empty too, so it is
                // derived from SmUrl.
                Assert.Equal(0, tool.Run("-set", "SmUrl", "--", "PreferredClient", "None").ExitCode);
                Assert.Equal("None <empty> <empty>", string.Join(" ", tool.Run("-get", "PreferredClient", "SmUrl", "SiteUrl").Output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim())));
            }
        }

        [Fact]
        public void SettingASecretClearsTheStoredTicket()
        {
            // Runs in-process against its own site directory through the static override instead
            // of launching the tool.
            var dir = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ZenreTix.MailLink.Client.Authentication.SiteInfo.SiteDirectoryOverride = dir;
            try
            {
                var site = new ZenreTix.MailLink.Client.Authentication.SiteInfo("http://127.0.0.1:8080/crm/") { Ticket = "7T:abc" };
                // Changing SmUrl keeps the stored ticket, as the following Load shows.
                ConfigDataResolver.SetPropertyValueFor(site, "SmUrl", "http://127.0.0.1:8080/other/", out _);
                Assert.Equal("7T:abc", ZenreTix.MailLink.Client.Authentication.SiteInfo.Load().Ticket);

                // The property name is matched case-insensitively. Setting the password empties
                // the ticket, and the earlier SmUrl change survives.
                ConfigDataResolver.SetPropertyValueFor(site, "sopassword", "new", out _);
                var loaded = ZenreTix.MailLink.Client.Authentication.SiteInfo.Load();
                Assert.Equal("", loaded.Ticket);
                Assert.Equal("new", loaded.SoPassword);
                Assert.Equal("http://127.0.0.1:8080/other/", loaded.SiteUrl);
            }
            finally
            {
                // Restored in finally so later tests in the collection use the default site
                // location even if an assert fails.
                ZenreTix.MailLink.Client.Authentication.SiteInfo.SiteDirectoryOverride = null;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The first argument is the expected message and the rest are the tool's arguments. The
        /// valid-name lists differ: set offers SoUsername and SoPassword, while get offers SiteUrl
        /// instead, so the password cannot be read back.
        /// </summary>
        [Theory]
        [InlineData("Invalid property \"Bogus\" specified. Valid property-names are: PreferredClient, SmUrl, CsUrl, SoUsername, SoPassword", "-set", "Bogus", "x")]
        [InlineData("Invalid property \"SoPassword\" specified. Valid property-names are: PreferredClient, SmUrl, CsUrl, SiteUrl", "-get", "SoPassword")]
        [InlineData("A set operation requires a value to be provided.", "-set", "SmUrl")]
        [InlineData("Valid property-names are: SM_Windows, SM_Web, CS_Web, None", "-set", "PreferredClient", "Outlook")]
        [InlineData("Are you missing a http:// prefix?", "-set", "CsUrl", "crm.example.com")]
        [InlineData("Unique program-operation (get or set) not specified.", "-get", "-set", "SmUrl")]
        [InlineData("Unique program-operation (get or set) not specified.", "-frobnicate")]
        public void MistakesGiveTheToolsMessageAndFail(string message, params string[] args)
        {
            using (var tool = new ConfigTool())
            {
                // Every case must both print its message and exit with Failed.
                var result = tool.Run(args);
                Assert.Contains(message, result.Output);
                Assert.Equal(Failed, result.ExitCode);
            }
        }

        [Fact]
        public void RegisterAndUnregisterForTheUser()
        {
            using (var tool = new ConfigTool())
            {
                // Written with mixed case. ReadValues and the directory check below lower-case it
                // the way Mono stores keys.
                const string key = @"software\microsoft\office\outlook\addins\ZenreTixRibbon-Outlook";
                Assert.Equal(0, tool.Run("-register-user").ExitCode);
                var values = tool.ReadValues(tool.UserRegistry, key);
                // Mono writes the type attribute on the line after the name attribute, so the
                // expected XML contains a newline.
                Assert.Contains("<value name=\"LoadBehavior\"\ntype=\"int\">3</value>", values);
                Assert.Contains("ZenreTixRibbon-Outlook.vsto|vstolocal", values);
                Assert.Contains("<value name=\"FriendlyName\"\ntype=\"string\">ZenreTix Ribbon</value>", values);

                Assert.Equal(0, tool.Run("-unregister-user").ExitCode);
                // Unregistering removes the whole key directory, not only its values.
                Assert.False(Directory.Exists(Path.Combine(tool.UserRegistry, key.ToLowerInvariant().Replace('\\', '/'))));
            }
        }

        [Fact]
        public void RegisterSystemWideNeedsAdministratorRights()
        {
            using (var tool = new ConfigTool())
            {
                // As root, setpriv drops to uid and gid 65534 so the administrator check can fail.
                // Otherwise the current user is already unprivileged.
                var result = IsRoot ? tool.RunAs("65534", "-register-system") : tool.Run("-register-system");
                Assert.Equal(Failed, result.ExitCode);
                Assert.Contains("Error: User must be administrator to (un)register the addin system-wide.", result.Output);
                // A refused registration must not leave partly written keys in the machine hive.
                Assert.False(Directory.Exists(tool.MachineRegistry + "/LocalMachine/software/microsoft/office"));
            }
        }

        [Fact]
        public void RegisterSystemWideCountsEachPropagationAndUnregisterRemovesIt()
        {
            // Returns early, and so passes, when not run as root.
            if (!IsRoot)
                return; // only an administrator reaches this job
            using (var tool = new ConfigTool())
            {
                var root = Path.Combine(tool.MachineRegistry, "LocalMachine");
                Assert.Equal(0, tool.Run("-register-system").ExitCode);
                // The same entries are written for each of the three version keys: a Create subkey
                // carrying the Manifest value, and an integer Count on the parent key.
                foreach (var version in new[] { "12.0", "14.0", "15.0" })
                {
                    var ribbons = $@"software\microsoft\office\{version}\user settings\ZenreTixRibbons";
                    Assert.Contains("<value name=\"Manifest\"", tool.ReadValues(root, ribbons + @"\Create\Software\Microsoft\Office\Outlook\Addins\ZenreTixRibbon-Outlook"));
                    Assert.Matches("name=\"Count\"\ntype=\"int\">\\d+<", tool.ReadValues(root, ribbons));
                }
                var first = CountOf(tool, root);
                Assert.Equal(0, tool.Run("-register-system").ExitCode);
                // Office propagates the keys again only when Count has grown.
                Assert.True(CountOf(tool, root) > first);

                Assert.Equal(0, tool.Run("-unregister-system").ExitCode);
                // Unregistering removes only the tool's own subkey and leaves the shared user
                // settings key in place.
                Assert.False(Directory.Exists(Path.Combine(root, "software/microsoft/office/15.0/user settings/zenretixribbons")));
                Assert.True(Directory.Exists(Path.Combine(root, "software/microsoft/office/15.0/user settings")));
            }
        }

        /// <summary>
        /// Reads the integer Count of the 15.0 key. A missing values file makes Regex.Match throw,
        /// and a missing Count makes int.Parse throw, so either case fails the calling test.
        /// </summary>
        static int CountOf(ConfigTool tool, string root)
        {
            var values = tool.ReadValues(root, @"software\microsoft\office\15.0\user settings\ZenreTixRibbons");
            var match = System.Text.RegularExpressions.Regex.Match(values, "name=\"Count\"\ntype=\"int\">(\\d+)<");
            return int.Parse(match.Groups[1].Value);
        }
    }
}
