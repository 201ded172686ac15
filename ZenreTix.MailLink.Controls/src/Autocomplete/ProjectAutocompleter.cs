/*
 * Supplies project suggestions by asking the service for project-type matches, by text or from
 * history, then setting each match's DisplayValue to its Text in place. Service must be set before
 * either search runs, since both dereference it.
 */
using System.Collections.Generic;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class ProjectAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public ProjectAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        public ProjectAutocompleter()
        {

        }

        /// <summary>
        /// Find matches for the given text.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="parentId">Search amongst matches for parent/relative.</param>
        /// <returns>Collection of matches.</returns>
        public ICollection<Match> GetMatches(string text, string parentId="")
        {
            // Text and parentId pass through unchanged, so the service does any filtering or
            // scoping.
            var matches = Service.GetMatchesByType(MatchType.Project, text, parentId);

            return doTransform(matches);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var matches = Service.GetHistoryMatchesByType(MatchType.Project, parentId);
            return doTransform(matches);
        }

        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            // A null result from the service is returned as null, not as an empty collection.
            if (matches == null) return matches;

            foreach (Match m in matches)
            {
                m.DisplayValue = m.Text;
            }
            return matches;
        }
    }
}
