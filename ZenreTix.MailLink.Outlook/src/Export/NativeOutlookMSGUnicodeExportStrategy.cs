/*
 * Saves each item directly through the Outlook object model's SaveAs in Unicode MSG format. The
 * file gets a fresh temp name in the temp directory, and its path is returned. Apart from the save
 * format, the overloads match the ANSI native strategy. Each casts item.Item to the expected
 * Outlook type and throws InvalidCastException on a mismatch. Nothing here deletes the returned
 * file.
 */
using Redemption;
using System.IO;
using ZenreTix.Mail.Utils;

namespace ZenreTix.MailLink.Outlook.Export
{
    public class NativeOutlookMSGUnicodeExportStrategy : IExportStrategy
    {
        public const string StrategyName = "Native unpatched Outlook MSG (Unicode) export-strategy";

        #region IItemMSGWriter members

        public string Name => StrategyName;

        public string Extension => ".msg";

        /// <summary>
        /// Reports olMSGUnicode to match the format given to SaveAs, while the extension stays
        /// ".msg" as for ANSI output.
        /// </summary>
        public rdoSaveAsType ExportFormat => rdoSaveAsType.olMSGUnicode;

        public string ExportToFile(ISafeMailItem item)
        {
            var mailitem = (Microsoft.Office.Interop.Outlook.MailItem)item.Item;

            // The name is a temp name plus ".msg", so each export writes a distinct file.
            var outfile = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");
            mailitem.SaveAs(outfile, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);

            return outfile;
        }

        public string ExportToFile(ISafeReportItem item)
        {
            var mailitem = (Microsoft.Office.Interop.Outlook.ReportItem)item.Item;

            var outfile = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");
            mailitem.SaveAs(outfile, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);

            return outfile;
        }

        public string ExportToFile(ISafeMeetingItem item)
        {
            var mailitem = (Microsoft.Office.Interop.Outlook.MeetingItem)item.Item;

            var outfile = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".msg");
            mailitem.SaveAs(outfile, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSGUnicode);

            return outfile;
        }

        #endregion
    }
}
