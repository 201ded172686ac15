/*
 * Wraps a refused access to the mail client, keeping the original error as inner exception beneath
 * a fixed explanatory message.
 */
using System;

namespace ZenreTix.MailLink.Outlook
{
    public class OutlookDeclinedAccessException : Exception
    {
        public OutlookDeclinedAccessException(Exception ex)
            : base(
                "Outlook or user declined access! This can happen when anti-virus is disabled and Outlook is set to warn about programmatic access in Trust Center.",
                ex)
        {
        }
    }
}
