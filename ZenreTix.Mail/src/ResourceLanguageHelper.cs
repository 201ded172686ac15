using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenreTix.Mail.Utils;

namespace ZenreTix.Mail
{
    public static class ResourceLanguageHelper
    {
        private static Log.TimerBlockGenerator Logblock=Log.GetTimerBlockGenerator("ResourceLanguageHelper");
        public static CultureInfo CultureOverride { get; set; }

        public static void SetOfficeLanguage()
        {
            using (Logblock.Invoke("SetOfficeLanguage"))
            {
                var officeUiCulture = GetOfficeLanguage();
                Thread.CurrentThread.CurrentUICulture = officeUiCulture ?? Thread.CurrentThread.CurrentUICulture;
            }
        }

        /// <summary>
        /// Gets the name of the currently supported office language,
        /// or of the current thread culture if none is found.
        /// </summary>
        public static string GetOfficeLanguageName()
        {
            var officeCulture = GetOfficeLanguage();

            return (officeCulture ?? Thread.CurrentThread.CurrentCulture).Name;
        }

        /// <summary>
        /// Gets the currently supported office language
        /// </summary>
        public static CultureInfo GetOfficeLanguage()
        {
            using (Logblock.Invoke("GetOfficeLanaguge"))
            {
                if (CultureOverride != null)
                    return CultureOverride;

                try
                {
                    return GetCultureFrom(SplitBySemiColon(GetOfficeLanguagesFromRegistry()));
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        private static string[] GetOfficeLanguagesFromRegistry()
        {
            var officeRegKeys = new[] 
            { 
                @"Software\Microsoft\Office\16.0\Common\LanguageResources",
                @"Software\Microsoft\Office\15.0\Common\LanguageResources",
                @"Software\Microsoft\Office\14.0\Common\LanguageResources", 
                @"Software\Microsoft\Office\12.0\Common\LanguageResources", 
            };

            foreach (var officeRegKey in officeRegKeys)
            {
                // This will return a DWORD containing the LCID for the localization
                int uiLanguageInt = RegistryHelper.GetValue(officeRegKey, "UILanguage", 0);
                if (uiLanguageInt != 0)
                {
                    return new string[] { uiLanguageInt.ToString() };
                }

                // This will return a BCP-47 Language tag format string (i.e.: "fi-FI")
                var uiLanguageTag = RegistryHelper.GetValue<string>(officeRegKey, "UILanguageTag", null);
                if (uiLanguageTag != null)
                {
                    return new string[] { uiLanguageTag };
                }

                // This will return an array of BCP-47 Language tag format strings (i.e.: "ja-JP", "en-US")
                var uiFallback = RegistryHelper.GetValue<string[]>(officeRegKey, @"UIFallback", null);
                if (uiFallback != null)
                {
                    return uiFallback;
                }

                // This will return a semicolon separated list of language tags  (i.e.: ";en-US;")
                var uiFallbackLanguages = RegistryHelper.GetValue<string>(officeRegKey, "UIFallbackLanguages", null);
                if (uiFallbackLanguages != null)
                {
                    return new[] { uiFallbackLanguages };
                }
            }

            return new string[] {};
        }

        public static string[] SplitBySemiColon(string[] languages)
        {
            if (languages.Length == 1)
                return languages[0].Split(new[] {';'});

            return languages;
        }

        public static CultureInfo GetCultureFrom(string[] languages)
        {
            foreach (var userInterfaceCulture in languages)
            {
                var officeUiCulture = GetCultureFromStringOrIntString(userInterfaceCulture);
                if (officeUiCulture != null)
                    return officeUiCulture;
            }

            return null;
        }

        /// <summary>
        /// Supports the following input formats (international and short):
        ///
        /// international:
        ///    cs-CS , da-DK, de-DE, en-US, fr-FR, ja-JP, nb-NO, nl-NL
        ///
        /// short :
        /// cs, da, de, en, fr, jp, no, nl
        /// </summary>
        public static void SetMailLinkLanguage(string language)
        {
            ResourceStrings.Culture = GetSupportedCultureFromLanguageName(language);
        }

        /// <summary>
        /// Gets a supported culture, or a default if not supported.
        /// Default is Thread.CurrentThread.CurrentCulture.
        /// Supports the following input formats (international and short):
        ///
        /// international:
        ///    cs-CS , da-DK, de-DE, en-US, fr-FR, ja-JP, nb-NO, nl-NL
        ///
        /// short :
        /// cs, da, de, en, fr, jp, no, nl
        /// </summary>
        public static CultureInfo GetSupportedCultureFromLanguageName(string language)
        {
            var defaultCulture = Thread.CurrentThread.CurrentCulture;
            return GetSupportedCultureFromLanguageName(language, defaultCulture);
        }

        /// <summary>
        /// Gets a supported culture, or a default if not supported
        /// Supports the following input formats (international and short):
        ///
        /// international:
        ///    cs-CS , da-DK, de-DE, en-US, fr-FR, ja-JP, nb-NO, nl-NL
        ///
        /// short :
        /// cs, da, de, en, fr, jp, no, nl
        /// </summary>
        public static CultureInfo GetSupportedCultureFromLanguageName(string language, CultureInfo defaultCulture)
        {
            language = language.ToLowerInvariant();

            var cultureIds = new Dictionary<string, string>
            {
                {"us", "en-US"}, {"en", "en-US"}, {"no", "nb-NO"}, {"sv", "sv-SE"}, {"sw", "sv-SE"},
                {"da", "da-DK"}, {"de", "de-DE"}, {"ge", "de-DE"}, {"fr", "fr-FR"}, {"ja", "ja-JP"}, {"jp", "ja-JP"},
                {"nl", "nl-NL"}, {"es", "es-ES"}, {"fi", "fi-FI"}, {"it", "it-IT"}, {"pl", "pl-PL"}, {"cs", "cs-CZ"}, {"cs-cs", "cs-CZ"}
            };

            if (!IsKnownCultureId(language, cultureIds))
            {
                if (!cultureIds.ContainsKey(language))
                {
                    language = defaultCulture.TwoLetterISOLanguageName;
                    if (!cultureIds.ContainsKey(language))
                        language = "us";
                }

                language = cultureIds[language];
            }

            var culture = defaultCulture;

            try
            {
                culture = new CultureInfo(language);
            }
            catch
            {
            }

            return culture;
        }

        private static bool IsKnownCultureId(string language, Dictionary<string, string> cultureIds)
        {
            foreach (var cultureValuePair in cultureIds)
            {
                var cultureValue = cultureValuePair.Value;

                if (language.Equals(cultureValue, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Convert a full culture name into a CultureInfo object
        /// fi-FI, fi or number like 1033 into
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Will return null if not parseable or LCID is not supported, CultureInfo otherwise</returns>
        public static CultureInfo GetCultureFromStringOrIntString(string value)
        {
            if (String.IsNullOrEmpty(value))
                return null;

            Log.Trace("ResourceLanguageHelper: Applying Language override: " + value);

            int id;
            if (Int32.TryParse(value, out id))
            {
                Log.Trace("ResourceLanguageHelper: Override is numeric. Attempting numeric id.");
                try
                {
                    var culture = new CultureInfo(id);

                    Log.Trace("ResourceLanguageHelper: Numeric override successful.");

                    return culture;
                }
                catch
                {
                }
                Log.Trace("ResourceLanguageHelper: Numeric override failed.");
            }
            else
            {
                Log.Trace("ResourceLanguageHelper: Override is not numeric. Attempting ISO.");

                try
                {
                    var culture = new CultureInfo(value);

                    if (culture != null)
                    {
                        Log.Trace("ResourceLanguageHelper: ISO override successful.");
                        return culture;
                    }
                }
                catch
                {
                }
                Log.Trace("ResourceLanguageHelper: ISO override failed.");
            }

            Log.Trace("ResourceLanguageHelper: Override failed. Bypassing override logic.");

            return null;
        }
    }
}
