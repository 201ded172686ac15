using System;

namespace ZenreTix.MailLink.Controls.Helpers
{
    public static class TimeHelper
    {
        /// <summary>
        /// A time text is acceptable when it is not blank and parses as a time, as the task is
        /// stored with DateTime.TryParse of that text.
        /// </summary>
        public static bool IsTimeOk(string timeText)
        {
            DateTime time;
            return !string.IsNullOrWhiteSpace(timeText) && DateTime.TryParse(timeText, out time);
        }
    }
}
