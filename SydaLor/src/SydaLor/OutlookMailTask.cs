/*
 * Carries out mail operations in Outlook: starting it, opening saved mails, composing, sending,
 * replying, forwarding, and exporting the default address list as import rows. Each public method
 * runs inside a block from the shared log generator and opens its own OutlookProvider in a using
 * scope. Composing goes through GetSoMailItem, which either builds a meeting from the invitation's
 * ICS attachment or builds a plain mail item. Reply and forward go through OpenEmailFromFile,
 * which hands the saved file to the parser and then finds the opened inspector by subject. The
 * export builds one ImportLine per address entry, and its Values array lines up slot by slot with
 * the returned column names.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Outlook;
using ZenreTix.MailLink.Outlook.SoMailItems;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using Microsoft.Win32;

namespace SydaLor
{
  internal class OutlookMailTask : IMailTask
    {
        /// <summary>
        /// Shared by all instances. Each public method disposes a block from it when its work ends.
        /// </summary>
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookMailTask");

        public void StartClient()
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                // The Application value is fetched and discarded inside a short-lived provider, so
                // Outlook is reached through the provider before its window is focused.
                using (OutlookProvider outlookProvider = new OutlookProvider())
            { Microsoft.Office.Interop.Outlook.Application _ = outlookProvider.Application; }
                OutlookUtil.FocusOutlook();
            }
        }

        public void OpenMail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                using (OutlookProvider outlookProvider = new OutlookProvider())
                {
                    OutlookMailTask.OpenEmailFromFile(mail, outlookProvider);
                }
            }
        }

        public void OpenNewMail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                // A mail that names a file is handed to the parser as it is. Only a mail without a
                // file is built from its fields, flagged for archiving and shown.
                if (!string.IsNullOrEmpty(mail.Filename))
                {
                    Utils.ExecuteSoMailParser(mail.Filename);
                }
                else
                {
                    Log.Trace("Creating new email...");
                    using (ZenreTix.Mail.ISoMailItem soMailItem = this.GetSoMailItem(mail))
                    {
                        soMailItem.HasAutoArchiveFlag = mail.EnableArchive;
                        Log.Trace("Showing it!");
                        soMailItem.Focus();
                    }
                }
            }
        }

        public void SendNewMail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                using (ZenreTix.Mail.ISoMailItem soMailItem = this.GetSoMailItem(mail))
                {
                    // The item is built the same way as in OpenNewMail, but its recipients are
                    // resolved and it is sent instead of shown.
                    soMailItem.ResolveRecipients();
                    soMailItem.HasAutoArchiveFlag = mail.EnableArchive;
                    soMailItem.Send();
                    soMailItem.Close(true);
                    using (OutlookProvider outlookProvider = new OutlookProvider())
                    {
                        // After sending, a send-and-receive is started on the MAPI namespace
                        // without a progress dialog. The namespace COM reference is then released
                        // explicitly.
                        NameSpace mapiNamespace = outlookProvider.Application.GetNamespace("MAPI");
                        mapiNamespace.SendAndReceive(false);
                        ZenreTix.Mail.Utils.ComSafeHelper.Release(mapiNamespace);
                    }
                }
            }
        }

        public void ReplyToMail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                // This is checked before Outlook is touched, because the reply is built from the
                // saved file.
                if (string.IsNullOrEmpty(mail.Filename))
                    throw new System.Exception("Unable to reply to e-mail. No filename provided.");
                using (OutlookProvider outlookProvider = new OutlookProvider())
                {
                    Microsoft.Office.Interop.Outlook._MailItem mailItem = OutlookMailTask.OpenEmailFromFile(mail, outlookProvider);
                    // Null means the subject could not be read from the file or no open inspector
                    // matched it.
                    if (mailItem == null)
                        throw new System.Exception("Unable to locate opened e-mail in Outlook");
                    // Only messages that Outlook marks as sent are replied to; a draft is
                    // rejected.
                    if (!mailItem.Sent)
                        throw new System.Exception("Unable to reply to message that is not sent.");
                    MailItem mailToReplyTo = mailItem.Reply();
                    ArchiveFlagHelper.SetWhenTrue(mailToReplyTo, mail.EnableArchive);
                    OutlookUtil.FocusEmail(mailToReplyTo);
                    // The reply window is focused first. Then the inspector showing the original
                    // is closed with olDiscard, so it closes without saving and only the reply
                    // stays open.
                    mailItem.GetInspector.Close(OlInspectorClose.olDiscard);
                }
            }
        }

        public void ForwardMail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                if (string.IsNullOrEmpty(mail.Filename))
                    throw new System.Exception("Unable to forward to e-mail. No filename provided.");
                using (OutlookProvider outlookProvider = new OutlookProvider())
                {
                    Microsoft.Office.Interop.Outlook._MailItem mailItem = OutlookMailTask.OpenEmailFromFile(mail, outlookProvider);
                    if (mailItem == null)
                        throw new System.Exception("Unable to locate opened e-mail in Outlook");
                    if (!mailItem.Sent)
                        throw new System.Exception("Unable to forward to message that is not sent.");
                    // Same steps and checks as ReplyToMail, with Forward in place of Reply.
                    MailItem mailToForwardThrough = mailItem.Forward();
                    ArchiveFlagHelper.SetWhenTrue(mailToForwardThrough, mail.EnableArchive);
                    OutlookUtil.FocusEmail(mailToForwardThrough);
                    mailItem.GetInspector.Close(OlInspectorClose.olDiscard);
                }
            }
        }

        /// <summary>
        /// Reads the subject before the parser opens the file, because the subject is the only key
        /// used to find the resulting inspector. The parser runs even when no subject was read, so
        /// the file is still opened but null is returned. When the preference is on, the found item
        /// may be repaired before it is returned.
        /// </summary>
        private static Microsoft.Office.Interop.Outlook._MailItem OpenEmailFromFile(
          ZenreTix.Mail.Mail mail,
          OutlookProvider outlook)
        {
            string subject = OutlookUtil.GetMailSubject(outlook, mail.Filename);
            Utils.ExecuteSoMailParser(mail.Filename);
            if (subject == null)
                return null;
            MailItem mailItemFromInspector = OutlookUtil.GetMailItemFromInspector(outlook.Application, subject, true);
            if (mailItemFromInspector == null)
                return null;
            if (LocalPreferences.Instance.ExperimentalFixEmailAutomatically)
                OutlookMailTask.TryFixUpEmail(mail, mailItemFromInspector);
            return mailItemFromInspector;
        }

        private static void TryFixUpEmail(ZenreTix.Mail.Mail mail, MailItem oMail)
        {
            try
            {
                // An upload of the file is queued only when ProbeAndFixEmail returns true. Only
                // OutlookDeclinedAccessException is caught below; any other exception reaches the
                // caller.
                if (!UnsentDraftRepair.ProbeAndFixEmail(oMail))
                    return;
                UnsentDraftRepair.QueueUploadOfFixedEmail(new ZenreTix.MailLink.Client.MailLinkFactory().GetMailLinkService(), mail.DocumentId, mail.Filename);
            }
            catch (OutlookDeclinedAccessException ex)
            {
                Log.TraceError("ERRORR: Unable to fix corrupted email: ", ex);
                LocalPreferences instance = LocalPreferences.Instance;
                // If the warning was dismissed before, no dialog appears. Otherwise only OK stores
                // the dismissal, while Cancel returns so the warning is shown again next time.
                if (instance.HasDismissedProgrammaticAccessWarning || MessageBox.Show("Unable to fix corrupted email. Access denied by Outlook or user.\nTo prevent this error from happening again, please allow ZenreTix MailLink to access Outlook programatically.\n\nClick OK to silence further warning or Cancel to have this reminder be shown again.", ResourceStrings.ML_PRODUCT_NAME, MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return;
                instance.HasDismissedProgrammaticAccessWarning = true;
                instance.Save();
            }
        }

        /// <summary>
        /// Reads every entry of the default address list through a Redemption session and turns
        /// each into an import row. The rows are uploaded with the matching column names and the
        /// given batch id.
        /// </summary>
        public void ExportToImport(int batchTaskId)
        {
            using (OutlookMailTask.Logblock.Invoke())
            {
                using (OutlookProvider outlookProvider = new OutlookProvider())
                {
                    IRDOSession rdoSession = SafeItem.GetRDOSession(outlookProvider.Application);
                    RDOAddressEntries rdoAddressEntries = rdoSession.AddressBook.DefaultAddressList.AddressEntries;
                    List<ImportLine> rows = new List<ImportLine>();
                    string[] addressBookAttributes = this.GetCommonAddressBookAttributes(rows, rdoAddressEntries, rdoSession);
                    MailArchiveHelper.MailLink.Service.UploadImportData(rows.ToArray(), addressBookAttributes, batchTaskId);
                }
            }
        }

        private string[] GetCommonAddressBookAttributes(
          List<ImportLine> rows,
          RDOAddressEntries rdoAddressEntries,
          IRDOSession rdoSession)
        {
            // Column names in the order the Values slots are filled below. Slot 3 takes the
            // company name, slots 4 to 6 all take e-mail addresses, 17 takes comments, 21 the IM
            // address, 22 the profession and 23 the title. Adding or moving a name without the
            // same change in the fill code puts values under the wrong column.
            string[] columnDefs = new string[24]
            {
        "person.firstname",
        "person.middlename",
        "person.lastname",
        "contact.name",
        "person.email",
        "person.email",
        "person.email",
        "person.birthdate",
        "person.position",
        "person.mobilephones",
        "person.officephones",
        "person.address1",
        "person.city",
        "person.state",
        "person.zipcode",
        "person.country",
        "contact.department",
        "person.info",
        "person.faxes",
        "person.url",
        "contact.category",
        "person.chat",
        "contact.business",
        "person.mrmrs"
            };
            int importedCount = 0;
            HashSet<string> seenContactIds = new HashSet<string>();
            // Address entry collections are 1-based, so the loop runs from 1 through Count
            // inclusive.
            for (int index = 1; index <= rdoAddressEntries.Count; ++index)
            {
                // column is a cursor that advances after each field even when the value is null,
                // so each value lands in the slot of its name in columnDefs. After the last field
                // it is 24.
                int column = 0;
                RDOAddressEntry rdoAddressEntry = rdoAddressEntries.Item(index);
                RDOContactItem contact = rdoAddressEntry.GetContact();
                string contactEntryId = string.Empty;
                if (contact != null)
                    contactEntryId = contact.EntryID;
                // An entry is kept only when DisplayType is 0 and its contact's entry id was not
                // seen before. Entries without a contact carry an empty id that is never added to
                // the set, so they are never dropped as duplicates.
                if (!seenContactIds.Contains(contactEntryId) && rdoAddressEntry.DisplayType == 0)
                {
                    if (!string.IsNullOrEmpty(contactEntryId))
                        seenContactIds.Add(contactEntryId);
                    ImportLine importLine = new ImportLine();
                    importLine.Selected = true;
                    // Slots whose source value is null stay null in the array.
                    importLine.Values = new string[columnDefs.Length];
                    string firstName = rdoAddressEntry.FirstName;
                    if (firstName != null)
                        importLine.Values[column] = firstName;
                    ++column;
                    string lastName;
                    string middleName;
                    // Middle name, like birthday, country, fax, web page, categories, IM address,
                    // profession and title, comes only from the contact. Without a contact those
                    // slots stay null.
                    if (contact != null)
                    {
                        middleName = contact.MiddleName;
                        if (middleName != null)
                            importLine.Values[column] = middleName;
                    }
                    ++column;
                    lastName = rdoAddressEntry.LastName;
                    if (lastName != null)
                        importLine.Values[column] = lastName;
                    ++column;
                    string companyName = rdoAddressEntry.CompanyName;
                    if (companyName != null)
                        importLine.Values[column] = companyName;
                    ++column;
                    if (contact != null)
                    {
                        string address1;
                        // An address type other than SMTP is resolved through its entry id to that
                        // entry's SMTP address. A null or SMTP type uses the stored address
                        // directly.
                        if (contact.Email1AddressType != null && contact.Email1AddressType != "SMTP")
                            address1 = rdoSession.GetAddressEntryFromID(contact.Email1EntryID).SMTPAddress;
                        else
                            address1 = contact.Email1Address;
                        if (address1 != null)
                            importLine.Values[column] = address1;
                        ++column;
                        string address2;
                        if (contact.Email2AddressType != null && contact.Email2AddressType != "SMTP")
                            address2 = rdoSession.GetAddressEntryFromID(contact.Email2EntryID).SMTPAddress;
                        else
                            address2 = contact.Email2Address;
                        if (address2 != null)
                            importLine.Values[column] = address2;
                        ++column;
                        string address3;
                        if (contact.Email3AddressType != null && contact.Email3AddressType != "SMTP")
                            address3 = rdoSession.GetAddressEntryFromID(contact.Email3EntryID).SMTPAddress;
                        else
                            address3 = contact.Email3Address;
                        if (address3 != null)
                            importLine.Values[column] = address3;
                        ++column;
                    }
                    else
                    {
                        // Without a contact only the entry's SMTP address is known. It goes into
                        // the first e-mail slot, and the cursor skips all three e-mail slots.
                        string smtpAddress = rdoAddressEntry.SMTPAddress;
                        if (smtpAddress != null)
                            importLine.Values[column] = smtpAddress;
                        column += 3;
                    }
                    if (contact != null)
                    {
                        DateTime birthday = contact.Birthday;
                        // Only birthdays with a year below 4501 are written, as yyyy-MM-dd, e.g.
                        // 1980-03-07. Any other value leaves the slot null.
                        if (birthday.Year < 4501)
                            importLine.Values[column] = birthday.ToString("yyyy-MM-dd");
                    }
                    ++column;
                    string jobTitle = rdoAddressEntry.JobTitle;
                    if (jobTitle != null)
                        importLine.Values[column] = jobTitle;
                    ++column;
                    string telephoneNumber1;
                    telephoneNumber1 = rdoAddressEntry.MobileTelephoneNumber;
                    if (telephoneNumber1 != null)
                        importLine.Values[column] = telephoneNumber1;
                    ++column;
                    string telephoneNumber2;
                    telephoneNumber2 = rdoAddressEntry.BusinessTelephoneNumber;
                    if (telephoneNumber2 != null)
                        importLine.Values[column] = telephoneNumber2;
                    ++column;
                    string streetAddress;
                    streetAddress = rdoAddressEntry.StreetAddress;
                    if (streetAddress != null)
                        importLine.Values[column] = streetAddress;
                    ++column;
                    string city;
                    city = rdoAddressEntry.City;
                    if (city != null)
                        importLine.Values[column] = city;
                    ++column;
                    string stateOrProvince;
                    stateOrProvince = rdoAddressEntry.StateOrProvince;
                    if (stateOrProvince != null)
                        importLine.Values[column] = stateOrProvince;
                    ++column;
                    string postalCode;
                    postalCode = rdoAddressEntry.PostalCode;
                    if (postalCode != null)
                        importLine.Values[column] = postalCode;
                    ++column;
                    if (contact != null)
                    {
                        string addressCountry = contact.BusinessAddressCountry;
                        if (addressCountry != null)
                            importLine.Values[column] = addressCountry;
                    }
                    ++column;
                    string department;
                    department = rdoAddressEntry.Department;
                    if (department != null)
                        importLine.Values[column] = department;
                    ++column;
                    string comments;
                    comments = rdoAddressEntry.Comments;
                    if (comments != null)
                        importLine.Values[column] = comments;
                    ++column;
                    if (contact != null)
                    {
                        string faxNumber = contact.BusinessFaxNumber;
                        if (faxNumber != null)
                            importLine.Values[column] = faxNumber;
                    }
                    ++column;
                    if (contact != null)
                    {
                        string webPage = contact.WebPage;
                        if (webPage != null)
                            importLine.Values[column] = webPage;
                    }
                    ++column;
                    if (contact != null)
                    {
                        string categories = contact.Categories;
                        if (categories != null)
                            importLine.Values[column] = categories;
                    }
                    ++column;
                    if (contact != null)
                    {
                        string imAddress = contact.IMAddress;
                        if (imAddress != null)
                            importLine.Values[column] = imAddress;
                    }
                    ++column;
                    if (contact != null)
                    {
                        string profession = contact.Profession;
                        if (profession != null)
                            importLine.Values[column] = profession;
                    }
                    ++column;
                    if (contact != null)
                    {
                        string title = contact.Title;
                        if (title != null)
                            importLine.Values[column] = title;
                    }
                    ++column;
                    rows.Add(importLine);
                    ++importedCount;
                }
            }
            // The rows reach the caller through the list passed in; only the column names are
            // returned.
            return columnDefs;
        }

        private ISoMailItem GetSoMailItem(ZenreTix.Mail.Mail mail)
        {
            // Invitations take the meeting path, built from their ICS attachment; every other mail
            // becomes a new mail item.
            return mail.IsInvitation ? this.GetSoMailItemForMeeting(mail) : this.GetSOMailItemForEmail(mail);
        }

        private ISoMailItem GetSoMailItemForMeeting(ZenreTix.Mail.Mail mail)
        {
            using (OutlookProvider outlookProvider = new OutlookProvider())
            {
                // First throws InvalidOperationException when no attachment is flagged as an
                // invitation, so an invitation mail must carry one.
                ZenreTix.Mail.Attachment attachment = mail.Attachments.First(i => i.IsInvitation);
                string fileFromAttachment = this.GetFileFromAttachment(attachment);
                OutlookUtil.EnsureInvitationIsValid(fileFromAttachment, outlookProvider.Application);
                using (TemporaryFileScope.GetFor(fileFromAttachment))
                {
                    MeetingItem meeting = this.GetOutlookMeetingFromFile(outlookProvider.Application, fileFromAttachment);
                    OutlookMailTask.SetMeetingMailBody(mail, meeting);
                    // Passing true adds the associated appointment to the calendar. It is saved
                    // before the meeting's subject and recipients are changed.
                    AppointmentItem associatedAppointment = meeting.GetAssociatedAppointment(true);
                    if (associatedAppointment != null)
                        associatedAppointment.Save();
                    meeting.Subject = mail.Subject;
                    OutlookMeetingItem soMailItem = new OutlookMeetingItem(outlookProvider.Application, meeting);
                    // Recipients from the file are cleared and replaced by the mail's To list. CC
                    // and BCC are never applied, only logged.
                    soMailItem.CleanRecipientList();
                    foreach (ZenreTix.Mail.MailAddress mailAddress in mail.To)
                        soMailItem.AddRecipients(mailAddress.NameAndAddress, null, null);
                    if (mail.Cc?.Count > 0)
                        Log.Trace("WARNING: Asked to CC the following emails to an invitation, but invitation doesnt support CC! " + OutlookMailTask.GetRecipientListFor(mail.Cc));
                    if (mail.Bcc?.Count > 0)
                        Log.Trace("WARNING: Asked to BCC the following emails to an invitation, but invitation doesnt support BCC! " + OutlookMailTask.GetRecipientListFor(mail.Bcc));
                    return soMailItem;
                }
            }
        }

        private static void SetMeetingMailBody(ZenreTix.Mail.Mail mail, MeetingItem outlookMeeting)
        {
            string html = "";
            // The HTML body wins. Otherwise each \n of the plain body becomes <br>\n, so "a\nb"
            // turns into "a<br>\nb". With both blank, the empty string is converted. Either way
            // the meeting stores the result as RTF.
            if (!string.IsNullOrWhiteSpace(mail.HTMLBody))
                html = mail.HTMLBody;
            else if (!string.IsNullOrWhiteSpace(mail.PlainBody))
                html = mail.PlainBody.Replace("\n", "<br>\n");
            byte[] bytes = RtfHelper.HtmlToRtf(html);
            outlookMeeting.RTFBody = bytes;
        }

        private MeetingItem GetOutlookMeetingFromFile(Microsoft.Office.Interop.Outlook.Application application, string icsFile)
        {
            try
            {
                // The as cast yields null when the shared item is not a meeting. COM errors are
                // logged and replaced by a message meant for the user.
                return application.Session.OpenSharedItem(icsFile) as MeetingItem;
            }
            catch (COMException ex)
            {
                Log.TraceError("Error creating meeting from ICS-file", ex);
                throw new System.Exception("Outlook does not support this meeting-pattern. Unable to create meeting invitation or update.");
            }
        }

        private string GetFileFromAttachment(ZenreTix.Mail.Attachment attachment)
        {
            // The temporary file keeps the attachment's extension, e.g. .ics.
            string tempFileName = Utils.GetTempFileName(Path.GetExtension(attachment.Filename));
            using (FileStream fileStream = File.Create(tempFileName))
            {
                // The stream is rewound first, so bytes already read from it elsewhere are still
                // included in the copy.
                attachment.Stream.Seek(0L, SeekOrigin.Begin);
                attachment.Stream.CopyTo(fileStream);
                fileStream.Flush();
            }
            return tempFileName;
        }

        private ISoMailItem GetSOMailItemForEmail(ZenreTix.Mail.Mail mail)
        {
            using (OutlookProvider outlookProvider = new OutlookProvider())
            {
                // Plain text is used as Body and, when no HTML is given, also converted into the
                // HTML body. HTMLBody is assigned last, after the attachments, because
                // AddAttachments may rewrite cid: references in it.
                MailItem mailItem = OutlookUtil.CreateMailItem(outlookProvider.Application);
                // A null subject becomes empty, and surrounding whitespace is trimmed.
                mailItem.Subject = (mail.Subject ?? "").Trim();
                if (!string.IsNullOrEmpty(mail.PlainBody))
                    mailItem.Body = mail.PlainBody;
                string htmlBody = mail.HTMLBody;
                if (!string.IsNullOrEmpty(mail.PlainBody) && string.IsNullOrEmpty(mail.HTMLBody))
                    htmlBody = this.GetHtmlFormattedText(mail.PlainBody);
                mailItem.To = OutlookMailTask.GetRecipientListFor(mail.To);
                // Cc and Bcc are passed straight in, so they must be non-null lists here; an empty
                // list yields an empty string.
                mailItem.CC = OutlookMailTask.GetRecipientListFor(mail.Cc);
                mailItem.BCC = OutlookMailTask.GetRecipientListFor(mail.Bcc);
                this.AddAttachments(mailItem, mail.Attachments, ref htmlBody);
                if (!string.IsNullOrEmpty(htmlBody))
                    mailItem.HTMLBody = htmlBody;
                return SoMailItemProvider.GetFor(mailItem);
            }
        }

        private static string GetRecipientListFor(List<ZenreTix.Mail.MailAddress> recipients)
        {
            string recipientList = string.Empty;
            // For entries A and B the loop builds "; A; B", and TrimStart removes the leading "; "
            // to give "A; B". An empty list gives an empty string.
            foreach (ZenreTix.Mail.MailAddress recipient in recipients)
                recipientList = recipientList + "; " + recipient.NameAndAddress;
            if (!string.IsNullOrEmpty(recipientList))
                recipientList = recipientList.TrimStart(';', ' ');
            return recipientList;
        }

        private string GetHtmlFormattedText(string plainText)
        {
            if (!string.IsNullOrEmpty(plainText))
                plainText = plainText.Replace("\n", "<BR>");
            return plainText;
        }

        private void AddAttachments(MailItem mail, List<ZenreTix.Mail.Attachment> attachments, ref string htmlBody)
        {
            // A null list does nothing, and attachments without a stream are skipped. Each
            // remaining attachment is written to a file in the attachment folder, attached by
            // value under its original name, then deleted.
            if (attachments == null)
                return;
            foreach (ZenreTix.Mail.Attachment attachment in attachments)
            {
                if (attachment.Stream != null)
                {
                    string targetFileName = EnvironmentUtility.GetTargetFileName(EnvironmentUtility.GetAttachmentFolder(), attachment.Filename, attachment.Description);
                    // CreateNew throws if the target file already exists rather than overwriting
                    // it.
                    FileStream fileStream = new FileStream(targetFileName, FileMode.CreateNew, FileAccess.Write);
                    attachment.Stream.Position = 0L;
                    BinaryReader binaryReader = new BinaryReader(attachment.Stream);
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    // The whole stream is read in one call, with its Length cast to int, after
                    // rewinding it to position 0.
                    binaryWriter.Write(binaryReader.ReadBytes((int)attachment.Stream.Length));
                    binaryWriter.Close();
                    binaryReader.Close();
                    fileStream.Close();
                    // olByValue makes Outlook keep its own copy of the file, which is why the file
                    // can be deleted below. The 1 is the position and the original filename is the
                    // display name.
                    mail.Attachments.Add(targetFileName, OlAttachmentType.olByValue, 1, attachment.Filename);
                    // When the name on disk differs from the attachment's name, HTML references to
                    // cid:<name> are replaced by the disk name. For example, cid:a.png becomes
                    // b.png when the file was saved as b.png.
                    if (attachment.Filename != Path.GetFileName(targetFileName) && !string.IsNullOrEmpty(htmlBody))
                        htmlBody = htmlBody.Replace("cid:" + attachment.Filename, Path.GetFileName(targetFileName));
                    try
                    {
                        // A failed delete is ignored, because the item already holds its own copy.
                        File.Delete(targetFileName);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
