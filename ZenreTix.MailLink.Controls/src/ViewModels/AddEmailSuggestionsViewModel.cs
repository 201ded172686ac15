using System.Collections.Generic;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class AddEmailSuggestionsViewModel : CommonViewModel
    {
        public AddEmailSuggestionsViewModel()
        {
            this.WindowTitle = ResourceStrings.ML_DIALOG_CREATE_PERSON + " - " + ResourceStrings.ML_PRODUCT_NAME;
            _helpPage = HelpPage.LookupEmailSuggestions;
        }

        public string EmailAddress
        {
            get;
            set;
        }

        public ICollection<ViewMatch> Candidates
        {
            get;
            set;
        }

        /// <summary>
        /// Is true if list of candidates not is empty.
        /// </summary>
        public bool HasCandidates
        {
            get { return this.Candidates != null && this.Candidates.Count > 0; }
        }

        /// <summary>
        /// Holding down the CREATE NEW button while pressing OK, will open
        /// CreateCompany or CreatePerson, pre-populated with the email.
        /// If user clicks on create new, we want to open the same screen, prepopulated.
        /// </summary>
        public bool CreateNewClicked
        {
            get;
            set;
        }

        /// <summary>
        /// This property will be filled with the selected candidate, and the
        /// view model will close so the result can be picked up. Select candidate logic
        /// will open up AddNewCompanyOrPerson.
        /// </summary>
        public CompanyAndPersonMatch SelectedExistingCompanyOrPerson
        {
            get;
            set;
        }

        /// <summary>
        /// Something is selected if selected existing is not null.
        /// </summary>
        public bool ExistingSelected
        {
            get { return this.SelectedExistingCompanyOrPerson != null; }
        }
    }
}
