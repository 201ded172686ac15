/*
 * Picks one language's text out of a string of entries such as US:"Hello";GE:"Hallo", where each
 * entry is a two-letter code, a colon and a quoted fragment, with semicolons between entries.
 * ParseMultiLanguageString maps the culture name to a two-letter code through
 * MapCultureToZenreTixLanguage. It then walks the characters through a four-state machine,
 * collecting fragments, and calls Reset whenever a run of entries ends to write the chosen
 * fragment. Plain text whose first two non-blank characters are followed by anything but a colon
 * is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ZenreTix.MailLink.Client.Helpers
{
    /// <summary>
    /// Provides logic for parsing a multilanguage string into a single language culture string based on a culture identifier.
    /// </summary>
    public static class CultureDataFormatter
    {
        /// <summary>
        /// InLangspecOrOtherText collects a two-letter code, ColonSeen waits for an opening quote,
        /// InFragment gathers text up to the closing quote, and TrailingQuoteSeen expects a
        /// semicolon before the next entry.
        /// </summary>
        private enum ParserState
        {
            InLangspecOrOtherText,
            ColonSeen,
            InFragment,
            TrailingQuoteSeen
        }

        /// <summary>
        /// One parsed entry: the code as written and the text between its quotes.
        /// </summary>
        private class LanguageFragment
        {
            internal string LanguageName;
            internal string Fragment;

            internal LanguageFragment()
            {
                Clear();
            }

            internal void Clear()
            {
                LanguageName = string.Empty;
                Fragment = string.Empty;
            }

            public override String ToString()
            {
                return LanguageName + ": " + Fragment;
            }
        }

        /// <summary>
        /// Example with "de-DE": the target code is GE. The input US:"Hello";GE:"Hallo" yields
        /// fragments US and GE, the string ends in TrailingQuoteSeen, and the final Reset writes
        /// Hallo. With "fr-FR" there is no FR entry, so the US text Hello is written. Null or empty
        /// input gives an empty string.
        /// </summary>
        public static string ParseMultiLanguageString(string multilangString, string cultureName)
        {
            if (string.IsNullOrEmpty(multilangString))
            {
                return string.Empty;
            }

            string langName = MapCultureToZenreTixLanguage(cultureName);

            List<LanguageFragment> fragments = new List<LanguageFragment>(3);
            ParserState state = ParserState.InLangspecOrOtherText;
            LanguageFragment currentFragment = new LanguageFragment();

            StringBuilder output = new StringBuilder(multilangString.Length);

            foreach (char character in multilangString)
            {
                switch (state)
                {
                    case ParserState.InLangspecOrOtherText:
                        {
                            // Whitespace outside quotes is skipped, and the first two other
                            // characters of any kind form the code. A colon is accepted only after
                            // exactly two.
                            if (char.IsWhiteSpace(character))
                            {
                                // Nothing
                            }
                            else if (currentFragment.LanguageName.Length < 2)
                            {
                                currentFragment.LanguageName += character;
                            }
                            else if (character == ':')
                            {
                                state = ParserState.ColonSeen;
                            }
                            else
                            {
                                return multilangString; // unrecognized format. Use the original string.
                            }
                        }
                        break;

                    case ParserState.ColonSeen:
                        {
                            if (IsQuote(character))
                            {
                                state = ParserState.InFragment;
                            }
                            else
                            {
                                // A colon not followed by a quote ends the entry. Reset writes any
                                // chosen fragment and the pending code, the colon is restored, and
                                // this character begins a new code.
                                Reset(langName, fragments, ref state, currentFragment, output, '\0');
                                output.Append(':');
                                currentFragment.LanguageName += character;
                            }
                        }
                        break;
                    case ParserState.InFragment:
                        {
                            if (IsQuote(character))
                            {
                                // The finished entry is stored and a fresh one is started, so
                                // later characters do not change the stored object.
                                fragments.Add(currentFragment);
                                currentFragment = new LanguageFragment();

                                state = ParserState.TrailingQuoteSeen;
                            }
                            else
                            {
                                currentFragment.Fragment += character;
                            }
                        }
                        break;

                    case ParserState.TrailingQuoteSeen:
                        {
                            // A semicolon leads to the next entry. Any other character makes Reset
                            // write the chosen fragment and start a new code with that character.
                            if (character == ';')
                            {
                                state = ParserState.InLangspecOrOtherText;
                            }
                            else
                            {
                                Reset(langName, fragments, ref state, currentFragment, output, character);
                            }
                        }
                        break;
                }
            }

            // At the end, whatever is pending is flushed the same way. The colon and
            // unterminated-fragment cases write back the consumed text, so US:"Hi stays US:"Hi,
            // with a plain double quote in place of whichever quote opened it.
            switch (state)
            {
                case ParserState.InLangspecOrOtherText:
                    {
                        Reset(langName, fragments, ref state, currentFragment, output, '\0');
                    }
                    break;

                case ParserState.ColonSeen:
                    {
                        Reset(langName, fragments, ref state, currentFragment, output, '\0');
                        output.Append(':');
                    }
                    break;
                case ParserState.InFragment:
                    {
                        Reset(langName, fragments, ref state, currentFragment, output, '\0');
                        output.Append(":\"");
                        output.Append(currentFragment.Fragment);
                    }
                    break;
                case ParserState.TrailingQuoteSeen:
                    {
                        Reset(langName, fragments, ref state, currentFragment, output, '\0');
                    }
                    break;
            }

            return output.ToString();
        }



        /// <summary>
        /// Empty names give US. A valid culture maps to its language, for example "sv-SE" to sv,
        /// then SV, then SW. A name that the CultureInfo constructor rejects with an
        /// ArgumentException is kept if it has two letters and is otherwise replaced by US.
        /// </summary>
        public static string MapCultureToZenreTixLanguage(string cultureName)
        {
            string langName = String.Empty;

            if (string.IsNullOrEmpty(cultureName))
            {
                langName = "US";
            }
            else
            {
                try
                {
                    langName = MapCultureToLanguage(new CultureInfo(cultureName));
                }
                catch (ArgumentException)
                {
                    // Invalid culture or language might only be two letters? (sv:"SVENSKA" for instance)
                    if (cultureName.Length == 2)
                    {
                        langName = cultureName;
                    }
                    else
                    {
                        langName = "US";
                    }
                }
            }

            return MapLanguageToZenreTixLanguage(langName);
        }

        /// <summary>
        /// A neutral culture such as "nb" gives its own code; a specific one such as "nb-NO" takes
        /// its parent's.
        /// </summary>
        private static string MapCultureToLanguage(CultureInfo culture)
        {
            string language;
            if (culture.IsNeutralCulture)
            {
                language = culture.TwoLetterISOLanguageName;
            }
            else
            {
                language = culture.Parent.TwoLetterISOLanguageName;
            }

            return language;
        }

        /// <summary>
        /// Compares in upper case. Codes without a case here, such as FR, pass through upper-cased,
        /// and both NB and NN become NO.
        /// </summary>
        private static string MapLanguageToZenreTixLanguage(string langName)
        {
            string sLanguage;
            langName = langName.ToUpperInvariant();
            switch (langName)
            {
                case "CS":
                    sLanguage = "CZ";
                    break;

                case "ZH":
                    sLanguage = "CN";
                    break;

                case "DE":
                    sLanguage = "GE";
                    break;

                case "ES":
                    sLanguage = "SP";
                    break;

                case "EN":
                    sLanguage = "US";
                    break;

                case "JA":
                    sLanguage = "JP";
                    break;

                case "SV":
                    sLanguage = "SW";
                    break;

                case "NB":
                case "NN":
                    sLanguage = "NO";
                    break;

                default:
                    sLanguage = langName;
                    break;
            }

            return sLanguage;
        }

        /// <summary>
        /// Any listed character opens or closes a fragment, so the pair need not match: «text»,
        /// “text” and "text» are all accepted.
        /// </summary>
        private static bool IsQuote(char character)
        {
            switch (character)
            {
                case '"':
                case '«':
                case '»':

                /* Not everyone's keyboards has "Smart quotes" on by default,
                   but it's biblically correct to support these so we accept them anyway
                 */

                case '“':  // U+201C; left double quote
                case '”':  // U+201D; right double quote
                case '„':  // U+201E; double low-9 quote
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes at most one fragment per run of entries and then clears the list. It picks the
        /// fragment whose code equals langName ignoring case, else the US one, else the first. When
        /// character is '\0', the pending code characters are written out; otherwise the given
        /// character starts a new code. In both cases state returns to InLangspecOrOtherText.
        /// </summary>
        private static void Reset(string langName, List<LanguageFragment> fragments, ref ParserState state, LanguageFragment currentFragment, StringBuilder output, char character)
        {
            if (fragments.Count > 0)
            {
                LanguageFragment fragment = fragments.Find(item => StringComparer.InvariantCultureIgnoreCase.Equals(item.LanguageName, langName));
                if (fragment != null)
                {
                    output.Append(fragment.Fragment);
                }
                else
                {
                    fragment = fragments.Find(item => StringComparer.InvariantCultureIgnoreCase.Equals(item.LanguageName, "US"));
                    if (fragment != null)
                    {
                        output.Append(fragment.Fragment);
                    }
                    else
                    {
                        output.Append(fragments[0].Fragment);
                    }
                }

                fragments.Clear();
            }

            if (currentFragment.LanguageName.Length > 0)
            {
                output.Append(currentFragment.LanguageName[0]);
                currentFragment.LanguageName = currentFragment.LanguageName.Substring(1);
            }

            if (character == 0)
            {
                output.Append(currentFragment.LanguageName);
                currentFragment.LanguageName = String.Empty;
            }
            else
            {
                currentFragment.LanguageName += character;
            }

            state = ParserState.InLangspecOrOtherText;
        }
    }
}
