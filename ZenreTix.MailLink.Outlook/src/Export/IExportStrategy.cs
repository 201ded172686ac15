/*
 * Describes one export format by its name, file extension and Redemption save type, and writes
 * mail, report or meeting items to a file with it.
 */
using Redemption;

namespace ZenreTix.MailLink.Outlook.Export
{
    public interface IExportStrategy
    {
        string Name { get; }
        string Extension { get; }
        rdoSaveAsType ExportFormat { get; }
        string ExportToFile(ISafeMailItem item);
        string ExportToFile(ISafeReportItem item);
        string ExportToFile(ISafeMeetingItem item);
    }
}
