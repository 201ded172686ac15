/*
 * Copies a CompanyAndPersonMatch into a view model's person and company-contact selections,
 * choosing by which of the two IDs is nonzero; zero means absent.
 */
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Controls.Helpers;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public static class IPersonContactHelper
    {
        public static void UpdateCompanyAndPersonInViewModel(IPersonContact vm, CompanyAndPersonMatch match)
        {
            if (vm == null)
            {
                return;
            }

            // A null match or a PersonId of -1 leaves the view model untouched.
            if (match == null || match.PersonId == -1)
            {
                return;
            }

            // Example: CompanyId 12 and PersonId 0 take the third branch, clearing SelectedPerson
            // and setting the contact from ConvertParent. When both IDs are 0, no branch matches
            // and nothing changes.
            if (match.CompanyId != 0
                && match.PersonId != 0)
            {
                vm.SelectedPerson = match;
                vm.SelectedContact = match.ConvertParent();
            }
            else if (match.CompanyId == 0
                     && match.PersonId != 0)
            {
                vm.SelectedPerson = match;
                vm.SelectedContact = null;
            }
            else if (match.CompanyId != 0
                     && match.PersonId == 0)
            {
                vm.SelectedPerson = null;
                vm.SelectedContact = match.ConvertParent();
            }
        }
    }
}
