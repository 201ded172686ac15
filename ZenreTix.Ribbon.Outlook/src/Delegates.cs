/*
 * Handler signatures for Outlook events on folders, closed windows, and mail, meeting and
 * appointment items.
 */
using Microsoft.Office.Interop.Outlook;

namespace ZenreTix.Ribbon.Outlook
{
    public delegate void SentItemsRegisteredHandler(MAPIFolder folder);
    public delegate void ExplorerClosedEventHandler(Explorer explorer);
    public delegate void InspectorClosedEventHandler(Inspector inspector);
    public delegate void MailItemEventHandler(MailItem mailItem);
    public delegate void MeetingItemEventHandler(MeetingItem meetingItem);
    /// <summary>
    /// cancel is passed by ref, so a handler can set it to true, and the caller sees the final
    /// value after all handlers have run.
    /// </summary>
    public delegate void CancelableMailEventHandler(MailItem mailItem, ref bool cancel);
    public delegate void AppointmentItemEventHandler(AppointmentItem appointmentItem);
}
