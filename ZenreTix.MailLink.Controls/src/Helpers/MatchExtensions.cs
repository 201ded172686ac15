using System.Collections.Generic;
using System.Threading;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Helpers
{
    public static class MatchExtensions
    {
        /// <summary>
        /// Picks the current UI language's part of a multi-language text such as
        /// US:"Letter";GE:"Brief"; plain text comes back unchanged and null stays null.
        /// </summary>
        public static string ToLocale(this string text)
        {
            if (text == null)
            {
                return null;
            }

            return CultureDataFormatter.ParseMultiLanguageString(text, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Localizes Text and DisplayValue of every match in place and returns the same collection.
        /// </summary>
        public static ICollection<Match> ToLocale(this ICollection<Match> matches)
        {
            if (matches == null)
            {
                return null;
            }

            foreach (var match in matches)
            {
                if (match == null)
                {
                    continue;
                }

                match.Text = match.Text.ToLocale();
                match.DisplayValue = match.DisplayValue.ToLocale();
            }

            return matches;
        }

        /// <summary>
        /// The company of a company-and-person match, as a Match: Id is the CompanyId, and the text
        /// is the company name: ParentText when the match holds a person (or any ParentText at all,
        /// as suggestion rows for a company carry the name there), else Text.
        /// </summary>
        public static Match ConvertParent(this CompanyAndPersonMatch match)
        {
            if (match == null)
            {
                return null;
            }

            var name = match.PersonId != 0 || !string.IsNullOrEmpty(match.ParentText) ? match.ParentText : match.Text;

            return new Match
            {
                Id = match.CompanyId.ToString(),
                Text = name,
                DisplayValue = name
            };
        }
    }
}
