/*
 * Drives the mail add-in's item wrappers end to end against an in-process Outlook object model.
 * Received and sent mails, an Exchange sender, meeting requests and a delivery report are each
 * wrapped by SoMailItemProvider.GetFor. The wrappers are checked for sender, direction, export,
 * deletion and the archive flag. Helpers write RFC 822 or iCalendar text into a per-test temp
 * directory and import it into the Inbox, or compose and send a mail through the wrapper. The
 * second class checks rules that need no mail session: executable bitness from PE headers, Program
 * Files folders, export strategy lookup and X500 detection.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using MimeKit;
using Xunit;
using ZenreTix.Mail;
using ZenreTix.MailLink.Outlook;
using ZenreTix.MailLink.Outlook.Export;
using ZenreTix.MailLink.Outlook.Persistance;

namespace ZenreTix.Tests.OutlookPart
{
    /// <summary>
    /// The Outlook part's jobs, through its own classes, on the Outlook and Redemption stand-ins.
    /// Every test works in the one in-process Outlook, on items it makes itself.
    /// </summary>
    [Collection("Outlook")]
    public class OutlookPartTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own directory. The
        /// constructor creates it and Dispose removes it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "outlookpart-" + Guid.NewGuid().ToString("N"));
        private readonly Application _app = new Application();

        public OutlookPartTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // A failed delete, such as a file still held open, is ignored rather than failing the
            // test.
            try { Directory.Delete(_dir, true); } catch { }
        }

        private MAPIFolder Folder(OlDefaultFolders folder)
        {
            return _app.Session.GetDefaultFolder(folder);
        }

        private string Write(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            // The texts are typed with \n, and RFC 822 and iCalendar expect CRLF line ends.
            File.WriteAllText(path, text.Replace("\n", "\r\n"));
            return path;
        }

        /// <summary>A received mail in the Inbox, from Ann, with a text attachment.</summary>
        private MailItem Receive(string subject)
        {
            // A multipart/mixed message with a plain body and one text file attachment. The
            // Message-ID is built from the subject, so tests can predict the expected ForeignKey.
            var eml = Write(Guid.NewGuid().ToString("N") + ".eml",
                "From: Ann Smith <ann@example.com>\nTo: me@example.org\nSubject: " + subject + "\n" +
                "Message-ID: <" + subject + "@example.com>\nDate: Mon, 14 Dec 2026 10:00:00 +0000\nMIME-Version: 1.0\n" +
                "Content-Type: multipart/mixed; boundary=\"b\"\n\n--b\nContent-Type: text/plain\n\nHello there\n" +
                "--b\nContent-Type: text/plain; name=\"notes.txt\"\nContent-Disposition: attachment; filename=\"notes.txt\"\n\nthe notes\n--b--\n");
            // AddFromFile is reached through the concrete folder class, hence the cast.
            return (MailItem)((MAPIFolderClass)Folder(OlDefaultFolders.olFolderInbox)).AddFromFile(eml);
        }

        /// <summary>
        /// Subject and body are set on the raw item, while the recipient, the attachment titled
        /// Offer and the send go through the wrapper. The wrapper is disposed before the raw item
        /// is returned for inspection.
        /// </summary>
        private MailItem SendNew(string subject, string to)
        {
            var mail = OutlookUtil.CreateMailItem(_app);
            mail.Subject = subject;
            mail.Body = "Body of " + subject;
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                item.AddRecipients(to, "", "");
                item.AddAttachment(Write("offer.txt", "the offer"), "Offer");
                item.Send();
            }
            return mail;
        }

        /// <summary>
        /// Polls every 100 ms for up to 15 seconds and returns quietly on timeout, leaving the
        /// caller's next assertion to report the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(100);
        }

        [Fact]
        public void ReceivedMailGivesSenderAndIncomingDocument()
        {
            // A unique subject keeps the Message-ID and lookups apart from other tests sharing the
            // session.
            var mail = Receive("received-" + Guid.NewGuid().ToString("N"));

            using (var item = SoMailItemProvider.GetFor(mail))
            {
                Assert.False(item.IsOutgoing);
                Assert.Equal("Ann Smith", item.ArchiveInfo.Name);
                Assert.Equal("ann@example.com", item.ArchiveInfo.Address);
                Assert.Equal(DocDirection.kIncoming, item.DocumentInfo.Direction);
                Assert.Equal(mail.Subject, item.DocumentInfo.Title);
                Assert.Equal(mail.Size, item.DocumentInfo.Size);
                // ForeignKey is the Message-ID header with its angle brackets.
                Assert.Equal("<" + mail.Subject + "@example.com>", item.DocumentInfo.ForeignKey);
                Assert.True(item.HasAttachments);
            }
        }

        [Fact]
        public void ExchangeSenderIsGivenByItsSmtpAddress()
        {
            ((NameSpaceClass)_app.Session).AddExchangeUser("Fay Wong", "/o=Org/ou=Group/cn=Recipients/cn=fay", "fay@example.com");
            var mail = (MailItemClass)_app.CreateItem(OlItemType.olMailItem);
            mail.SenderName = "Fay Wong";
            mail.SenderEmailAddress = "/o=Org/ou=Group/cn=Recipients/cn=fay";
            // Moving the item into the Inbox is what makes it a received mail.
            mail.Move(Folder(OlDefaultFolders.olFolderInbox));

            using (var item = SoMailItemProvider.GetFor(mail))
            {
                Assert.Equal("Fay Wong", item.ArchiveInfo.Name);
                Assert.Equal("fay@example.com", item.ArchiveInfo.Address);
            }
        }

        [Fact]
        public void NewMailGetsRecipientsAndAttachmentAndLandsInSentItemsAsOutgoing()
        {
            var mail = SendNew("sent-" + Guid.NewGuid().ToString("N"), "Bob Jones <bob@example.net>");

            Assert.True(mail.Sent);
            // Folders are compared by EntryID rather than by object reference.
            Assert.Equal(Folder(OlDefaultFolders.olFolderSentMail).EntryID, ((MAPIFolder)mail.Parent).EntryID);
            // Outlook collections are 1-based, so [1] is the first attachment, and its display
            // name is the title given when adding.
            Assert.Equal("Offer", mail.Attachments[1].DisplayName);
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                Assert.True(item.IsOutgoing);
                Assert.Equal("Bob Jones", item.ArchiveInfo.Name);
                Assert.Equal("bob@example.net", item.ArchiveInfo.Address);
                Assert.Equal(DocDirection.kOutgoing, item.DocumentInfo.Direction);
                Assert.Equal(Folder(OlDefaultFolders.olFolderSentMail).EntryID, item.GetSentItemsFolderId());
            }
        }

        [Theory]
        [InlineData(RedemptionRDOEMLExportStrategy.StrategyName, ".eml")]
        [InlineData(SomailExportStrategy.StrategyName, ".somail")]
        [InlineData(RedemptionRDOExportStrategy.StrategyName, ".msg")]
        [InlineData(NativeOutlookMSGExportStrategy.StrategyName, ".msg")]
        [InlineData(OutlookMSGExportStrategy.StrategyName, ".msg")]
        [InlineData(RedemptionTwoPhaseMSGExportStrategy.StrategyName, ".msg")]
        public void ExportStrategiesWriteTheMailReadableBack(string strategy, string extension)
        {
            var mail = Receive("export-" + Guid.NewGuid().ToString("N"));
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                // The true argument keeps attachments; the stripped test below passes false.
                var file = item.ExportMail(strategy, true);

                // Strategy names decide the file kind. The .msg results are read back with
                // MsgReader and the rest with MimeKit, so a .somail file must also be valid MIME.
                Assert.Equal(extension, Path.GetExtension(file));
                if (extension == ".msg")
                {
                    using (var msg = new MsgReader.Outlook.Storage.Message(file))
                    {
                        Assert.Equal(mail.Subject, msg.Subject);
                        Assert.Equal("ann@example.com", msg.Sender.Email);
                        Assert.Contains("Hello there", msg.BodyText);
                        Assert.Single(msg.Attachments);
                    }
                }
                else
                {
                    var message = MimeMessage.Load(file);
                    Assert.Equal(mail.Subject, message.Subject);
                    Assert.Equal("ann@example.com", message.From.Mailboxes.Single().Address);
                    Assert.Equal("notes.txt", message.Attachments.Single().ContentDisposition.FileName);
                }
                // The export path is chosen by the wrapper, so the file is deleted here and not
                // with _dir.
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportWithoutAttachmentsStripsThem()
        {
            var mail = Receive("stripped-" + Guid.NewGuid().ToString("N"));
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                var file = item.ExportMail(RedemptionRDOEMLExportStrategy.StrategyName, false);

                // Without attachments the export gets a "-stripped" name and no attachment parts.
                // The mail itself still keeps its one attachment.
                Assert.EndsWith("-stripped.eml", file);
                var message = MimeMessage.Load(file);
                Assert.Equal(mail.Subject, message.Subject);
                Assert.Empty(message.Attachments);
                Assert.Equal(1, mail.Attachments.Count);
            }
        }

        [Fact]
        public void AttachmentsSaveTheirContent()
        {
            var mail = Receive("attachment-" + Guid.NewGuid().ToString("N"));
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                // Only the file attachment is listed; the plain body part is not.
                var attachment = item.Attachments.Single();
                var target = Path.Combine(_dir, "saved.txt");
                attachment.SaveAsFile(target);

                Assert.Equal("notes.txt", attachment.DocumentInfo.Filename);
                Assert.Equal(DocDirection.kIncoming, attachment.DocumentInfo.Direction);
                // Trim removes the line break that ends the MIME part.
                Assert.Equal("the notes", File.ReadAllText(target).Trim());
            }
        }

        [Fact]
        public void DeleteMovesTheMailToDeletedItems()
        {
            var mail = Receive("delete-" + Guid.NewGuid().ToString("N"));

            var inbox = Folder(OlDefaultFolders.olFolderInbox).Items;
            // Re-enumerates the Inbox on every call and looks for the same mail object.
            Func<bool> inInbox = () => inbox.Cast<object>().Contains(mail);

            using (var item = SoMailItemProvider.GetFor(mail))
                item.Delete();
            Assert.True(inInbox()); // deferred by a second
            WaitFor(() => !inInbox());

            // Moved to Deleted Items, then deleted there: the stand-in's Move keeps the item's
            // object, so the Delete that follows it removes the mail from Deleted Items too.
            Assert.False(inInbox());
            // After deletion the mail is marked read and can no longer be found by its EntryID.
            Assert.False(mail.UnRead);
            Assert.Null(OutlookUtil.GetItemFromId(_app, mail.EntryID));
        }

        /// <summary>
        /// Opens an iCalendar REQUEST as a shared item, giving a MeetingItem that is not yet in the
        /// Inbox.
        /// </summary>
        private MeetingItem Invitation()
        {
            var ics = Write("invite.ics",
                "BEGIN:VCALENDAR\nVERSION:2.0\nMETHOD:REQUEST\nBEGIN:VEVENT\nUID:m1\nSUMMARY:Planning\n" +
                "DTSTART:20261220T090000Z\nDTEND:20261220T100000Z\nORGANIZER;CN=Carl Lee:mailto:carl@example.com\n" +
                "ATTENDEE;CN=Me:mailto:me@example.org\nEND:VEVENT\nEND:VCALENDAR\n");
            return (MeetingItem)_app.Session.OpenSharedItem(ics);
        }

        [Fact]
        public void MeetingRequestGivesOrganizerAndExports()
        {
            var meeting = Invitation();
            meeting.Move(Folder(OlDefaultFolders.olFolderInbox));

            using (var item = SoMailItemProvider.GetFor(meeting))
            {
                Assert.Equal("Carl Lee", item.ArchiveInfo.Name);
                Assert.Equal("carl@example.com", item.ArchiveInfo.Address);
                Assert.Equal(DocDirection.kIncoming, item.DocumentInfo.Direction);

                // A null strategy name falls back to the default, which writes a MIME file that
                // MimeKit can load.
                var file = item.ExportMail(null, true);
                Assert.Equal("Planning", MimeMessage.Load(file).Subject);
                File.Delete(file);
            }
        }

        [Fact]
        public void SentMeetingRequestIsOutgoing()
        {
            // This meeting is never moved to the Inbox. Sending puts it in Sent Items, and the
            // wrapper then sees it as outgoing, addressed to the attendee.
            var meeting = Invitation();
            using (var item = SoMailItemProvider.GetFor(meeting))
                item.Send();

            Assert.Equal(Folder(OlDefaultFolders.olFolderSentMail).EntryID, ((MAPIFolder)meeting.Parent).EntryID);
            using (var item = SoMailItemProvider.GetFor(meeting))
            {
                Assert.True(item.IsOutgoing);
                Assert.Equal("me@example.org", item.ArchiveInfo.Address);
                Assert.Equal(DocDirection.kOutgoing, item.DocumentInfo.Direction);
            }
        }

        [Fact]
        public void DeliveryReportGivesTheReportedMailsRecipient()
        {
            var original = SendNew("bounced-" + Guid.NewGuid().ToString("N"), "Dora <dora@example.net>");
            // The report has a delivery-status part naming the failed recipient and a headers part
            // carrying the original mail's Message-ID. That Message-ID is read through the
            // OutlookItem cast.
            var ndr = Write("ndr.eml",
                "From: postmaster@example.net\nTo: me@example.org\nMessage-ID: <ndr-1@example.net>\nSubject: Undeliverable: " + original.Subject + "\n" +
                "MIME-Version: 1.0\nContent-Type: multipart/report; report-type=delivery-status; boundary=\"r\"\n\n" +
                "--r\nContent-Type: text/plain\n\nDelivery failed.\n--r\nContent-Type: message/delivery-status\n\n" +
                "Reporting-MTA: dns; example.net\n\nFinal-Recipient: rfc822; dora@example.net\nAction: failed\nStatus: 5.1.1\n" +
                "--r\nContent-Type: text/rfc822-headers\n\nMessage-ID: " + ((OutlookItem)original).InternetMessageId + "\n--r--\n");
            var report = (ReportItem)((MAPIFolderClass)Folder(OlDefaultFolders.olFolderInbox)).AddFromFile(ndr);

            using (var item = SoMailItemProvider.GetFor(report)) // members that load the item themselves
                Assert.Equal("<ndr-1@example.net>", item.UniqueID);
            using (var item = SoMailItemProvider.GetFor(report))
            {
                item.ExportRFC(Path.Combine(_dir, "ndr-copy.eml"));
                // The RFC export writes the report's own headers, subject included, to the given
                // path.
                Assert.Contains("Subject: Undeliverable: " + original.Subject, File.ReadAllText(Path.Combine(_dir, "ndr-copy.eml")));
            }
            using (var item = SoMailItemProvider.GetFor(report))
            {
                // ArchiveInfo names the recipient of the bounced mail, not the report's postmaster
                // sender.
                Assert.Equal("Dora", item.ArchiveInfo.Name);
                Assert.Equal("dora@example.net", item.ArchiveInfo.Address);
                Assert.Equal(DocDirection.kIncoming, item.DocumentInfo.Direction);
                // Reports cannot take recipients; adding one throws NotSupportedException.
                Assert.Throws<NotSupportedException>(() => item.AddRecipients("x@example.com", "", ""));
                item.Delete();
            }
            var inbox = Folder(OlDefaultFolders.olFolderInbox).Items;
            // Deletion is deferred here as it is for mails, so the test polls before asserting.
            WaitFor(() => !inbox.Cast<object>().Contains(report));
            Assert.DoesNotContain(report, inbox.Cast<object>());
        }

        [Fact]
        public void ArchiveOnSendFlagIsKeptInUserPropertiesForThisMachine()
        {
            // The flag lives in two user properties: ArchiveButtonEnabled holds "true" or "false",
            // and SoArchiveSource holds the machine name. It reads as set only while the source
            // matches this machine. Clearing writes "false" and removes the source property.
            var mail = OutlookUtil.CreateMailItem(_app);
            mail.Subject = "flag-" + Guid.NewGuid().ToString("N");
            using (var item = SoMailItemProvider.GetFor(mail))
            {
                Assert.False(item.HasAutoArchiveFlag);
                item.HasAutoArchiveFlag = true;
                Assert.True(item.HasAutoArchiveFlag);
                Assert.Equal("true", mail.UserProperties.Find("ArchiveButtonEnabled").Value);
                Assert.Equal(Environment.MachineName, mail.UserProperties.Find("SoArchiveSource").Value);

                mail.UserProperties.Find("SoArchiveSource").Value = "OTHER-MACHINE";
                Assert.False(item.HasAutoArchiveFlag);

                item.HasAutoArchiveFlag = false;
                Assert.Equal("false", mail.UserProperties.Find("ArchiveButtonEnabled").Value);
                Assert.Null(mail.UserProperties.Find("SoArchiveSource"));
            }

            var sent = SendNew("sentflag-" + Guid.NewGuid().ToString("N"), "eve@example.net");
            ArchiveFlagHelper.SetFor(sent, true);
            // For an already sent mail, SetFor adds no property at all.
            Assert.Null(sent.UserProperties.Find("ArchiveButtonEnabled"));
        }

        [Fact]
        public void ImapMailsFlagIsPersistedInTheSubjectList()
        {
            var mail = OutlookUtil.CreateMailItem(_app);
            mail.Subject = "imap-" + Guid.NewGuid().ToString("N");
            mail.SendUsingAccount = new AccountClass("IMAP", "me@example.org", OlAccountType.olImap);
            // For an IMAP account, the flag is persisted as the subject line in one fixed file in
            // the temp directory. Clearing it removes that line, after which reading the flag
            // gives false.
            var list = Path.Combine(Path.GetTempPath(), "ZenreTix.MailLink.ImapEmails.tmp");

            ArchiveFlagHelper.SetFor(mail, true);
            ArchiveFlagHelper.PersistFlagsFor(mail);

            Assert.Contains(mail.Subject, File.ReadAllLines(list));
            Assert.True(ArchiveFlagHelper.GetPersistedFlagsFor(mail));
            ArchiveFlagHelper.ClearPersistedFlagsFor(mail);
            Assert.DoesNotContain(mail.Subject, File.ReadAllLines(list));
            Assert.False(ArchiveFlagHelper.GetPersistedFlagsFor(mail));
        }

        [Fact]
        public void OutlookProviderReachesTheRunningOutlook()
        {
            // The provider's Inbox has the same EntryID as the test's own, so it reaches the same
            // running instance.
            using (var provider = new OutlookProvider())
            {
                var inbox = provider.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                Assert.Equal(Folder(OlDefaultFolders.olFolderInbox).EntryID, inbox.EntryID);
            }
        }
    }

    public class OutlookPartRulesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "outlookpart-" + Guid.NewGuid().ToString("N"));

        public OutlookPartRulesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>
        /// Builds a minimal file: "MZ" at the start and the PE header offset at 0x3c. When six
        /// bytes fit at that offset, it adds "PE\0\0" and the two-byte machine value. Otherwise the
        /// signature is left out, which models an offset past the end.
        /// </summary>
        private string Exe(int peOffset, ushort machine, int length = 512)
        {
            var data = new byte[length];
            data[0] = (byte)'M';
            data[1] = (byte)'Z';
            BitConverter.GetBytes(peOffset).CopyTo(data, 0x3c);
            if (peOffset + 6 <= length)
            {
                new byte[] { (byte)'P', (byte)'E', 0, 0 }.CopyTo(data, peOffset);
                BitConverter.GetBytes(machine).CopyTo(data, peOffset + 4);
            }
            var path = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".exe");
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void BitnessComesFromThePeHeadersMachine()
        {
            // Only the first two machine values map to a bitness, and any other value gives
            // Unknown. An offset past the file's end, a missing file and a null path also give
            // Unknown instead of throwing.
            Assert.Equal(BitnessUtil.FileBitness.Bit32, BitnessUtil.GetExeFileBitness(Exe(0x80, 0x14c)));
            Assert.Equal(BitnessUtil.FileBitness.Bit64, BitnessUtil.GetExeFileBitness(Exe(0x80, 0x8664)));
            Assert.Equal(BitnessUtil.FileBitness.Unknown, BitnessUtil.GetExeFileBitness(Exe(0x80, 0xAA64)));
            Assert.Equal(BitnessUtil.FileBitness.Unknown, BitnessUtil.GetExeFileBitness(Exe(5000, 0x8664)));
            Assert.Equal(BitnessUtil.FileBitness.Unknown, BitnessUtil.GetExeFileBitness(Path.Combine(_dir, "none.exe")));
            Assert.Equal(BitnessUtil.FileBitness.Unknown, BitnessUtil.GetExeFileBitness(null));
        }

        [Fact]
        public void ProgramFilesFoldersTellBitness()
        {
            const string pf32 = @"C:\Program Files (x86)", pf64 = @"C:\Program Files";
            // Paths are compared case-insensitively with the folders passed in. A path under
            // "Program Files (x86)" is not counted as 64-bit, even though its text begins with the
            // 64-bit folder's text.
            Assert.True(BitnessUtil.Is32BitProgramFilesFolder(@"c:\program files (x86)\office\outlook.exe", pf32, pf64));
            Assert.False(BitnessUtil.Is64BitProgramFilesFolder(@"C:\Program Files (x86)\Office\outlook.exe", pf32, pf64));
            Assert.True(BitnessUtil.Is64BitProgramFilesFolder(@"C:\Program Files\Office\outlook.exe", pf32, pf64));
            // IsOutlook64Bit takes the bitness as a number and is true only for 64.
            Assert.True(OutlookUtil.IsOutlook64Bit(64));
            Assert.False(OutlookUtil.IsOutlook64Bit(32));
        }

        [Fact]
        public void ExportStrategiesAreFoundByNameWithTheEmlStrategyAsFallback()
        {
            // Nine strategy names are expected, and Get finds each one regardless of case. An
            // unknown name, a blank name and null all fall back to the EML strategy.
            var names = ExportStrategy.GetStrategies();

            Assert.Equal(9, names.Length);
            foreach (var name in names)
                Assert.Equal(name, ExportStrategy.Get(name.ToUpperInvariant()).Name);
            Assert.Equal(RedemptionRDOEMLExportStrategy.StrategyName, ExportStrategy.Get("no such strategy").Name);
            Assert.Equal(RedemptionRDOEMLExportStrategy.StrategyName, ExportStrategy.Get(" ").Name);
            Assert.Equal(".eml", ExportStrategy.Get(null).Extension);
        }

        [Fact]
        public void X500AddressesAreExchanges()
        {
            // A distinguished name starting with "/O=" counts as X500, while an SMTP address and
            // null do not.
            Assert.True(OutlookUtil.IsX500Email("/O=ExchangeLabs/OU=Exchange Administrative Group/CN=Recipients/CN=ann"));
            Assert.False(OutlookUtil.IsX500Email("ann@example.com"));
            Assert.False(OutlookUtil.IsX500Email(null));
        }
    }
}
