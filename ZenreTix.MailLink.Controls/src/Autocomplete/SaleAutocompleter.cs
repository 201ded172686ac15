/*
 * Supplies sale suggestions from the service, by text or from history, and labels each match with
 * its parent's text when one exists. Both searches need Service set first and return the service's
 * own collection, with DisplayValue filled in place.
 */
using System;
using System.Collections.Generic;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public class SaleAutocompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public SaleAutocompleter(IMailLinkService service)
        {
            Service = service;
        }

        public SaleAutocompleter()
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
            var matches = Service.GetMatchesByType(MatchType.Sale, text, parentId);

            return doTransform(matches);
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            var matches = Service.GetHistoryMatchesByType(MatchType.Sale, parentId);
            return doTransform(matches);
        }

        private ICollection<Match> doTransform(ICollection<Match> matches)
        {
            // Null passes through unchanged, so callers must handle a null collection.
            if (matches == null) return matches;

            foreach (Match m in matches)
            {
                // Null and empty ParentText both fall back to the bare text.
                if (!String.IsNullOrEmpty(m.ParentText))
                {
                    // For Text "Offer 12" and ParentText "Main site" this yields "Offer 12 (Main
                    // site)".
                    m.DisplayValue = String.Format(@"{0} ({1})", m.Text, m.ParentText);
                }
                else
                {
                    m.DisplayValue = m.Text;                
                }
            }
            return matches;
        }
    }
}
