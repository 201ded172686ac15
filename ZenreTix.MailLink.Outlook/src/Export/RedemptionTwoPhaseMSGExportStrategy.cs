/*
 * Exports an Outlook mail, report or meeting item to a Unicode MSG file in two phases: Redemption
 * first writes the item as an RFC822 file, then Outlook imports that file and saves the imported
 * copy as MSG. Each overload logs on to a Redemption session, converts the Outlook object to its
 * Redemption counterpart and saves it, imports the result, then deletes the imported item and the
 * temporary RFC822 file. Each overload returns the path of the finished MSG file, which stays on
 * disk.
 */
namespace ZenreTix.MailLink.Outlook.Export
{
    using Microsoft.Office.Interop.Outlook;
    using Redemption;
    using ZenreTix.Mail;
    using ZenreTix.MailLink.Core.Exceptions;
    using ZenreTix.Util;
    using ZenreTix.Mail.Utils;
    using System;
    using System.IO;

    public class RedemptionTwoPhaseMSGExportStrategy : IExportStrategy
    {
        public const string StrategyName = "Redemption modified two-phase MSG export-strategy";

        public string Name => StrategyName;
        public string Extension => ".msg";
        public rdoSaveAsType ExportFormat => rdoSaveAsType.olMSG;

        /// <summary>
        /// Mail items are saved in the Outlook-flavoured RFC822 format (olRFC822_Outlook); the
        /// report and meeting overloads use plain olRFC822.
        /// </summary>
        public string ExportToFile(ISafeMailItem item)
        {
            // One temp directory is fetched and reused, so both files sit side by side, e.g.
            // <tempPath>\<name1>.somail and <tempPath>\<name2>.msg.
            string tempPath = DirectoryUtil.GetNiceTempPath();
            string tempMailFilename = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".somail");
            Log.Trace("Creating MSG-file from mail...");
            // Every Logon argument is passed as Type.Missing, so each optional parameter keeps its
            // default.
            var rdoSession = SafeItem.GetRDOSession(null);
            rdoSession.Logon(Type.Missing, Type.Missing,
                 Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            Log.Trace("Logged on to online session.");
            ((RDOMail)rdoSession.GetRDOObjectFromOutlookObject(item, true)).SaveAs(tempMailFilename, rdoSaveAsType.olRFC822_Outlook);

            // Forces a full garbage collection after Redemption has written the file and before
            // Outlook imports it.
            GC.Collect();

            Log.Trace("Created SOMAIL message copy file: " + tempMailFilename);

            // Outlook imports the RFC822 file as a new item, and saving that item as olMSGUnicode
            // produces the returned MSG file.
            var importedMail = OutlookUtil.ImportExistingMailFromFile((Application)item.Item.Application, tempMailFilename);
            string msgFile = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".msg");
            importedMail.SaveAs(msgFile, OlSaveAsType.olMSGUnicode);

            // The imported copy is used only as the source of the MSG, so it is deleted once
            // saved. Any exception from deleting the .somail file is swallowed, so a locked or
            // missing temp file does not fail the export.
            SoMailItemProvider.GetFor(importedMail, false).Delete();
            try { File.Delete(tempMailFilename); } catch { }

            return msgFile;
        }

        /// <summary>
        /// Same two-phase flow as the mail overload, with the item cast to RDOReportItem before
        /// saving.
        /// </summary>
        public string ExportToFile(ISafeReportItem item)
        {
            string tempPath = DirectoryUtil.GetNiceTempPath();
            string tempMailFilename = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".somail");
            Log.Trace("Creating MSG-file from reportitem...");

            var rdoSession = SafeItem.GetRDOSession(null);
            rdoSession.Logon(Type.Missing, Type.Missing,
                 Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            Log.Trace("Logged on to online session.");
            ((RDOReportItem)rdoSession.GetRDOObjectFromOutlookObject(item, true)).SaveAs(tempMailFilename, rdoSaveAsType.olRFC822);

            GC.Collect();
            Log.Trace("Created SOMAIL message copy file: " + tempMailFilename);

            var importedMail = OutlookUtil.ImportExistingMailFromFile((Application)item.Item.Application, tempMailFilename);
            string msgFile = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".msg");

            importedMail.SaveAs(msgFile, OlSaveAsType.olMSGUnicode);
            SoMailItemProvider.GetFor(importedMail, false).Delete();
            try { File.Delete(tempMailFilename); } catch { }

            return msgFile;
        }

        /// <summary>
        /// Same flow for meeting items, cast to RDOMeetingItem and saved as plain olRFC822.
        /// </summary>
        public string ExportToFile(ISafeMeetingItem item)
        {
            string tempPath = DirectoryUtil.GetNiceTempPath();
            string tempMailFilename = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".somail");
            Log.Trace("Creating MSG-file from reportitem...");

            var rdoSession = SafeItem.GetRDOSession(null);
            rdoSession.Logon(Type.Missing, Type.Missing,
                 Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            Log.Trace("Logged on to online session.");
            ((RDOMeetingItem)rdoSession.GetRDOObjectFromOutlookObject(item, true)).SaveAs(tempMailFilename, rdoSaveAsType.olRFC822);

            GC.Collect();
            Log.Trace("Created SOMAIL message copy file: " + tempMailFilename);

            var importedMail = OutlookUtil.ImportExistingMailFromFile((Application) item.Item.Application, tempMailFilename);
            string msgFile = Path.Combine(tempPath, FileUtil.GetTempFilename() + ".msg");
            importedMail.SaveAs(msgFile, OlSaveAsType.olMSGUnicode);

            SoMailItemProvider.GetFor(importedMail, false).Delete();
            try { File.Delete(tempMailFilename); } catch { }

            return msgFile;
        }
    }
}
