/*
 * Builds named date ranges relative to today, each with From and To bounds and a localized display
 * string from ZenreTix.Mail.ResourceStrings. GetFor works out the month, year and week boundaries
 * once and then picks the pair for the requested period. Each range ends at 23:59:59, one second
 * before the next period starts. The DateTime extremes are replaced with the fixed SOMinDate and
 * SOMaxDate bounds. GetAll returns the selectable periods as a list in display order.
 */
using System;

namespace ZenreTix.MailLink.Controls.Helpers
{
    public class DatePeriod
    {
        public DatePeriods Type { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public String DisplayValue { get; set; }

        /// <summary>
        /// Private so instances come only from GetFor, which sets Type, From and To on each one.
        /// </summary>
        private DatePeriod()
        {
        }

        public static DatePeriod GetFor(DatePeriods period)
        {
            var per = new DatePeriod();

            // End of today at 23:59:59, the upper bound for the rolling periods.
            var dtNow = DateTime.Today.AddDays(1).AddSeconds(-1);

            var firstDayThisMonth = GetFirstDayOfMonth();
            var firstDayThisYear = GetFirstDayOfYear();
            // Last calendar day of the month, moved to 23:59:59 of that day.
            var lastDayThisMonth = GetLastDayOfMonth().AddDays(1).AddSeconds(-1);
            var lastDayThisYear = GetLastDayOfYear().AddDays(1).AddSeconds(-1);

            var firstDayThisWeek = GetFirstDayThisWeek();
            var lastDayThisWeek = GetLastDayThisWeek();

            var firstDayLastMonth = firstDayThisMonth.AddMonths(-1);
            var firstDayNextMonth = firstDayThisMonth.AddMonths(1);

            switch (period)
            {
                case DatePeriods.LastMonth:
                    per.From = firstDayLastMonth;
                    // One second before the first day of this month, which is the last moment of
                    // last month.
                    per.To = firstDayLastMonth.AddMonths(1).AddSeconds(-1);
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_LASTMONTH;
                    break;
                case DatePeriods.ThisMonth:
                    per.From = firstDayThisMonth;
                    per.To = lastDayThisMonth;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_THISMONTH;
                    break;
                case DatePeriods.NextMonth:
                    per.From = firstDayNextMonth;
                    per.To = firstDayNextMonth.AddMonths(1).AddSeconds(-1);
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_NEXTMONTH;
                    break;
                case DatePeriods.LastYear:
                    per.From = firstDayThisYear.AddYears(-1);
                    per.To = lastDayThisYear.AddYears(-1);
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_LAST_YEAR;
                    break;
                case DatePeriods.ThisYear:
                    per.From = firstDayThisYear;
                    per.To = lastDayThisYear;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_THISYEAR;
                    break;
                case DatePeriods.Last3Months:
                    // Runs from the first day of the month three months back to the end of today,
                    // so it covers those three whole months plus the current month so far.
                    per.From = firstDayThisMonth.AddMonths(-3);
                    per.To = dtNow;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_LAST3MONTHS;
                    break;
                case DatePeriods.Last6Months:
                    per.From = firstDayThisMonth.AddMonths(-6);
                    per.To = dtNow;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_LAST6MONTHS;
                    break;
                case DatePeriods.ThisWeek:
                    per.From = firstDayThisWeek;
                    per.To = lastDayThisWeek;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_THISWEEK;
                    break;
                case DatePeriods.LastWeek:
                    // The same Monday-to-Sunday window shifted back seven days.
                    per.From = firstDayThisWeek.AddDays(-7);
                    per.To = lastDayThisWeek.AddDays(-7);
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_LASTWEEK;
                    break;
                case DatePeriods.All:
                    per.From = SOMinDate;
                    per.To = SOMaxDate;
                    per.DisplayValue = ZenreTix.Mail.ResourceStrings.SR_CRITERIA_ALL_ITEMS;
                    break;
                case DatePeriods.Custom:
                    // Custom gets the DateTime extremes, which the clamps below turn into
                    // SOMinDate and SOMaxDate, and no DisplayValue.
                    per.From = DateTime.MinValue;
                    per.To = DateTime.MaxValue;
                    break;
                // A value with no case leaves From, To and DisplayValue at their defaults before
                // the clamps run.
                default:
                    break;
            }

            // Swaps the DateTime extremes for the fixed bounds, so no returned range has
            // DateTime.MinValue as From or DateTime.MaxValue as To.
            per.From = per.From == DateTime.MinValue ? SOMinDate : per.From;
            per.To = per.To == DateTime.MaxValue ? SOMaxDate : per.To;

            per.Type = period;

            return per;
        }

        /// <summary>
        /// Casts without a range check; an integer with no matching enum member reaches the default
        /// case.
        /// </summary>
        public static DatePeriod GetFor(int periodID)
        {
            return GetFor((DatePeriods)periodID);
        }

        public static System.Collections.Generic.List<DatePeriod> GetAll()
        {
            // Custom and NextMonth are not listed, so they are reachable only through GetFor.
            var dateperiods = new DatePeriod[]{
             GetFor(DatePeriods.ThisWeek),
             GetFor(DatePeriods.LastWeek),
             GetFor(DatePeriods.ThisMonth),
             GetFor(DatePeriods.LastMonth),
             GetFor(DatePeriods.Last3Months),
             GetFor(DatePeriods.Last6Months),
             GetFor(DatePeriods.ThisYear),
             GetFor(DatePeriods.LastYear),
             GetFor(DatePeriods.All)
                            };
            return new System.Collections.Generic.List<DatePeriod>(dateperiods);
        }

        private static DateTime GetLastDayOfYear(DateTime date)
        {
            return new DateTime(date.Year, 12, DateTime.DaysInMonth(date.Year, 12));
        }

        private static DateTime GetLastDayOfYear()
        {
            return GetLastDayOfYear(DateTime.Today);
        }

        private static DateTime GetLastDayOfMonth()
        {
            return GetLastDayOfMonth(DateTime.Today);
        }

        /// <summary>
        /// DaysInMonth accounts for leap years, e.g. February gives 29 in a leap year.
        /// </summary>
        private static DateTime GetLastDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        private static DateTime GetFirstDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        private static DateTime GetFirstDayOfMonth()
        {
            return GetFirstDayOfMonth(DateTime.Today);
        }

        private static DateTime GetFirstDayOfYear(DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }

        private static DateTime GetFirstDayOfYear()
        {
            return GetFirstDayOfYear(DateTime.Today);
        }

        private static DateTime GetFirstDayThisWeek()
        {
            // Steps back one day at a time until Monday, at most six steps: on a Sunday it moves
            // back six days, and on a Monday it returns today.
            var d = DateTime.Today.Date;
            while (d.DayOfWeek != DayOfWeek.Monday)
                d = d.AddDays(-1);

            return d;
        }

        private static DateTime GetLastDayThisWeek()
        {
            var d = GetFirstDayThisWeek();
            var sunday = d.AddDays(6);
            // Sunday of the same week at 23:59:59.
            return new DateTime(sunday.Year, sunday.Month, sunday.Day, 23, 59, 59);
        }

        /// <summary>
        /// Fixed bounds used by All and in place of the DateTime extremes in GetFor.
        /// </summary>
        public static readonly DateTime SOMaxDate = new DateTime(2038, 1, 18);
        public static readonly DateTime SOMinDate = new DateTime(1970, 1, 1);
    }
}
