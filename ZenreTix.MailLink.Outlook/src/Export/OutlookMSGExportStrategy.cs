/*
 * Builds MSG files for mail and report items through a round trip. The item is saved as an RFC822
 * file, imported through Redemption into a new blank Outlook mail item, and that item is saved as
 * Unicode MSG. Meeting items skip the round trip and are saved directly as ANSI MSG. The finally
 * blocks remove the RFC822 file and the helper item once the import starts, whether it succeeds or
 * throws.
 */
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;

namespace ZenreTix.MailLink.Outlook.Export
{
    public class OutlookMSGExportStrategy : IExportStrategy
    {
        public const string StrategyName = "Infinite improbability MSG export-drive (Previously default)";

        #region IItemMSGWriter members

        public string Name => StrategyName;

        public string Extension => ".msg";

        public rdoSaveAsType ExportFormat => rdoSaveAsType.olMSG;

        public string ExportToFile(ISafeMailItem item)
        {
            // Both temp files share one folder; separate GetTempFilename calls give them distinct
            // names.
            var folder = DirectoryUtil.GetNiceTempPath(); 
            string somail = Path.Combine(folder, FileUtil.GetTempFilename()+".somail");
            string msg = Path.Combine(folder, FileUtil.GetTempFilename()+".msg");

            var mailitem = (Microsoft.Office.Interop.Outlook.MailItem)item.Item;
            // The subject is read here, before any export, and reapplied to the new item after the
            // import, so the MSG keeps the source subject.
            var subject = mailitem.Subject;            
            
            //Save as Rfc822
            item.SaveAs(somail, Redemption.rdoSaveAsType.olRFC822_Outlook);
            Log.Trace("Created RFC822 message copy file: "+somail);
            
                    // The helper item is created through the same Outlook application instance
                    // that owns the source item.
                    var outlookApp = mailitem.Application;

                    //Create new empty MailItem to transfer converted RFC822-message to
                    var nmi = (MailItem)outlookApp.CreateItem(OlItemType.olMailItem);
                    // rdo wraps nmi itself, so changes made through Redemption and through Outlook
                    // affect the same item.
                    var rdo = SafeItem.GetRDOMailFor(nmi);

                    //Transfer converted RFC822 to new MailItem
                    rdo.Sent = true;
            // Sent is set and the new item is persisted before the RFC822 content is imported into
            // it.
            rdo.Save();
            try
            {
            rdo.Import(somail, rdoSaveAsType.olRFC822_Outlook);

            //Save new MailItem as MSG and perform some file clean-up
            nmi.Subject = subject;
            // The output is Unicode MSG, even though ExportFormat reports olMSG.
            nmi.SaveAs(msg, OlSaveAsType.olMSGUnicode);
            Log.Trace("Created MSG message copy file: " + msg);

            }
            finally
            {
            // A failed delete is swallowed so it cannot hide an exception from the try block or
            // stop the helper item from being deleted.
            try { File.Delete(somail); } catch { }
                    SoMailItemProvider.GetFor(nmi, false).Delete();            
            }
            nmi = null;
            return msg;
        }

        /// <summary>
        /// Follows the same RFC822 round trip as the mail overload, casting to ReportItem and
        /// producing a mail item from the report's content.
        /// </summary>
        public string ExportToFile(ISafeReportItem item)
        {
            var folder = DirectoryUtil.GetNiceTempPath();
            string somail = Path.Combine(folder, FileUtil.GetTempFilename() + ".somail");
            string msg = Path.Combine(folder, FileUtil.GetTempFilename() + ".msg");

            var mailitem = (Microsoft.Office.Interop.Outlook.ReportItem)item.Item;
            var subject = mailitem.Subject;

            //Save as Rfc822
            item.SaveAs(somail, Redemption.rdoSaveAsType.olRFC822_Outlook);
            Log.Trace("Created RFC822 message copy file: " + somail);

            var outlookApp = mailitem.Application;

            //Create new empty MailItem to transfer converted RFC822-message to
            var nmi = (MailItem)outlookApp.CreateItem(OlItemType.olMailItem);
            var rdo = SafeItem.GetRDOMailFor(nmi);

            //Transfer converted RFC822 to new MailItem
            rdo.Sent = true;
            rdo.Save();
            try
            {
            rdo.Import(somail, rdoSaveAsType.olRFC822_Outlook);

            //Save new MailItem as MSG and perform some file clean-up
            nmi.Subject = subject;
            nmi.SaveAs(msg, OlSaveAsType.olMSGUnicode);
            Log.Trace("Created MSG message copy file: " + msg);

            }
            finally
            {
            try { File.Delete(somail); } catch { }
            SoMailItemProvider.GetFor(nmi, false).Delete();
            }
            nmi = null;
            return msg;
        }

        /// <summary>
        /// Unlike the other two overloads, this one needs no temp RFC822 file or helper item and
        /// writes ANSI MSG.
        /// </summary>
        public string ExportToFile(ISafeMeetingItem item)
        {
            var mailitem = (Microsoft.Office.Interop.Outlook.MeetingItem)item.Item;
            
            var outfile = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename()+".msg");
            mailitem.SaveAs(outfile, Microsoft.Office.Interop.Outlook.OlSaveAsType.olMSG);

            return outfile;
        }
        #endregion
    }
}
