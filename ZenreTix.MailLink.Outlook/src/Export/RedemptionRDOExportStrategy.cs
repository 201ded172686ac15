using System;
using System.IO;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using Redemption;

namespace ZenreTix.MailLink.Outlook.Export
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// The export-strategy uses Redemption direct RDO export to create a MSG-file from an e-mail.
    /// </summary>
    public class RedemptionRDOExportStrategy : IExportStrategy
    {
        /// <summary>
        /// Name of the export-strategy ("Redemption direct RDO-based MSG export-strategy"). Typically used when displaying available strategies.
        /// </summary>
        public const string StrategyName = "Redemption direct RDO-based MSG export-strategy";

        /// <summary>
        /// Name of the export-strategy ("Redemption direct RDO-based MSG export-strategy"). Typically used when displaying available strategies.
        /// </summary>
        public string Name
        {
            get
            {
                return StrategyName;
            }
        }

        /// <summary>
        /// The filename extension of files created by this strategy (".msg");
        /// </summary>
        public string Extension
        {
            get
            {
                return ".msg";
            }
        }

        /// <summary>
        /// The message format to use when creating RDO export of the message (olMSG).
        /// </summary>
        public rdoSaveAsType ExportFormat
        {
            get
            {
                return rdoSaveAsType.olMSG;
            }
        }

        /// <summary>
        /// Export the given e-mail to an MSG-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created MSG-file.</returns>
        public string ExportToFile(ISafeMailItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");

            Log.Trace("Creating MSG-file from mail...");
            
            RDOMail mail = SafeItem.GetRDOSession(((Outlook.MailItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }

        /// <summary>
        /// Export the given e-mail to an MSG-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created MSG-file.</returns>
        public string ExportToFile(ISafeReportItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");

            Log.Trace("Creating MSG-file from mail...");

            RDOReportItem mail = SafeItem.GetRDOSession(((Outlook.ReportItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }

        /// <summary>
        /// Export the given e-mail to an MSG-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created MSG-file.</returns>
        public string ExportToFile(ISafeMeetingItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");

            Log.Trace("Creating MSG-file from mail...");

            RDOMeetingItem mail = SafeItem.GetRDOSession(((Outlook.MeetingItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }
    }
}
