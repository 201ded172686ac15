/*
 * Holds the fields of the dialog that creates a new person or updates an existing one. The mode
 * flags, names, e-mail, new person contact and existing contact and person all raise a change and
 * then re-query OkCommand, so its CanExecute can follow them. The other details are plain
 * auto-properties that notify nothing. It implements IPersonContact so IPersonContactHelper can
 * fill the existing contact and person.
 */
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class CreateOrUpdateContactViewModel : CommonViewModel, IPersonContact
    {
        private bool _createNewContact;
        private bool _updateExistingContact;
        private bool _enableNewContact;
        private string _firstName;
        private string _lastName;
        private string _email;
        private Match _newPersonContact;
        private Match _existingContact;
        private Match _existingPerson;

        /// <summary>
        /// Only EnableNewContact starts true; both mode flags start false.
        /// </summary>
        public CreateOrUpdateContactViewModel()
        {
            this.NotificationTop = new NotificationItem();
            _helpPage = HelpPage.CreateContactDialog;
            this.WindowTitle = ResourceStrings.ML_DIALOG_CREATE_PERSON + " - " + ResourceStrings.ML_PRODUCT_NAME;
            _enableNewContact = true;
        }

        public NotificationItem NotificationTop { get; set; }

        /// <summary>
        /// Each mode flag re-queries OkCommand; the null checks let these run before the command is
        /// assigned.
        /// </summary>
        public bool CreateNewContact
        {
            get { return _createNewContact; }
            set
            {
                _createNewContact = value;
                OnPropertyChanged("CreateNewContact");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool EnableNewContact
        {
            get { return _enableNewContact; }
            set
            {
                _enableNewContact = value;
                OnPropertyChanged("EnableNewContact");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool UpdateExistingContact
        {
            get { return _updateExistingContact; }
            set
            {
                _updateExistingContact = value;
                OnPropertyChanged("UpdateExistingContact");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Match NewPersonContact
        {
            get { return _newPersonContact; }
            set
            {
                _newPersonContact = value;
                OnPropertyChanged("NewPersonContact");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// These details don't notify and don't touch OkCommand.
        /// </summary>
        public ICollection<string> MrMsOptions { get; set; }

        public string MrMs { get; set; }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                OnPropertyChanged("FirstName");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool EnableMiddleName { get; set; }

        public string MiddleName { get; set; }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string DirectPhone { get; set; }

        public string MobilePhone { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Backed by _existingContact; the change is raised before OkCommand is re-queried.
        /// </summary>
        public Match SelectedContact
        {
            get { return _existingContact; }
            set
            {
                _existingContact = value;
                OnPropertyChanged("SelectedContact");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Backed by _existingPerson.
        /// </summary>
        public Match SelectedPerson
        {
            get { return _existingPerson; }
            set
            {
                _existingPerson = value;
                OnPropertyChanged("SelectedPerson");
                if (this.OkCommand != null)
                {
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool SetAsPrimaryEmail { get; set; }


        /// <summary>
        /// Assigning these raises no change, so they must be set before the view binds.
        /// </summary>
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CreateCompanyCommand { get; set; }
    }
}
