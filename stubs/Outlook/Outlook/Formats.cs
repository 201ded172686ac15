/*
 * Stand-in for Outlook's file formats: items to and from RFC822 (.eml) through MimeKit, to .msg
 * through MsgKit (from the RFC822 form), and iCalendar (.ics) files to meeting requests and
 * appointments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Converts items to and from other formats. ToMime builds a MimeKit message from an item's
    /// sender, recipients, ids, bodies and attachments, and adds a meeting request's appointment as
    /// a text/calendar part made by ToCalendar. SaveAsMime writes that message to a file, and
    /// SaveAsMsg passes it through a memory stream to MsgKit. LoadMime and Fill go the other way:
    /// Fill replaces the item's To, Cc and Bcc recipients and its ids, and marks the item sent.
    /// LoadCalendar unfolds iCalendar lines and reads the first VEVENT into an appointment, which
    /// it wraps in a meeting request when METHOD is REQUEST.
    /// </summary>
    public static class ItemFormats
    {
        /// <summary>The item as an RFC822 message.</summary>
        public static MimeMessage ToMime(OutlookItem item)
        {
            var message = new MimeMessage();
            var sender = item.Sent || !string.IsNullOrEmpty(item.SenderEmailAddress)
                ? new MailboxAddress(item.SenderName ?? "", item.SenderEmailAddress ?? "")
                : new MailboxAddress(item.SessionImpl.CurrentUserName, item.SessionImpl.CurrentUserAddress);
            message.From.Add(sender);
            foreach (RecipientClass recipient in item.RecipientsImpl)
            {
                if (string.IsNullOrEmpty(recipient.Address))
                    continue;
                var address = new MailboxAddress(recipient.Name == recipient.Address ? "" : recipient.Name, recipient.Address);
                if (recipient.Type == (int)OlMailRecipientType.olCC)
                    message.Cc.Add(address);
                else if (recipient.Type == (int)OlMailRecipientType.olBCC)
                    message.Bcc.Add(address);
                else
                    message.To.Add(address);
            }
            message.Subject = item.Subject;
            message.Date = item.SentOn != OutlookItem.NoDate ? item.SentOn : item.LastModificationTime;
            if (item.InternetMessageId != null)
                message.MessageId = item.InternetMessageId.Trim('<', '>');
            if (item.InReplyTo != null)
                message.InReplyTo = item.InReplyTo.Trim('<', '>');
            foreach (var reference in item.References)
                message.References.Add(reference.Trim('<', '>'));

            var builder = new BodyBuilder();
            builder.TextBody = item.Body;
            if (!string.IsNullOrEmpty(item.HTMLBody))
                builder.HtmlBody = item.HTMLBody;
            foreach (AttachmentClass attachment in item.AttachmentsImpl)
                builder.Attachments.Add(attachment.FileName, attachment.Data);
            var meeting = item as MeetingItemClass;
            if (meeting != null && meeting.Appointment != null)
            {
                var calendar = new TextPart("calendar") { Text = ToCalendar(meeting, "REQUEST") };
                calendar.ContentType.Parameters.Add("method", "REQUEST");
                builder.Attachments.Add(calendar);
            }
            message.Body = builder.ToMessageBody();
            return message;
        }

        public static void SaveAsMime(OutlookItem item, string path)
        {
            using (var file = File.Create(path))
                ToMime(item).WriteTo(file);
        }

        public static void SaveAsMsg(OutlookItem item, string path)
        {
            // The .msg file here is converted from the RFC822 form that ToMime builds, so only
            // what ToMime writes reaches it; nothing from Properties does, for one. Outlook writes
            // an olMSG file straight from the item's MAPI properties.
            using (var eml = new MemoryStream())
            {
                ToMime(item).WriteTo(eml);
                eml.Position = 0;
                using (var msg = File.Create(path))
                    MsgKit.Converter.ConvertEmlToMsg(eml, msg);
            }
        }

        /// <summary>Reads an RFC822 file as a received item that is in no folder: a report for a delivery report, else a mail.</summary>
        public static OutlookItem LoadMime(NameSpaceClass session, string path)
        {
            var message = MimeMessage.Load(path);
            var report = message.Body as MultipartReport;
            OutlookItem item;
            if (report != null)
            {
                var reportItem = new ReportItemClass(session);
                reportItem.OriginalMessageId = FindReportedMessageId(message, report);
                item = reportItem;
            }
            else
            {
                item = new MailItemClass(session);
            }
            Fill(item, message);
            return item;
        }

        /// <summary>Puts an RFC822 message's content into an item.</summary>
        public static void Fill(OutlookItem item, MimeMessage message)
        {
            item.Subject = message.Subject ?? "";
            item.HTMLBody = message.HtmlBody ?? "";
            item.Body = message.TextBody ?? StripTags(item.HTMLBody);

            var from = message.From.Mailboxes.FirstOrDefault();
            if (from != null)
            {
                item.SenderName = string.IsNullOrEmpty(from.Name) ? from.Address : from.Name;
                item.SenderEmailAddress = from.Address;
            }

            item.RecipientsImpl.RemoveAll(OlMailRecipientType.olTo);
            item.RecipientsImpl.RemoveAll(OlMailRecipientType.olCC);
            item.RecipientsImpl.RemoveAll(OlMailRecipientType.olBCC);
            AddRecipients(item, message.To, OlMailRecipientType.olTo);
            AddRecipients(item, message.Cc, OlMailRecipientType.olCC);
            AddRecipients(item, message.Bcc, OlMailRecipientType.olBCC);

            foreach (var entity in message.Attachments)
            {
                using (var content = new MemoryStream())
                {
                    var part = entity as MimePart;
                    var attached = entity as MessagePart;
                    if (part != null)
                    {
                        part.Content.DecodeTo(content);
                        item.AttachmentsImpl.AddData(part.FileName ?? "attachment", null, content.ToArray());
                    }
                    else if (attached != null)
                    {
                        attached.Message.WriteTo(content);
                        item.AttachmentsImpl.AddData((attached.Message.Subject ?? "message") + ".eml", null, content.ToArray());
                    }
                }
            }

            if (message.Date != DateTimeOffset.MinValue)
                item.SentOn = item.ReceivedTime = message.Date.LocalDateTime;
            else
                item.SentOn = item.ReceivedTime = DateTime.Now;
            item.InternetMessageId = message.MessageId == null ? null : "<" + message.MessageId + ">";
            item.InReplyTo = message.InReplyTo == null ? null : "<" + message.InReplyTo + ">";
            item.References.Clear();
            item.References.AddRange(message.References.Select(r => "<" + r + ">"));
            item.Sent = true;
        }

        private static void AddRecipients(OutlookItem item, InternetAddressList addresses, OlMailRecipientType type)
        {
            foreach (var mailbox in addresses.Mailboxes)
            {
                var recipient = item.RecipientsImpl.Add(mailbox.ToString());
                recipient.Type = (int)type;
                recipient.Resolve();
            }
        }

        /// <summary>The Message-ID of the reported mail: from the returned message or headers, else In-Reply-To.</summary>
        private static string FindReportedMessageId(MimeMessage message, MultipartReport report)
        {
            foreach (var entity in report)
            {
                var attached = entity as MessagePart;
                if (attached != null && attached.Message.MessageId != null)
                    return "<" + attached.Message.MessageId + ">";
                var part = entity as TextPart;
                if (part != null && part.ContentType.IsMimeType("text", "rfc822-headers"))
                {
                    var headers = HeaderList.Load(new MemoryStream(Encoding.UTF8.GetBytes(part.Text)));
                    var id = headers[HeaderId.MessageId];
                    if (!string.IsNullOrEmpty(id))
                        return "<" + id.Trim().Trim('<', '>') + ">";
                }
            }
            return message.InReplyTo == null ? null : "<" + message.InReplyTo + ">";
        }

        private static string StripTags(string html)
        {
            var text = System.Text.RegularExpressions.Regex.Replace(html ?? "", "<(br|/p|/div)[^>]*>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");
            return System.Net.WebUtility.HtmlDecode(text).Trim();
        }

        #region iCalendar

        /// <summary>Reads the first event of an iCalendar text: a meeting request (with its appointment) when METHOD is REQUEST, else an appointment.</summary>
        public static OutlookItem LoadCalendar(NameSpaceClass session, string text)
        {
            string method = null;
            AppointmentItemClass appointment = null;
            var organizer = new List<KeyValuePair<string, string>>();
            var attendees = new List<string>();
            bool inEvent = false;

            foreach (var line in Unfold(text))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                var head = line.Substring(0, colon).Split(';');
                var name = head[0].ToUpperInvariant();
                var value = line.Substring(colon + 1);
                var cn = head.Skip(1).Where(p => p.StartsWith("CN=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(3).Trim('"')).FirstOrDefault();

                if (name == "METHOD" && !inEvent)
                    method = value.Trim().ToUpperInvariant();
                else if (name == "BEGIN" && value.Trim().ToUpperInvariant() == "VEVENT" && appointment == null)
                {
                    inEvent = true;
                    appointment = new AppointmentItemClass(session);
                }
                else if (name == "END" && value.Trim().ToUpperInvariant() == "VEVENT")
                    inEvent = false;
                else if (inEvent)
                {
                    switch (name)
                    {
                        case "SUMMARY": appointment.Subject = Unescape(value); break;
                        case "DESCRIPTION": appointment.Body = Unescape(value); break;
                        case "LOCATION": appointment.Location = Unescape(value); break;
                        case "UID": appointment.GlobalAppointmentID = value; break;
                        case "RRULE": appointment.RecurrenceRule = value; break;
                        case "DTSTART": appointment.Start = ParseDate(value); break;
                        case "DTEND": appointment.End = ParseDate(value); break;
                        case "ORGANIZER": organizer.Add(new KeyValuePair<string, string>(cn, MailTo(value))); break;
                        case "ATTENDEE": attendees.Add(string.IsNullOrEmpty(cn) ? MailTo(value) : cn + " <" + MailTo(value) + ">"); break;
                    }
                }
            }

            if (appointment == null)
                throw new System.Runtime.InteropServices.COMException("The calendar file holds no event.");
            if (organizer.Count > 0)
            {
                appointment.SenderName = organizer[0].Key ?? organizer[0].Value;
                appointment.SenderEmailAddress = organizer[0].Value;
            }
            if (method != "REQUEST")
                return appointment;

            var meeting = new MeetingItemClass(session, appointment);
            meeting.Subject = appointment.Subject;
            meeting.Body = appointment.Body;
            meeting.SenderName = appointment.SenderName;
            meeting.SenderEmailAddress = appointment.SenderEmailAddress;
            foreach (var attendee in attendees)
                meeting.RecipientsImpl.Add(attendee).Resolve();
            meeting.ReceivedTime = DateTime.Now;
            return meeting;
        }

        /// <summary>A meeting request as iCalendar text.</summary>
        public static string ToCalendar(MeetingItemClass meeting, string method)
        {
            var appointment = meeting.Appointment;
            var text = new StringBuilder();
            text.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Outlook stand-in//EN\r\nMETHOD:").Append(method).Append("\r\nBEGIN:VEVENT\r\n");
            text.Append("UID:").Append(appointment.GlobalAppointmentID ?? Guid.NewGuid().ToString("N")).Append("\r\n");
            text.Append("SUMMARY:").Append(Escape(meeting.Subject)).Append("\r\n");
            text.Append("DESCRIPTION:").Append(Escape(meeting.Body)).Append("\r\n");
            if (!string.IsNullOrEmpty(appointment.Location))
                text.Append("LOCATION:").Append(Escape(appointment.Location)).Append("\r\n");
            text.Append("DTSTART:").Append(appointment.Start.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'")).Append("\r\n");
            text.Append("DTEND:").Append(appointment.End.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'")).Append("\r\n");
            if (appointment.IsRecurring)
                text.Append("RRULE:").Append(appointment.RecurrenceRule).Append("\r\n");
            if (!string.IsNullOrEmpty(meeting.SenderEmailAddress))
                text.Append("ORGANIZER:mailto:").Append(meeting.SenderEmailAddress).Append("\r\n");
            foreach (RecipientClass recipient in meeting.RecipientsImpl)
                text.Append("ATTENDEE;CN=\"").Append(recipient.Name).Append("\":mailto:").Append(recipient.Address).Append("\r\n");
            text.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            return text.ToString();
        }

        private static IEnumerable<string> Unfold(string text)
        {
            string current = null;
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t') && current != null)
                {
                    current += line.Substring(1);
                    continue;
                }
                if (current != null)
                    yield return current;
                current = line;
            }
            if (current != null)
                yield return current;
        }

        private static DateTime ParseDate(string value)
        {
            value = value.Trim();
            DateTime date;
            if (value.EndsWith("Z") && DateTime.TryParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
                return date.ToLocalTime();
            // A TZID parameter is dropped along with the rest of the line head, so a zoned time
            // such as DTSTART;TZID=...:20240101T090000 is kept as written, with unspecified kind.
            // Outlook converts such a time from the named zone.
            if (DateTime.TryParseExact(value, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return OutlookItem.NoDate;
        }

        private static string MailTo(string value)
        {
            value = value.Trim();
            return value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? value.Substring(7) : value;
        }

        private static string Unescape(string value)
        {
            return value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
        }

        private static string Escape(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        #endregion
    }
}
