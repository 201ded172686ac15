using System;
using System.IO;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using Redemption;

namespace ZenreTix.MailLink.Outlook.Export
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// The export-strategy uses Redemption direct RDO export to create an EML-file from an e-mail.
    /// </summary>
    public class RedemptionRDOEMLExportStrategy : IExportStrategy
    {
        /// <summary>
        /// Name of the export-strategy ("Redemption direct RDO-based EML export-strategy"). Typically used when displaying available strategies.
        /// </summary>
        public const string StrategyName = "Redemption direct RDO-based EML export-strategy";

        /// <summary>
        /// Name of the export-strategy ("Redemption direct RDO-based EML export-strategy"). Typically used when displaying available strategies.
        /// </summary>
        public string Name
        {
            get
            {
                return StrategyName;
            }
        }

        /// <summary>
        /// The filename extension of files created by this strategy (".eml");
        /// </summary>
        public string Extension
        {
            get
            {
                return ".eml";
            }
        }

        /// <summary>
        /// The message format to use when creating RDO export of the message (olRFC822_Redemption).
        /// </summary>
        public rdoSaveAsType ExportFormat
        {
            get
            {
                return rdoSaveAsType.olRFC822_Redemption;
            }
        }

        /// <summary>
        /// Export the given e-mail to an EML-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created EML-file.</returns>
        public string ExportToFile(ISafeMailItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".eml");

            Log.Trace("Creating MSG-file from mail...");
            
            RDOMail mail = SafeItem.GetRDOSession(((Outlook.MailItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }

        /// <summary>
        /// Export the given e-mail to an EML-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created EML-file.</returns>
        public string ExportToFile(ISafeReportItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".eml");

            Log.Trace("Creating MSG-file from mail...");

            RDOReportItem mail = SafeItem.GetRDOSession(((Outlook.ReportItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }

        /// <summary>
        /// Export the given e-mail to an EML-file.
        /// </summary>
        /// <param name="item">The actual Outlook message to export.</param>
        /// <returns>The path to the created EML-file.</returns>
        public string ExportToFile(ISafeMeetingItem item)
        {
            string tempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".eml");

            Log.Trace("Creating MSG-file from mail...");

            RDOMeetingItem mail = SafeItem.GetRDOSession(((Outlook.MeetingItem)item.Item).Application).GetRDOObjectFromOutlookObject(item, true);
            mail.SaveAs(tempPath, ExportFormat);
            
            GC.Collect();

            Log.Trace("Created message copy file: " + tempPath);
            return tempPath;
        }
    }
}
