/*
 * Exports an Outlook mail, report or meeting item in a single step: the item saves itself as an
 * RFC822 file with the .somail extension in a temporary directory, and the method returns that
 * file's path. Nothing is converted or deleted here, so the file stays on disk after the call.
 */
namespace ZenreTix.MailLink.Outlook.Export
{
    using Redemption;
    using ZenreTix.Mail;
    using ZenreTix.Mail.Utils;
    using ZenreTix.MailLink.Core.Exceptions;
    using ZenreTix.Util;
    using System.IO;

    public class SomailExportStrategy :IExportStrategy
    {
        public const string StrategyName = "Somail/RFC822 export-strategy";

        public string Name => StrategyName;
        
        public string Extension => ".somail";

        public rdoSaveAsType ExportFormat => rdoSaveAsType.olRFC822_Outlook;

        /// <summary>
        /// The file name joins the temp directory with a generated name plus Extension, e.g.
        /// &lt;tempPath&gt;\&lt;name&gt;.somail, and ExportFormat (olRFC822_Outlook) is passed to
        /// SaveAs. Changing either property therefore changes all three overloads.
        /// </summary>
        public string ExportToFile(ISafeMailItem item)
        {
            var tempMessageFilename = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + Extension);

            item.SaveAs(tempMessageFilename, ExportFormat);

            Log.Trace("Created RFC822 message copy file: " + tempMessageFilename);

            return tempMessageFilename;
        }

        public string ExportToFile(ISafeReportItem item)
        {
            var tempMessageFilename = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + Extension);

            item.SaveAs(tempMessageFilename, ExportFormat);

            Log.Trace("Created RFC822 message copy file: " + tempMessageFilename);

            return tempMessageFilename;
        }

        public string ExportToFile(ISafeMeetingItem item)
        {
            var tempMessageFilename = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + Extension);

            item.SaveAs(tempMessageFilename, ExportFormat);

            Log.Trace("Created RFC822 message copy file: " + tempMessageFilename);

            return tempMessageFilename;
        }
    }
}
