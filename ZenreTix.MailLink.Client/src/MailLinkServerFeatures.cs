/*
 * Records which optional server capabilities are on and converts them to and from a single
 * pipe-separated string. GetActiveFeatures collects a token for each true flag; ToString joins
 * these with commas for display, and EncodeString joins them with '|'. DecodeString splits such a
 * string and sets each flag whose token is present. EncodeString and DecodeString use the same
 * tokens, so an encoded value decodes back to the same flags.
 */
using System;
using System.Linq;

namespace ZenreTix.MailLink.Client
{
    public class MailLinkServerFeatures
    {
        public bool SupportsPersonize { get; set; }
        public bool SupportsPersonizeWithStandAloneContacts { get; set; }
        public bool SupportsSuggestions { get; set; }
        public bool SupportsNetserverFacade { get; set; }
        public bool SupportsPersonEmailAndDocumentSearch { get; set; }
        public bool SupportsReportingUsageStats { get; set; }
        public bool SupportsBufferedTemplates { get; set; }
        public bool SupportsUpdatingAppointments { get; set; }

        public override string ToString()
        {
            // With no flag set the list is empty, so "Unreported" is shown instead of an empty
            // string.
            var activeFeatures = GetActiveFeatures();
            if (activeFeatures.Length == 0)
                return "Unreported";

            return string.Join(", ", activeFeatures);
        }

        private string[] GetActiveFeatures()
        {
            // Each unset flag yields null and the Where filter drops it, so the tokens keep the
            // property order. The first four flags use fixed short tokens and the last four use
            // their property names, matching the tokens DecodeString looks for.
            return new string[]
            {
                SupportsPersonize ? "Personize" : null,
                SupportsPersonizeWithStandAloneContacts ? "CreateStandaloneContact" : null,
                SupportsSuggestions  ? "Suggestions" : null,
                SupportsNetserverFacade ? "NetserverFacade" : null,
                SupportsPersonEmailAndDocumentSearch ? nameof(SupportsPersonEmailAndDocumentSearch) : null,
                SupportsReportingUsageStats ? nameof(SupportsReportingUsageStats) : null,
                SupportsBufferedTemplates ? nameof(SupportsBufferedTemplates) : null,
                SupportsUpdatingAppointments ? nameof(SupportsUpdatingAppointments) : null,
            }.Where(i => i != null).ToArray();
        }

        public string EncodeString()
        {
            var activeFeatures = GetActiveFeatures();
            // No flags set gives an empty string; with Suggestions and SupportsBufferedTemplates
            // set, the result is "Suggestions|SupportsBufferedTemplates".
            return string.Join("|", activeFeatures);
        }

        public static MailLinkServerFeatures DecodeString(string featureString)
        {
            // Null is treated as empty, and splitting "" gives one empty token that matches
            // nothing, so every flag comes out false. Matching is exact and case-sensitive, and
            // unknown tokens are ignored.
            var features = (featureString ?? "").Split('|').ToArray();

            return new MailLinkServerFeatures()
            {
                SupportsPersonize = features.Contains("Personize"),
                SupportsPersonizeWithStandAloneContacts = features.Contains("CreateStandaloneContact"),
                SupportsSuggestions = features.Contains("Suggestions"),
                SupportsNetserverFacade = features.Contains("NetserverFacade"),
                SupportsPersonEmailAndDocumentSearch = features.Contains(nameof(SupportsPersonEmailAndDocumentSearch)),
                SupportsReportingUsageStats = features.Contains(nameof(SupportsReportingUsageStats)),
                SupportsBufferedTemplates = features.Contains(nameof(SupportsBufferedTemplates)),
                SupportsUpdatingAppointments = features.Contains(nameof(SupportsUpdatingAppointments)),
            };
        }
    }
}
