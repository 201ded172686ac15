/*
 * Holds the fields of the dialog that creates a company, with the lists its pickers choose from.
 * The name and every picker selection re-query OkCommand through RaiseCanOkCommand so its
 * CanExecute can follow the required fields. The department takes no part in that check.
 * OkCommand, CancelCommand and the lists are plain auto-properties assigned from outside.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class CreateCompanyViewModel : CommonViewModel
    {
        private string _companyName;
        private string _department;
        private Match _selectedOurContact;
        private Match _selectedCategory;
        private Match _selectedCountry;
        private Match _selectedBusiness;

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                _companyName = value;
                OnPropertyChanged("CompanyName");
                RaiseCanOkCommand();
            }
        }

        /// <summary>
        /// Raises only its own change; OkCommand isn't re-queried.
        /// </summary>
        public string Department
        {
            get { return _department; }
            set
            {
                _department = value;
                OnPropertyChanged("Department");
            }
        }

        public Match SelectedOurContact
        {
            get { return _selectedOurContact; }
            set
            {
                _selectedOurContact = value;
                OnPropertyChanged("SelectedOurContact");
                RaiseCanOkCommand();
            }
        }

        public Match SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                _selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
                RaiseCanOkCommand();
            }
        }

        public Match SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                _selectedCountry = value;
                OnPropertyChanged("SelectedCountry");
                RaiseCanOkCommand();
            }
        }

        public Match SelectedBusiness
        {
            get { return _selectedBusiness; }
            set
            {
                _selectedBusiness = value;
                OnPropertyChanged("SelectedBusiness");
                RaiseCanOkCommand();
            }
        }

        /// <summary>
        /// Auto-properties without notification, so the lists must be assigned before the view
        /// binds to them.
        /// </summary>
        public ICollection<Match> Categories { get; set; }
        public ICollection<Match> Businesses { get; set; }

        public ICollection<Match> Countries { get; set; }
        public ICollection<Match> OurContacts { get; set; }

        public CreateCompanyViewModel()
        {
            // Produces the text "<create company text> - <dialog title>".
            WindowTitle = string.Format("{0} - {1}",
            ResourceStrings.ML_CREATE_NEW_COMPANY,
            ResourceStrings.ML_DIALOG_TITLE);
            _helpPage = HelpPage.CreateCompanyDialog;
        }

        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Does nothing until OkCommand has been assigned, so setters can run before then.
        /// </summary>
        void RaiseCanOkCommand()
        {
            if (OkCommand != null)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
