/*
 * Lookup source for companies only. Each result gets Text as its display value and is wrapped by
 * CompanyAndPersonMatch.FromCompanyOnlyAutocompleter, the same wrapper the box uses for free-text
 * entries.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class CompanyOnlyAutocompleter  : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }
        public CompanyOnlyAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Leaves Service null, so Service must be set before any lookup.
        /// </summary>
        public CompanyOnlyAutocompleter()
        {
        }

        /// <summary>
        /// The parent id is not forwarded; the service always receives an empty one.
        /// </summary>
        public ICollection<Match> GetMatches(string text, string parentId = "")
        {
            var items = Service.GetMatchesByType(MatchType.Company, text, "");
            return DoTransform(items);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var items = Service.GetHistoryMatchesByType(MatchType.Company, "");
            return DoTransform(items);
        }

        /// <summary>
        /// Returns null unchanged. Otherwise it returns a new array of wrapped matches.
        /// </summary>
        private ICollection<Match> DoTransform(ICollection<Match> matches)
        {
            if (matches == null)
                return matches;
            var list = new List<Match>();
            foreach (var match in matches)
            {
               match.DisplayValue = match.Text;
               var transformed = ViewModels.CompanyAndPersonMatch.FromCompanyOnlyAutocompleter(match);
                list.Add(transformed);
            }
            return list.ToArray();
        }
    }
}
