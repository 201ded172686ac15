/*
 * Lookup source for contacts; it returns the service's own match objects with DisplayValue set to
 * Text.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class ContactAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public ContactAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Leaves Service null, so Service must be set before any lookup.
        /// </summary>
        public ContactAutocompleter()
        {}
        

        /// <summary>
        /// The parent id is not forwarded; the service always receives an empty one.
        /// </summary>
        public ICollection<Match> GetMatches(string text, string parentId = "")
        {
            var items = Service.GetMatchesByType(MatchType.Contact, text, "");
            return doTransform(items);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var items = Service.GetHistoryMatchesByType(MatchType.Contact, "");
            return doTransform(items);
        }

        /// <summary>
        /// Changes the matches in place and returns the same collection; null passes through.
        /// </summary>
        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            if (matches == null)
                return matches;
            foreach (var match in matches)
            {
                match.DisplayValue = match.Text;
            }
            return matches;
        }
    }
}
