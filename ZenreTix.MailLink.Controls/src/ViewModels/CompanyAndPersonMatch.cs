/*
 * Adds integer company and person IDs to a Match, reading them from the string Id and ParentId.
 * The factories differ only in which of the two strings holds the person: most treat Id as the
 * person and ParentId as the company, the auto-completer one reverses this, and the company-only
 * one refuses person data. Strings that don't parse become 0, which IPersonContactHelper reads as
 * absent.
 */
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Core;
using System;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class CompanyAndPersonMatch : Match
    {
        public int CompanyId { get; set; }
        public int PersonId { get; set; }

        /// <summary>
        /// Copies the display fields of the source match; the factories then set CompanyId and
        /// PersonId.
        /// </summary>
        private CompanyAndPersonMatch(Match match)
        {
            this.Id = match.Id;
            this.Text = match.Text;
            this.ParentId = match.ParentId;
            this.ParentText = match.ParentText;
            this.DisplayValue = match.DisplayValue;
        }

        /// <summary>
        /// match.Id == CompanyId
        /// match.ParentId == PersonId
        /// </summary>
        public static CompanyAndPersonMatch FromCompanyAndPersonAutoCompleter(Match match)
        {
            return IdIsCompanyIdConverter(match);
        }

        /// <summary>
        /// match.id == PersonId
        /// match.ParentId == CompanyId
        /// </summary>
        public static CompanyAndPersonMatch FromCompanyAndPersonSuggestions(Match match)
        {
            return IdIsPersonIdConverter(match);
        }

        /// <summary>
        /// Throws when ParentId parses to a nonzero number; a null or non-numeric ParentId gives 0
        /// and passes. Example: ParentId "5" throws, while Id "12" with no ParentId gives CompanyId
        /// 12 and PersonId 0.
        /// </summary>
        public static CompanyAndPersonMatch FromCompanyOnlyAutocompleter(Match match)
        {
            if (TryParse(match.ParentId) != 0)
            {
                throw new ArgumentOutOfRangeException("match", "Match-instance provided contains person-data!");
            }

            return new CompanyAndPersonMatch(match)
            {
                CompanyId = TryParse(match.Id)
            };
        }

        /// <summary>
        /// A ViewMatch is read with the person-first layout.
        /// </summary>
        public static CompanyAndPersonMatch FromViewMatch(ViewMatch viewMatch)
        {
            return IdIsPersonIdConverter(viewMatch);
        }

        /// <summary>
        /// match.id == PersonId
        /// match.ParentId == CompanyId
        /// </summary>
        public static CompanyAndPersonMatch FromGetDocumentDialogStatePersons(Match match)
        {
            return IdIsPersonIdConverter(match);
        }

        /// <summary>
        /// match.id == PersonId
        /// match.ParentId == CompanyId
        /// </summary>
        public static CompanyAndPersonMatch FromGetTaskDialogStatePersons(Match match)
        {
            return IdIsPersonIdConverter(match);
        }

        /// <summary>
        /// match.Id == PersonId
        /// match.ParentId == CompanyId
        /// </summary>
        public static CompanyAndPersonMatch FromSaveEmailToZenreTixImpl(Match match)
        {
            return IdIsPersonIdConverter(match);
        }

        /// <summary>
        /// Example: Id "17" and ParentId "4" give PersonId 17 and CompanyId 4.
        /// </summary>
        private static CompanyAndPersonMatch IdIsPersonIdConverter(Match match)
        {
            return new CompanyAndPersonMatch(match)
            {
                PersonId = TryParse(match.Id),
                CompanyId = TryParse(match.ParentId),
            };
        }

        /// <summary>
        /// Example: Id "17" and ParentId "4" give CompanyId 17 and PersonId 4.
        /// </summary>
        private static CompanyAndPersonMatch IdIsCompanyIdConverter(Match match)
        {
            return new CompanyAndPersonMatch(match)
            {
                PersonId = TryParse(match.ParentId),
                CompanyId = TryParse(match.Id),
            };
        }

        /// <summary>
        /// int.TryParse sets result to 0 on any failure, so null, empty, non-numeric and
        /// overflowing strings all give 0.
        /// </summary>
        private static int TryParse(string strId)
        {
            int result;
            int.TryParse(strId, out result); // returns 0 by default

            return result;
        }
    }
}
