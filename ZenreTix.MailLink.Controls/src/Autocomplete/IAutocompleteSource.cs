/*
 * Contract for autocomplete providers: text search or history lookup, each optionally scoped by a
 * parent id.
 */
using System.Collections;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    public interface IAutocompleteSource
    {
        ICollection<Match> GetMatches(string text, string parentId="");
        ICollection<Match> GetHistoryMatches(string parentId="");
    }
}
