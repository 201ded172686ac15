/*
 * Lookup source for the ContactAndPerson match type; it returns each result wrapped by
 * CompanyAndPersonMatch.FromCompanyAndPersonAutoCompleter.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class CompanyAndPersonAutoCompleter : IAutocompleteSource
    {
        public IMailLinkService3 Service { get; set; }
        public CompanyAndPersonAutoCompleter(IMailLinkService3 service)
        {
            Service = service;
        }

        /// <summary>
        /// Leaves Service null, so Service must be set before any lookup.
        /// </summary>
        public CompanyAndPersonAutoCompleter()
        {
        }

        /// <summary>
        /// The parent id is not forwarded; the service always receives an empty one, so results are
        /// not narrowed by a parent.
        /// </summary>
        public ICollection<Match> GetMatches(string text, string parentId = "")
        {
            var items = Service.GetMatchesByType(MatchType.ContactAndPerson, text, "");
            return DoTransform(items);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var items = Service.GetHistoryMatchesByType(MatchType.ContactAndPerson, "");
            return DoTransform(items);
        }

        /// <summary>
        /// Returns null unchanged. Otherwise it copies Text into DisplayValue on each original
        /// match before wrapping it, and returns the wrapped matches as a new array.
        /// </summary>
        private ICollection<Match> DoTransform(ICollection<Match> matches)
        {
            if (matches == null)
                return matches;
            var list = new List<Match>();
            foreach (var match in matches)
            {
                match.DisplayValue = match.Text;
                var transformed = ViewModels.CompanyAndPersonMatch.FromCompanyAndPersonAutoCompleter(match);
                list.Add(transformed);
            }
            return list.ToArray();
        }
    }
}
