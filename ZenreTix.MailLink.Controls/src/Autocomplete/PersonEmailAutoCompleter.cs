using System;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    class PersonEmailAutoCompleter : IAutocompleteSource
    {
        public IMailLinkService Service { get; set; }

        public PersonEmailAutoCompleter()
        {

        }

        public PersonEmailAutoCompleter(IMailLinkService service)
        {
            Service = service;
        }

        /// <summary>
        /// Find matches for the given text.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="ignored">Parameter not supported by this search function.</param>
        /// <returns>Collection of matches.</returns>
        public ICollection<Match> GetMatches(string text, string ignored="")
        {
            return Service.GetEmailForType(MatchType.Contact, new Match() { Text = text }, true);           
        }

        public ICollection<Match> GetHistoryMatches(string parentId = "")
        {
            throw new NotSupportedException("This operation was not expected to be called for this completer.");
        }
    }
}
