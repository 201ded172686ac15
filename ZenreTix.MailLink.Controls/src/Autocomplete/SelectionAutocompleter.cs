using System.Collections.Generic;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class SelectionAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        /// <summary>
        /// Name of the ZenreTix entity to search for selections in.
        /// </summary>
        public string TargetTable { get; set; }

        public SelectionAutocompleter()
        {
            
        }

        public SelectionAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionAutocompleter"/> class.
        /// </summary>
        /// <param name="service">Service class.</param>
        /// <param name="targetTable">Target table name.</param>
        public SelectionAutocompleter(IMailLinkService service, string targetTable)
        {
            Service = service;
            TargetTable = targetTable;
        }

        /// <summary>
        /// Find matches for the given text.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="parentId">Search amongst matches for parent/relative.</param>
        /// <returns>Collection of matches.</returns>
        public ICollection<Match> GetMatches(string text, string parentId="")
        {
            var matches = Service.GetMatchesByType(MatchType.Selection, text, TargetTable);

            return doTransform(matches);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var matches = Service.GetHistoryMatchesByType(MatchType.Selection, TargetTable);
            return doTransform(matches);
        }

        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            if (matches == null) return matches;

            foreach (Match m in matches)
            {
                m.DisplayValue = m.Text;
            }
            return matches;
        }
    }
}
