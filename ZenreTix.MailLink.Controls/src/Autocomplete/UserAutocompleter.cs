/*
 * Supplies user suggestions from the service, by text or from history, copying each match's Text
 * into DisplayValue in place. Service must be assigned before any search call.
 */
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;
using System.Collections.Generic;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    internal class UserAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public UserAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        public UserAutocompleter()
        {

        }

        /// <summary>
        /// Find matches for the given text.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="parentId">Not in use here.</param>
        /// <returns>Collection of matches.</returns>
        public ICollection<Match> GetMatches(string text, string parentId="")
        {
            // The parentId argument is ignored: an empty scope is always passed, so user searches
            // are never narrowed by a parent.
            var matches = Service.GetMatchesByType(MatchType.User, text, "");

            return doTransform(matches);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var matches = Service.GetHistoryMatchesByType(MatchType.User, "");
            return doTransform(matches);
        }

        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            // Null from the service is passed straight back to the caller.
            if (matches == null) return matches;

            foreach (Match m in matches)
            {
                m.DisplayValue = m.Text;
            }
            return matches;
        }
    }
}
