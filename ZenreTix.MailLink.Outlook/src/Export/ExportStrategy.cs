/*
 * Holds one shared instance of every export strategy, keyed by each strategy's Name and built once
 * in the static constructor. Lookups ignore case. A null, blank or unknown name yields the
 * strategy registered under the direct RDO-based EML name. Routing strategies call back into Get,
 * so they reuse these same instances rather than creating their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreTix.MailLink.Outlook.Export
{
    /// <summary>
    /// Detemines the method used when exporting email to disk 
    /// </summary>
    public static class ExportStrategy
    {
        #region Export Strategies

        private static Dictionary<string, IExportStrategy> _strategies;
        static ExportStrategy()
        {
            IExportStrategy[] strats = { new RedemptionAdaptiveRDOMonkeyExportStrategy(), new OutlookMSGExportStrategy(), new SomailExportStrategy(), new RedemptionRDOEMLExportStrategy(), new RedemptionRDOExportStrategy(), new RedemptionTwoPhaseMSGExportStrategy(), new NativeOutlookMSGExportStrategy(), new NativeOutlookMSGUnicodeExportStrategy(), new AdaptiveHybridMSGExportStrategy() };

            _strategies = new Dictionary<string, IExportStrategy>(StringComparer.OrdinalIgnoreCase);

            // Indexer assignment means two strategies reporting the same Name would leave only the
            // later one in the array.
            foreach (var strategy in strats)
                _strategies[strategy.Name] = strategy;
        }

        public static IExportStrategy Get(string strategyName)
        {
            if (!string.IsNullOrWhiteSpace(strategyName))
                if (_strategies.ContainsKey(strategyName))
                    return _strategies[strategyName];
            // If no strategy carries this name, the indexer throws KeyNotFoundException instead of
            // returning a fallback.
            return _strategies["Redemption direct RDO-based EML export-strategy"];
        }

        public static string[] GetStrategies()
        {
            return _strategies.Keys.ToArray();
        }

        #endregion
    }
}
