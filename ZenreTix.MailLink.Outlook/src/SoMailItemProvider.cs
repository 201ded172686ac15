/*
 * Wraps an Outlook item as an ISoMailItem: a mail, a meeting request or a report; other items
 * give null. A saved mail is held by its EntryID and looked up when used, unless the caller
 * requires the object itself.
 */
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using ZenreTix.MailLink.Outlook.SoMailItems;

namespace ZenreTix.MailLink.Outlook
{
    public static class SoMailItemProvider
    {
        public static ISoMailItem GetFor(object outlookItem, bool requireObject = false)
        {
            var mailItem = outlookItem as MailItem;
            if (mailItem != null)
                return requireObject || string.IsNullOrEmpty(mailItem.EntryID)
                    ? new OutlookMailItem(mailItem.Application, mailItem)
                    : new OutlookMailItem(mailItem.Application, mailItem.EntryID);

            var meetingItem = outlookItem as MeetingItem;
            if (meetingItem != null)
                return new OutlookMeetingItem(meetingItem.Application, meetingItem);

            var reportItem = outlookItem as ReportItem;
            if (reportItem != null)
                return new OutlookReportItem(reportItem.Application, reportItem.EntryID);

            return null;
        }
    }
}
