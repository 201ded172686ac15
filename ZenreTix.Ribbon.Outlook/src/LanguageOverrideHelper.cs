/*
 * Reads the LanguageOverride local preference and turns it into a CultureInfo through
 * ResourceLanguageHelper. When a culture results, it is logged and installed as
 * ResourceLanguageHelper.CultureOverride; otherwise the current override stays as it is.
 */
using System.Globalization;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook
{
    internal static class LanguageOverrideHelper
    {
        /// <summary>
        /// Sets a language override if one is found in preferences
        /// </summary>
        public static void DetectAndSetLanguageOverride()
        {
            CultureInfo overrideCulture = GetCultureOverride();

            // Handle the language override
            if (overrideCulture != null)
            {
                Log.Trace("LanguageOverrideHelper: Applying Language override: " + overrideCulture.Name);
                ResourceLanguageHelper.CultureOverride = overrideCulture;
            }
        }

        private static CultureInfo GetCultureOverride()
        {
            // A null return means no override is applied.
            return ResourceLanguageHelper.GetCultureFromStringOrIntString(MailLink.Client.LocalSettings.LocalPreferences.Instance.LanguageOverride);
        }
    }
}
