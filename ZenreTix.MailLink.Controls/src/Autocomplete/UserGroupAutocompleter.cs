/*
 * Supplies user group suggestions from the service and prepares them for display. A leading entry
 * whose Id is "-1" gets its Text replaced by a resource string, each match then shows its Text,
 * and the collection goes through ToLocale. Text searches are further narrowed and sorted here
 * after the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreTix.Mail;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class UserGroupAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public UserGroupAutocompleter()
        {
            
        }

        public UserGroupAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Find matches for the given text.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="parentId">Not in use here.</param>
        /// <returns>Collection of matches.</returns>
        public ICollection<Match> GetMatches(string text, string parentId="")
        {
            ICollection<Match> matches = Service.GetMatchesByType(MatchType.UserGroup, text, parentId);
            if (matches == null) return null;
            // Filtering runs after doTransform, so the "-1" entry is kept only if the resource
            // string itself starts with the typed text; matching ignores case and the result is a
            // new list sorted by Text.
            return doTransform(matches).Where(m => m.Text.StartsWith(text, StringComparison.InvariantCultureIgnoreCase)).OrderBy(m => m.Text).ToList();
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var matches = Service.GetHistoryMatchesByType(MatchType.UserGroup, parentId);
            return doTransform(matches);
        }

        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            if (matches == null) return matches;

            // Example of translating in-code, but lets still support server side
            if (matches.Count() > 0 && matches.ElementAt<Match>(0).Id == "-1")
            {
                matches.ElementAt<Match>(0).Text = ResourceStrings.SR_ALL_ITEM;
            }

            foreach (Match m in matches)
            {
                m.DisplayValue = m.Text;
            }
            return matches.ToLocale();
        }
    }
}
