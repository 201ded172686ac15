/*
 * Lookup source for persons. Unlike the other sources it forwards parentId, so results can be
 * narrowed to one parent record.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class PersonAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        /// <summary>
        /// Leaves Service null, so Service must be set before any lookup.
        /// </summary>
        public PersonAutocompleter()
        {
        }

        public PersonAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        public ICollection<Match> GetMatches(string text, string parentId = "")
        {
            var items = Service.GetMatchesByType(MatchType.Person, text, parentId);
            return doTransform(items);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var items = Service.GetHistoryMatchesByType(MatchType.Person, parentId);
            return doTransform(items);
        }

        /// <summary>
        /// The display value is the text plus the parent text in parentheses when present. Example:
        /// Text "A" with ParentText "B" shows "A (B)", while a blank ParentText leaves just "A".
        /// Matches are changed in place.
        /// </summary>
        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            if (matches == null) return matches;
            foreach (var match in matches)
            {
                match.DisplayValue = match.Text;
                if (!string.IsNullOrWhiteSpace(match.ParentText))
                    match.DisplayValue += string.Format(" ({0})", match.ParentText);
            }
            return matches;
        }
    }
}
