/*
 * Lookup source for mail templates; it returns the service's matches with DisplayValue set to
 * Text. Having no access modifier, it is visible only inside its assembly.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    class EmailTemplateAutoCompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }
        public EmailTemplateAutoCompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Leaves Service null, so Service must be set before any lookup.
        /// </summary>
        public EmailTemplateAutoCompleter()
        {
        }

        /// <summary>
        /// The parent id is not forwarded; the service always receives an empty one.
        /// </summary>
        public ICollection<Match> GetMatches(string text, string parentId = "")
        {
            var items = Service.GetMatchesByType(MatchType.Template, text, "");
            return DoTransform(items);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var items = Service.GetHistoryMatchesByType(MatchType.Template, "");
            return DoTransform(items);
        }

        /// <summary>
        /// Changes the matches in place and returns the same collection; null passes through.
        /// </summary>
        private ICollection<Match> DoTransform(ICollection<Match> matches)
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
