/*
 * Builds a report with one item of count 1, named as the usage area, a dot and the result's enum
 * name in lowercase. For an undefined result, Enum.GetName returns null and ToLower throws.
 */
using System;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.Helpers
{
    public class UsageStatReportHelper
    {
        public static UsageStatReport CreateUsageStatReport(string usageArea, UsageResult usageResult)
        {
            var report = new UsageStatReport();
            report.Items = new[] { new UsageStatReportItem() { Count = 1, Name = usageArea + "." + Enum.GetName(typeof(UsageResult), usageResult).ToLower() } };
            return report;
        }
    }
}
