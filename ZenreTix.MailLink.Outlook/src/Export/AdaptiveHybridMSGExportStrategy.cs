/*
 * Routes each mail item to one of two registered strategies, and sends report and meeting items
 * straight to the native Outlook MSG strategy. Mail items go to the two-phase strategy only when
 * OutlookUtil.IsX500Email accepts the sender address. Every target is looked up by its name
 * through ExportStrategy.Get. A name that matches no registered strategy silently falls back to
 * the registry default instead of failing.
 */
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using Microsoft.Office.Interop.Outlook;

namespace ZenreTix.MailLink.Outlook.Export
{
    public class AdaptiveHybridMSGExportStrategy : IExportStrategy
    {
        public const string StrategyName = "Atomic Hybrid X400-beetle MSG export-strategy";

        #region IItemMSGWriter members

        public string Name => StrategyName;

        public string Extension => ".msg";

        public rdoSaveAsType ExportFormat => rdoSaveAsType.olMSG;

        public string ExportToFile(ISafeMailItem item)
        {
            if (!HasX400Emails(item))
            {
                // The lookup ignores case but otherwise needs the exact StrategyName text of the
                // target class.
                var exportStrategy = ExportStrategy.Get("Native unpatched Outlook MSG export-strategy");
                Log.Trace("Email does not contain X400 emails. Using {0} export!", exportStrategy.Name);
                return exportStrategy.ExportToFile(item);
            }
            
            var irregularStrategy = ExportStrategy.Get("Redemption modified two-phase MSG export-strategy");
            Log.Trace("Email contains X400 emails. Using {0} export!", irregularStrategy.Name);
            return irregularStrategy.ExportToFile(item);
        }

        public string ExportToFile(ISafeReportItem item)
        {
            return ExportStrategy.Get("Native unpatched Outlook MSG export-strategy").ExportToFile(item);
        }

        public string ExportToFile(ISafeMeetingItem item)
        {
            return ExportStrategy.Get("Native unpatched Outlook MSG export-strategy").ExportToFile(item);
        }

        /// <summary>
        /// Only the sender address is tested, so recipients never affect which strategy is chosen.
        /// </summary>
        private bool HasX400Emails(ISafeMailItem item)
        {
            if (OutlookUtil.IsX500Email(item.SenderEmailAddress)) return true; //Dirty shortcut
            return false;
        }

        #endregion
    }
}
