/*
 * Pins down the core helper rules by example. It covers resolving and combining URLs, the two-way
 * link between a site's URL and its service URL, and saving and loading site settings in encrypted
 * form. It also covers URL comparison, file-extension checks, multi-language strings and culture
 * mapping, e-mail address formatting, a small iCalendar parser, and numbering of target file
 * names. Most tests are input/output tables. The site-file and target-file tests each create a
 * unique temp directory and delete it in finally. The site test also points SiteInfo at that
 * directory through a static override, which it clears afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Utils;

namespace ZenreTix.Tests.Core
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so no other test in the collection sees
    /// the override while it is set.
    /// </summary>
    [Collection("Site file")] // SiteInfo.SiteDirectoryOverride is one static setting
    public class SiteAndUrlRulesTests
    {
        /// <summary>
        /// Cases: a login page path with its query, the service file under Services, and anything
        /// under Remote/Services81 all reduce to the site root with a trailing slash. A bare root
        /// only gains the slash. Text that is not a URL comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData("http://crm:8080/Cust1/security/login.aspx?ReturnUrl=x", "http://crm:8080/Cust1/")]
        [InlineData("http://crm:8080/Cust1/Services/MailLinkService.svc", "http://crm:8080/Cust1/")]
        [InlineData("http://crm:8080/Cust1/Remote/Services81/Foo.svc", "http://crm:8080/Cust1/")]
        [InlineData("http://crm:8080/Cust1", "http://crm:8080/Cust1/")]
        [InlineData("not a url", "not a url")]
        public void ApplicationRootDropsKnownSuffixesAndQuery(string provided, string root)
        {
            Assert.Equal(root, UrlHelper.ResolveApplicationRoot(provided));
        }

        [Fact]
        public void CombineChecksBothParts()
        {
            // Joining puts exactly one slash between the parts, and a blank relative part returns
            // the base as is. A blank base, an absolute second part, and a base with a query each
            // throw a different exception type.
            Assert.Equal("http://crm:8080/a/b/c", UrlHelper.Combine("http://crm:8080/a/b", "c"));
            Assert.Equal("http://crm:8080/a/", UrlHelper.Combine("http://crm:8080/a/", " "));
            Assert.Throws<ArgumentNullException>(() => UrlHelper.Combine(" ", "c"));
            Assert.Throws<ArgumentException>(() => UrlHelper.Combine("http://crm:8080/a", "http://other/"));
            Assert.Throws<ArgumentOutOfRangeException>(() => UrlHelper.Combine("http://crm:8080/a?x=1", "c"));
        }

        [Fact]
        public void SiteUrlAndServiceUrlFollowEachOther()
        {
            // Setting SiteUrl to a page derives ServiceUrl as the application root plus
            // Services/MailLinkService.svc. Setting ServiceUrl, even with ?wsdl, gives back the
            // root. An empty ServiceUrl leaves SiteUrl null.
            var site = new SiteInfo { SiteUrl = "http://crm:8080/Cust1/default.aspx" };
            Assert.Equal("http://crm:8080/Cust1/Services/MailLinkService.svc", site.ServiceUrl);
            site.ServiceUrl = "http://crm:8080/Cust2/Services/MailLinkService.svc?wsdl";
            Assert.Equal("http://crm:8080/Cust2/", site.SiteUrl);
            site.ServiceUrl = "";
            Assert.Null(site.SiteUrl);
        }

        [Fact]
        public void SiteSavesEncryptedAndLoadsBack()
        {
            // A new GUID-named directory ensures no site file from an earlier run is present.
            var dir = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SiteInfo.SiteDirectoryOverride = dir;
            try
            {
                // With no site file, Load returns null rather than empty settings.
                Assert.Null(SiteInfo.Load());
                var site = new SiteInfo("http://crm:8080/Cust1/", "Acme") { SoUsername = "jdoe", SoPassword = "pw", Ticket = "7T:1", UseClient = ClientType.SM_Web };
                site.Save();
                var text = File.ReadAllText(SiteInfo.GetFileName());
                // The user name must not appear in the file text, which shows Save does not write
                // it in clear.
                Assert.DoesNotContain("jdoe", text);

                var loaded = SiteInfo.Load();
                Assert.True(loaded.IsConfigured);
                Assert.Equal(new[] { "http://crm:8080/Cust1/", "jdoe", "pw", "7T:1", "Acme" },
                             new[] { loaded.SiteUrl, loaded.SoUsername, loaded.SoPassword, loaded.Ticket, loaded.Name });
                Assert.Equal(ClientType.SM_Web, loaded.UseClient);

                // A file in plain XML is read, then written back encrypted.
                File.WriteAllText(SiteInfo.GetFileName(), text.Length > 0 ? PlainXml(loaded) : "");
                Assert.Equal("jdoe", SiteInfo.Load().SoUsername);
                Assert.DoesNotContain("jdoe", File.ReadAllText(SiteInfo.GetFileName()));
            }
            finally
            {
                // The override is cleared before the directory goes, so later tests use the normal
                // location.
                SiteInfo.SiteDirectoryOverride = null;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Serializes the settings with DataContractSerializer into memory and decodes the bytes as
        /// UTF-8, giving the unencrypted XML form of the same object.
        /// </summary>
        static string PlainXml(SiteInfo site)
        {
            using (var stream = new MemoryStream())
            {
                new System.Runtime.Serialization.DataContractSerializer(typeof(SiteInfo)).WriteObject(stream, site);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void FlexibleUrlComparerRules()
        {
            // Scheme, host and path are compared case-insensitively, and scheme, port and host
            // must match. A true fourth argument ignores the host. A true third argument lets the
            // first URL be a longer path under the second, but not the reverse.
            var comparer = new FlexibleUrlComparer();
            Assert.True(comparer.Equals("HTTP://Crm:8080/Cust1/", "http://crm:8080/cust1/"));
            Assert.False(comparer.Equals("https://crm:8080/Cust1/", "http://crm:8080/Cust1/"));
            Assert.False(comparer.Equals("http://crm:8081/Cust1/", "http://crm:8080/Cust1/"));
            Assert.False(comparer.Equals("http://a:8080/Cust1/", "http://b:8080/Cust1/"));
            Assert.True(comparer.Equals("http://a:8080/Cust1/", "http://b:8080/Cust1/", false, true));
            Assert.False(comparer.Equals("http://crm:8080/Cust1/Services/x.svc", "http://crm:8080/Cust1/"));
            Assert.True(comparer.Equals("http://crm:8080/Cust1/Services/x.svc", "http://crm:8080/Cust1/", true));
            Assert.False(comparer.Equals("http://crm:8080/Cust1/", "http://crm:8080/Cust1/Services/", true));
        }

        /// <summary>
        /// Extensions are matched case-insensitively on the text's end. A leading path or a bare
        /// extension still counts, and an empty string is none of the three kinds.
        /// </summary>
        [Theory]
        [InlineData("mail.MSG", true, true, false)]
        [InlineData("/tmp/x/mail.eml", true, false, true)]
        [InlineData(".somail", true, false, true)]
        [InlineData("report.pdf", false, false, false)]
        [InlineData("", false, false, false)]
        public void FilenameExtensionKinds(string value, bool mail, bool msg, bool soMail)
        {
            Assert.Equal(new[] { mail, msg, soMail },
                         new[] { FilenameExtensionHelper.IsMail(value), FilenameExtensionHelper.IsOutlookMsgFile(value), FilenameExtensionHelper.IsSoMail(value) });
        }
    }

    public class LanguageRulesTests
    {
        /// <summary>
        /// The text is a semicolon-separated list of two-letter code, colon and quoted text, and
        /// guillemets or curly quotes serve as quotes too. When no code matches the culture, both
        /// cases expect the first entry. Text not in this form is returned whole.
        /// </summary>
        [Theory]
        [InlineData("US:\"Hello\";GE:\"Hallo\"", "de-DE", "Hallo")]
        [InlineData("US:\"Hello\";GE:\"Hallo\"", "fr-FR", "Hello")]
        [InlineData("GE:\"Hallo\";NO:\"Hei\"", "fr-FR", "Hallo")]
        [InlineData("NO:«Hei»;US:“Hi”", "nb-NO", "Hei")]
        [InlineData("Plain text: yes", "de-DE", "Plain text: yes")]
        [InlineData("", "de-DE", "")]
        public void MultiLanguageStringPicksTheCurrentLanguage(string text, string culture, string expected)
        {
            Assert.Equal(expected, CultureDataFormatter.ParseMultiLanguageString(text, culture));
        }

        /// <summary>
        /// Codes are not simply the culture's region. Swedish gives SW, Nynorsk gives NO, neutral
        /// Japanese gives JP, and both null and British English give US.
        /// </summary>
        [Theory]
        [InlineData(null, "US")]
        [InlineData("cs-CZ", "CZ")]
        [InlineData("de-DE", "GE")]
        [InlineData("sv-SE", "SW")]
        [InlineData("nn-NO", "NO")]
        [InlineData("ja", "JP")]
        [InlineData("en-GB", "US")]
        public void CultureMapsToTheCrmLanguage(string culture, string language)
        {
            Assert.Equal(language, CultureDataFormatter.MapCultureToZenreTixLanguage(culture));
        }

        /// <summary>
        /// Names match case-insensitively, and a full culture name passes through. An unknown name
        /// falls back to the supported culture for the fallback's language: fr-CA leads to fr-FR.
        /// </summary>
        [Theory]
        [InlineData("GE", "de-DE")]
        [InlineData("jp", "ja-JP")]
        [InlineData("nb-NO", "nb-NO")]
        [InlineData("xx", "fr-FR")]
        [InlineData("en", "en-US")]
        [InlineData("cs", "cs-CZ")]
        public void OfficeLanguageNamesMapToSupportedCultures(string language, string culture)
        {
            Assert.Equal(culture, ResourceLanguageHelper.GetSupportedCultureFromLanguageName(language, new CultureInfo("fr-CA")).Name);
        }

        [Fact]
        public void LanguageOverrideIsANameOrAnLcid()
        {
            // A numeric string is read as an LCID, and 1033 gives en-US.
            Assert.Equal("en-US", ResourceLanguageHelper.GetCultureFromStringOrIntString("1033").Name);
            Assert.Equal("fi-FI", ResourceLanguageHelper.GetCultureFromStringOrIntString("fi-FI").Name);
            Assert.Null(ResourceLanguageHelper.GetCultureFromStringOrIntString(""));
            Assert.Equal(new[] { "a", "b" }, ResourceLanguageHelper.SplitBySemiColon(new[] { "a;b" }));
            // The empty first entry is skipped and the first usable culture is taken.
            Assert.Equal("de-DE", ResourceLanguageHelper.GetCultureFrom(new[] { "", "de-DE" }).Name);
        }
    }

    public class MailRulesTests
    {
        /// <summary>
        /// The comma is dropped from the name, and angle brackets, '@' and ';' are stripped from
        /// both parts before the address is wrapped in angle brackets again. An X500 address is
        /// returned without the name. A missing address gives the name alone. An address that is
        /// empty after stripping gives an empty string even with a name.
        /// </summary>
        [Theory]
        [InlineData("Doe, Jane", "jane@x.com", "Doe Jane <jane@x.com>")]
        [InlineData("J<a>ne@;", "<jane@x.com>;", "Jane <jane@x.com>")]
        [InlineData("Jane", "/O=ORG/CN=JANE", "/O=ORG/CN=JANE")]
        [InlineData("Jane", null, "Jane")]
        [InlineData("Jane", "<>", "")]
        public void FullEmailAddress(string name, string address, string expected)
        {
            Assert.Equal(expected, EmailAddressHelper.GetFullEmailAddress(name, address));
        }

        /// <summary>
        /// The address is taken from angle or square brackets, or it is the first entry of a comma-
        /// or semicolon-separated list.
        /// </summary>
        [Theory]
        [InlineData("Jane <jane@x.com>", "jane@x.com")]
        [InlineData("Jane [jane@x.com]", "jane@x.com")]
        [InlineData("jane@x.com, bob@x.com", "jane@x.com")]
        [InlineData("jane@x.com; bob@x.com", "jane@x.com")]
        public void StrippedEmailAddress(string text, string expected)
        {
            Assert.Equal(expected, EmailAddressHelper.GetStrippedEmailAddress(text));
        }

        [Fact]
        public void MailAddressFromTextAndXml()
        {
            var address = new MailAddress("Jane Doe <jane@x.com>");
            Assert.Equal(new[] { "Jane Doe", "jane@x.com", "Jane Doe <jane@x.com>" }, new[] { address.Name, address.Address, address.NameAndAddress });
            Assert.Equal("bob@x.com", new MailAddress(null, "bob@x.com").NameAndAddress);
            // A null name yields the address alone and an empty address yields the name alone.
            Assert.Equal("Bob", new MailAddress("Bob", "").NameAndAddress);

            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<to><name>Bob</name><address>bob@x.com</address><personid>7</personid><contactid>x</contactid></to>");
            var fromXml = new MailAddress(doc.DocumentElement);
            Assert.Equal("Bob <bob@x.com>", fromXml.NameAndAddress);
            Assert.Equal(7, fromXml.PersonId);
            // A non-numeric contactid element gives 0 instead of an exception.
            Assert.Equal(0, fromXml.ContactId);
        }

        /// <summary>
        /// Holds a UID folded onto a continuation line that starts with a space, an organizer whose
        /// quoted CN contains a comma, and two X- properties that the filters below remove.
        /// </summary>
        const string Invitation =
            "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nORGANIZER;CN=\"Doe, Jane\":mailto:jane@x.com\r\nuid:abc\r\n 123\r\n" +
            "X-ALT-DESC:<b>x</b>\r\nX-ZENRETIX-VIDEOMEETINGURL:http://v\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";

        [Fact]
        public void IcsParserReadsUnfoldsAndRewrites()
        {
            var parser = new IcsMiniParser(Invitation);
            // The parser unfolds the continuation into "abc123". IcsUtil.GetUid reads only the
            // first physical line and so returns "abc".
            Assert.Equal("abc123", parser.GetUid().Uid);
            Assert.Equal("jane@x.com", parser.GetOrganizer().Email);
            Assert.Equal("abc", IcsUtil.GetUid(Invitation));

            parser.AddSOIcalMethod(InvitationStatus.Declined);
            parser.FilterIncomptibleIcsData();
            parser.FilterIncomptibleIcsDataForOutlook();
            var lines = parser.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Index 2 is the line after BEGIN:VCALENDAR and BEGIN:VEVENT, so the method line is
            // inserted ahead of ORGANIZER, and Declined is written as DECLINE.
            Assert.Equal("X-ZENRETIX-OML-METHOD:DECLINE", lines[2]);
            Assert.DoesNotContain(lines, l => l.StartsWith("X-ALT-DESC") || l.StartsWith("X-ZENRETIX-VIDEO"));
            Assert.Null(parser.GetEntry("X-ALT-DESC"));
            // Entry lookup ignores case, since "end" finds the END lines.
            Assert.NotNull(parser.GetEntry("end"));
        }

        [Fact]
        public void IcsLongLinesFoldAndComeBack()
        {
            var description = "DESCRIPTION:" + new string('x', 200);
            var parser = new IcsMiniParser("BEGIN:VEVENT\r\n" + description + "\r\nEND:VEVENT");
            var text = parser.ToString();
            // The entry is 12 + 200 = 212 characters, folded as 75, then 75 and 62 more. Each
            // continuation line carries a leading space, so the lines measure 75, 76 and 63.
            Assert.Equal(new[] { 75, 76, 63 }, parser.Entries[1].ToString().Split(new[] { "\r\n" }, StringSplitOptions.None).Select(l => l.Length));
            // ToString joins entries with Environment.NewLine, as the split above assumes, so line
            // breaks are normalised to CRLF before reparsing. RawValue then gives back the whole
            // unfolded line.
            Assert.Equal(description, new IcsMiniParser(text.Replace("\r\n", "\n").Replace("\n", "\r\n")).GetEntry("DESCRIPTION").RawValue);
        }

        [Theory]
        [InlineData("IPM.Schedule.Meeting.Resp.Pos", true)]
        [InlineData("ipm.schedule.meeting.resp.tent", true)]
        [InlineData("IPM.Note", false)]
        public void MeetingResponseClasses(string messageClass, bool isResponse)
        {
            // Both a positive and a tentative response class count, in any letter case. A plain
            // note does not.
            Assert.Equal(isResponse, IcsUtil.IsMeetingInvitationResponse(messageClass));
        }

        [Fact]
        public void TargetFileNameNumbersTakenNames()
        {
            var dir = Path.Combine(Path.GetTempPath(), "target-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // A given title replaces the file name and keeps the source's extension, and the
                // '/' is removed as not valid in a file name.
                Assert.Equal(Path.Combine(dir, "Q3 plan.pdf"), EnvironmentUtility.GetTargetFileName(dir, "scan.pdf", "Q3/ plan"));
                File.WriteAllText(Path.Combine(dir, "scan.pdf"), "");
                File.WriteAllText(Path.Combine(dir, "scan (2).pdf"), "");
                // Numbering starts at (2) and skips names already taken, so with scan.pdf and scan
                // (2).pdf present the result is scan (3).pdf.
                Assert.Equal(Path.Combine(dir, "scan (3).pdf"), EnvironmentUtility.GetTargetFileName(dir, "scan.pdf", null));
                File.WriteAllText(Path.Combine(dir, "Offer v1.2.pdf"), "");
                // The dot inside the title is not taken as an extension; the number goes before
                // the source's .pdf.
                Assert.Equal(Path.Combine(dir, "Offer v1.2 (2).pdf"), EnvironmentUtility.GetTargetFileName(dir, "scan.pdf", "Offer v1.2"));
                Assert.Throws<DirectoryNotFoundException>(() => EnvironmentUtility.GetTargetFileName(Path.Combine(dir, "none"), "a.pdf", null));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
