/*
 * Enumerates named date periods, from weeks to years, plus Custom and All choices.
 */
namespace ZenreTix.MailLink.Controls.Helpers
{
    public enum DatePeriods
    {
        Custom,
        LastMonth,
        ThisMonth,
        NextMonth,
        LastYear,
        ThisYear,
        Last3Months,
        Last6Months,
        ThisWeek,
        LastWeek,
        All
    }
}
