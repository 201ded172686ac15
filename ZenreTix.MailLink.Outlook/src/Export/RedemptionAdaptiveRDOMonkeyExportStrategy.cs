/*
 * Chooses between two Redemption-based strategies for mail items. The direct RDO MSG strategy is
 * the default. The two-phase strategy is used only when OutlookUtil.IsX500Email accepts the sender
 * address and the item is not on a non-cached Exchange store. Report and meeting items always go
 * to the direct strategy. All targets are looked up by name through ExportStrategy.Get, which
 * falls back to the registry default if a name stops matching.
 */
using Redemption;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using Microsoft.Office.Interop.Outlook;

namespace ZenreTix.MailLink.Outlook.Export
{
    public class RedemptionAdaptiveRDOMonkeyExportStrategy : IExportStrategy
    {
        public const string StrategyName = "Default Redemption adaptive X400-monkey MSG export-strategy";

        #region IItemMSGWriter members

        public string Name => StrategyName;

        public string Extension => ".msg";

        public rdoSaveAsType ExportFormat => rdoSaveAsType.olMSG;

        public string ExportToFile(ISafeMailItem item)
        {
            // Examples: a sender that passes IsX500Email on a cached store goes two-phase; the
            // same sender on a non-cached store, or any other sender, goes direct.
            if (!HasX400Emails(item))
            {
                var exportStrategy = ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy");
                Log.Trace("Email does not contain X400 emails. Using {0} export!", exportStrategy.Name);
                return exportStrategy.ExportToFile(item);
            }

            // This is checked only after the sender test succeeds, so it never runs for ordinary
            // senders.
            if (OutlookUtil.UsesNonCachedExchangeMode(item))
            {
                var exportStrategy = ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy");
                Log.Trace("Email is on a non-cached exchange store. Will not tryt to patch X400 bugs! Using {0} export!", exportStrategy.Name);
                return exportStrategy.ExportToFile(item);
            }

            var irregularStrategy = ExportStrategy.Get("Redemption modified two-phase MSG export-strategy");
            Log.Trace("Email contains X400 emails. Attempting to patch! Using {0} export!", irregularStrategy.Name);
            return irregularStrategy.ExportToFile(item);
        }

        public string ExportToFile(ISafeReportItem item)
        {
            var exportStrategy = ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy");
            Log.Trace("Email does not contain X400 emails. Using {0} export!", exportStrategy.Name);
            return exportStrategy.ExportToFile(item);
        }

        public string ExportToFile(ISafeMeetingItem item)
        {
            return ExportStrategy.Get("Redemption direct RDO-based MSG export-strategy").ExportToFile(item);
        }

        /// <summary>
        /// Tests only the sender address, in the same way as the hybrid strategy.
        /// </summary>
        private bool HasX400Emails(ISafeMailItem item)
        {
            if (OutlookUtil.IsX500Email(item.SenderEmailAddress)) return true; //Dirty shortcut
            return false;
        }

        #endregion
    }
}
