/*
 * Backs a dialog that gathers mail recipients from one of six sources (company, contact, project,
 * sale, selection or associates) into To, Cc and Bcc lists. Each source has a flag marking it
 * active and a list of candidate addresses; all sources except contact also have a chosen entity
 * and a list of picked addresses. Changing a chosen entity executes EntityUpdatedCommand with this
 * view model as the parameter. Assigning a candidate list installs a collection-view filter that
 * follows ShowAllAddresses. The recipient collections made in the constructor re-query OkCommand
 * whenever their contents change; all commands are assigned from outside and only stored here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class AddRecipientsViewModel : CommonViewModel
    {
        #region Member Declaration

        /// <summary>
        /// Each source uses the same group of fields: an active flag, the chosen entity, the
        /// candidate addresses and the picked subset. Contact has no chosen-entity field.
        /// </summary>
        private bool _selectFromCompany;
        private Match _selectedCompany;
        /// <summary>
        /// Candidate lists start null and are only filtered once assigned; ApplyFilter skips null.
        /// </summary>
        private ICollection<Match> _companyEmails;
        private List<Match> _selectedCompanyEmails;

        private bool _selectFromContact;
        private ICollection<Match> _selectedContactEmails;
        private ICollection<Match> _contactEmails;

        private bool _selectFromProject;
        private Match _selectedProject;
        private ICollection<Match> _projectEmails;
        private List<Match> _selectedProjectEmails;

        private bool _selectFromSale;
        private Match _selectedSale;
        private ICollection<Match> _saleEmails;
        private List<Match> _selectedSaleEmails;

        private bool _selectFromSelection;
        private Match _selectedSelection;
        private ICollection<Match> _selectionEmails;
        private List<Match> _selectedSelectionEmails;

        private bool _selectFromAssociates;
        private Match _selectedAssociate;
        private ICollection<Match> _associateEmails;
        private List<Match> _selectedAssociateEmails;

        /// <summary>
        /// Observable so that added or removed recipients reach both the bound lists and the OK
        /// command's enabled state.
        /// </summary>
        private ObservableCollection<Match> _toRecipients;
        private ObservableCollection<Match> _ccRecipients;
        private ObservableCollection<Match> _bccRecipients;
        /// <summary>
        /// Plain lists; their setters raise no change notification.
        /// </summary>
        private List<Match> _selectedToRecipients;
        private List<Match> _selectedCcRecipients;
        private List<Match> _selectedBccRecipients;

        private bool _showAllAddresses;

        /// <summary>
        /// None of these commands is created here; they stay null until assigned through their
        /// properties.
        /// </summary>
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _deleteToAddress;
        private DelegateCommand _deleteCcAddress;
        private DelegateCommand _deleteBccAddress;
        private DelegateCommand _addToAddress;
        private DelegateCommand _addCcAddress;
        private DelegateCommand _addBccAddress;
        
        /// <summary>
        /// Executed, when set, each time a chosen entity changes.
        /// </summary>
        private DelegateCommand _entityUpdatedCommand;

        private DelegateCommand _doubleClickCommand;
        private DelegateCommand _toRecipientsDblClicked;
        private DelegateCommand _ccRecipientsDblClicked;
        private DelegateCommand _bccRecipientsDblClicked;

        #endregion

        public AddRecipientsViewModel()
        {
            // Company is the default source, matching the fallback in GetAttachmentType.
            _selectFromCompany = true;

            _helpPage = HelpPage.AddRecipientsDialog;

            // The picked lists start empty rather than null, so code reading them needs no null
            // check until a setter replaces them.
            _selectedCompanyEmails = new List<Match>();
            _selectedProjectEmails = new List<Match>();
            _selectedSaleEmails = new List<Match>();
            _selectedSelectionEmails = new List<Match>();
            _selectedAssociateEmails = new List<Match>();
            _selectedContactEmails = new List<Match>();

            _selectedToRecipients = new List<Match>();
            _selectedCcRecipients = new List<Match>();
            _selectedBccRecipients = new List<Match>();

            _toRecipients = new ObservableCollection<Match>();
            // Each recipient collection's changes re-query OkCommand's CanExecute.
            _toRecipients.CollectionChanged += RecipientsChanged;
            _ccRecipients = new ObservableCollection<Match>();
            _ccRecipients.CollectionChanged += RecipientsChanged;
            _bccRecipients = new ObservableCollection<Match>();
            _bccRecipients.CollectionChanged += RecipientsChanged;

            WindowTitle = ResourceStrings.ML_RECIPIENTS_TITLE + " - " + ResourceStrings.ML_PRODUCT_NAME;
        }

        /// <summary>
        /// Shared by all three recipient collections; it ignores which one changed and what
        /// changed.
        /// </summary>
        void RecipientsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseOkCanCommand();
        }

        /// <summary>
        /// The flags are independent, so the first true one in this order wins: Company, Sale,
        /// Project, Selection, Associates, Contact. For example, with SelectFromSale and
        /// SelectFromContact both true the result is Sale; with no flag true it is Company.
        /// </summary>
        public MatchType GetAttachmentType()
        {
            if (SelectFromCompany)
                return MatchType.Company;
            if (SelectFromSale)
                return MatchType.Sale;
            if (SelectFromProject)
                return MatchType.Project;
            if (SelectFromSelection)
                return MatchType.Selection;
            if (SelectFromAssociates)
                return MatchType.Associate;

            if (SelectFromContact)
                return MatchType.Contact;

            return MatchType.Company;
        }

        /// <summary>
        /// Builds the map on each call, so it returns the current value of the chosen-entity
        /// property for the active source. Contact maps to null because that source has no single
        /// chosen entity. Every value GetAttachmentType returns is a key, so the lookup finds an
        /// entry.
        /// </summary>
        public Match GetSelectedMatchItem()
        {
            var attachmentType = GetAttachmentType();

            var matches = new Dictionary<MatchType, Match>
            {
                {MatchType.Company, SelectedCompany},
                {MatchType.Contact, null},
                {MatchType.Project, SelectedProject},
                {MatchType.Sale, SelectedSale},
                {MatchType.Selection, SelectedSelection},
                {MatchType.Associate, SelectedAssociate}
            };

            return matches[attachmentType];
        }

        /// <summary>
        /// Same lookup pattern as GetSelectedMatchItem, returning the candidate list of the active
        /// source. As there, Contact maps to null.
        /// </summary>
        public ICollection<Match> GetSelectedList()
        {
            var attachmentType = GetAttachmentType();

            var list = new Dictionary<MatchType, ICollection<Match>>
            {
                {MatchType.Company, CompanyEmails},
                {MatchType.Contact, null},
                {MatchType.Project, ProjectEmails},
                {MatchType.Sale, SaleEmails},
                {MatchType.Selection, SelectionEmails},
                {MatchType.Associate, AssociateEmails}
            };

            return list[attachmentType];
        }

        /// <summary>
        /// The setter stores the list, notifies, then filters its default view. The filter
        /// therefore applies to each newly assigned list, not only to the first one.
        /// </summary>
        public ICollection<Match> CompanyEmails
        {
            get { return _companyEmails; }
            set
            {
                _companyEmails = value;
                OnPropertyChanged("CompanyEmails");
                ApplyFilter(CompanyEmails);
            }
        }

        /// <summary>
        /// Besides notifying, this hands the view model to EntityUpdatedCommand. The project, sale,
        /// selection and associate setters do the same.
        /// </summary>
        public Match SelectedCompany
        {
            get { return _selectedCompany; }
            set
            {
                _selectedCompany = value;
                OnPropertyChanged("SelectedCompany");
                RaiseEntityUpdatedCommand();
            }
        }

        /// <summary>
        /// Setting a flag does not clear the others; GetAttachmentType's order decides which source
        /// counts.
        /// </summary>
        public bool SelectFromCompany
        {
            get { return _selectFromCompany; }
            set
            {
                _selectFromCompany = value;
                OnPropertyChanged("SelectFromCompany");
            }
        }

        public List<Match> SelectedCompanyEmails
        {
            get => _selectedCompanyEmails;
            set
            {
                _selectedCompanyEmails = value;
                OnPropertyChanged("SelectedCompanyEmails");
            }
        }

        public ICollection<Match> SelectedContactEmails
        {
            get => _selectedContactEmails;
            set
            {
                _selectedContactEmails = value;
                OnPropertyChanged("SelectedContactEmails");
            }
        }

        public bool SelectFromContact
        {
            get => _selectFromContact;
            set
            {
                _selectFromContact = value;
                OnPropertyChanged("SelectFromContact");
            }
        }

        /// <summary>
        /// Contact candidates are filtered like the other sources, although GetSelectedList returns
        /// null for contact.
        /// </summary>
        public ICollection<Match> ContactEmails
        {
            get => _contactEmails;
            set
            {
                _contactEmails = value;
                OnPropertyChanged("ContactEmails");
                ApplyFilter(ContactEmails);
            }
        }

        public List<Match> SelectedProjectEmails
        {
            get => _selectedProjectEmails;
            set
            {
                _selectedProjectEmails = value;
                OnPropertyChanged("SelectedProjectEmails");
            }
        }

        /**
         * The emails associated with the selected Project.
         */
        public ICollection<Match> ProjectEmails
        {
            get => _projectEmails;
            set
            {
                _projectEmails = value;
                OnPropertyChanged("ProjectEmails");
                ApplyFilter(ProjectEmails);
            }
        }

        /**
         * This is the selected Project within the project dropdown.
         */
        public Match SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged("SelectedProject");
                RaiseEntityUpdatedCommand();
            }
        }

        public bool SelectFromProject
        {
            get => _selectFromProject;
            set
            {
                _selectFromProject = value;
                OnPropertyChanged("SelectFromProject");
            }
        }

        public List<Match> SelectedSaleEmails
        {
            get { return _selectedSaleEmails; }
            set
            {
                _selectedSaleEmails = value;
                OnPropertyChanged("SelectedSaleEmails");
            }
        }

        public ICollection<Match> SaleEmails
        {
            get { return _saleEmails; }
            set
            {
                _saleEmails = value;
                OnPropertyChanged("SaleEmails");
                ApplyFilter(SaleEmails);
            }
        }

        public Match SelectedSale
        {
            get { return _selectedSale; }
            set
            {
                _selectedSale = value;
                OnPropertyChanged("SelectedSale");
                RaiseEntityUpdatedCommand();
            }
        }

        public bool SelectFromSale
        {
            get { return _selectFromSale; }
            set
            {
                _selectFromSale = value;
                OnPropertyChanged("SelectFromSale");
            }
        }

        public List<Match> SelectedSelectionEmails { 
            get => _selectedSelectionEmails; 
            set
            {
                _selectedSelectionEmails = value;
                OnPropertyChanged("SelectedSelectionEmails");
            }
        }

        public ICollection<Match> SelectionEmails
        {
            get { return _selectionEmails; }
            set
            {
                _selectionEmails = value;
                OnPropertyChanged("SelectionEmails");
                ApplyFilter(SelectionEmails);
            }
        }

        public Match SelectedSelection
        {
            get { return _selectedSelection; }
            set
            {
                _selectedSelection = value;
                OnPropertyChanged("SelectedSelection");
                RaiseEntityUpdatedCommand();
            }
        }

        public bool SelectFromSelection
        {
            get { return _selectFromSelection; }
            set
            {
                _selectFromSelection = value;
                OnPropertyChanged("SelectFromSelection");
            }
        }

        public List<Match> SelectedAssociateEmails
        {
            get => _selectedAssociateEmails;
            set
            {
                _selectedAssociateEmails = value;
                OnPropertyChanged("SelectedAssociateEmails");
            }
        }
        public ICollection<Match> AssociateEmails
        {
            get => _associateEmails;
            set
            {
                _associateEmails = value;
                OnPropertyChanged("AssociateEmails");
                ApplyFilter(AssociateEmails);
            }
        }

        public Match SelectedAssociate
        {
            get => _selectedAssociate;
            set
            {
                _selectedAssociate = value;
                OnPropertyChanged("SelectedAssociate");
                RaiseEntityUpdatedCommand();
            }
        }

        public bool SelectFromAssociates
        {
            get => _selectFromAssociates;
            set
            {
                _selectFromAssociates = value;
                OnPropertyChanged("SelectFromAssociates");
            }
        }

        /// <summary>
        /// The setter only stores the reference. It raises no notification, and the
        /// RecipientsChanged subscription stays on the collection made in the constructor. The Cc
        /// and Bcc properties behave the same way.
        /// </summary>
        public ObservableCollection<Match> ToRecipients
        {
            get { return _toRecipients; }
            set { _toRecipients = value; }
        }

        public ObservableCollection<Match> CcRecipients
        {
            get { return _ccRecipients; }
            set { _ccRecipients = value; }
        }

        public ObservableCollection<Match> BccRecipients
        {
            get { return _bccRecipients; }
            set { _bccRecipients = value; }
        }

        /// <summary>
        /// The setter raises no notification, so a replaced list is not announced to bindings. Cc
        /// and Bcc behave the same way.
        /// </summary>
        public List<Match> SelectedToRecipients
        {
            get
            {
                return _selectedToRecipients;
            }
            set
            {
                _selectedToRecipients = value;
            }
        }
        public List<Match> SelectedCcRecipients
        {
            get
            {
                return _selectedCcRecipients;
            }
            set
            {
                _selectedCcRecipients = value;
            }
        }
        public List<Match> SelectedBccRecipients
        {
            get
            {
                return _selectedBccRecipients;
            }
            set
            {
                _selectedBccRecipients = value;
            }
        }

        /// <summary>
        /// The filter predicate reads this property when it runs, so toggling it reapplies the
        /// filter to all six candidate lists to refresh them.
        /// </summary>
        public bool ShowAllAddresses
        {
            get { return _showAllAddresses; }
            set
            {
                _showAllAddresses = value;
                OnPropertyChanged("ShowAllAddresses");
                ApplyAllFilters();
            }
        }

        public bool IsPersonEmailAndDocumentSearchSupported { get; set; }

        /// <summary>
        /// Works on the shared default view of the collection, so every control bound to the same
        /// list sees the filter. When ShowAllAddresses is true every item passes; otherwise only
        /// items whose ParentId is "1" pass. For example, an item with ParentId "2" is hidden until
        /// ShowAllAddresses is set. Assigning Filter makes the view re-evaluate its items.
        /// </summary>
        private void ApplyFilter(ICollection<Match> collection)
        {
            if (collection == null)
                return;

            var view = (CollectionView)CollectionViewSource.GetDefaultView(collection);

            view.Filter = o =>
            {
                var m = o as Match;
                return ShowAllAddresses || (!ShowAllAddresses && m.ParentId == "1");
            };
        }

        /// <summary>
        /// Null candidate lists are skipped inside ApplyFilter, so this is safe to call before all
        /// sources are loaded.
        /// </summary>
        private void ApplyAllFilters()
        {
            ApplyFilter(CompanyEmails);
            ApplyFilter(ContactEmails);
            ApplyFilter(SaleEmails);
            ApplyFilter(ProjectEmails);
            ApplyFilter(SelectionEmails);
            ApplyFilter(AssociateEmails);
        }

        /// <summary>
        /// RaiseOkCanCommand re-queries this command's CanExecute whenever the recipient
        /// collections change.
        /// </summary>
        public DelegateCommand OkCommand {
            get { return _okCommand; } 
            set { 
                _okCommand = value;
                OnPropertyChanged("OkCommand");
            }
        }
        public DelegateCommand CancelCommand {
            get { return _cancelCommand; }
            set {
                _cancelCommand = value;
                OnPropertyChanged("CancelCommand");
            } 
        }

        public DelegateCommand DeleteToAddress
        {
            get { return _deleteToAddress; }
            set
            {
                _deleteToAddress = value;
                OnPropertyChanged("DeleteToAddress");
            }
        }

        public DelegateCommand DeleteCcAddress
        {
            get { return _deleteCcAddress; }
            set
            {
                _deleteCcAddress = value;
                OnPropertyChanged("DeleteCcAddress");
            }
        }

        public DelegateCommand DeleteBccAddress
        {
            get { return _deleteBccAddress; }
            set
            {
                _deleteBccAddress = value;
                OnPropertyChanged("DeleteBccAddress");
            }
        }

        public DelegateCommand AddToAddress
        {
            get { return _addToAddress; }
            set
            {
                _addToAddress = value;
                OnPropertyChanged("AddToAddress");
            }
        }

        public DelegateCommand AddCcAddress
        {
            get { return _addCcAddress; }
            set
            {
                _addCcAddress = value;
                OnPropertyChanged("AddCcAddress");
            }
        }

        public DelegateCommand AddBccAddress
        {
            get { return _addBccAddress; }
            set
            {
                _addBccAddress = value;
                OnPropertyChanged("AddBccAddress");
            }
        }

        /// <summary>
        /// Unlike most commands here, the setter raises no notification. The command is executed
        /// directly from the chosen-entity setters.
        /// </summary>
        public DelegateCommand EntityUpdatedCommand
        {
            get => _entityUpdatedCommand;
            set => _entityUpdatedCommand = value;
        }

        /// <summary>
        /// Until a command is assigned, changing a chosen entity only raises its property
        /// notification.
        /// </summary>
        void RaiseEntityUpdatedCommand()
        {
            if (_entityUpdatedCommand != null)
                _entityUpdatedCommand.Execute(this);
        }

        /// <summary>
        /// Asks bindings to re-query OK's CanExecute; it does nothing until OkCommand is assigned.
        /// </summary>
        void RaiseOkCanCommand()
        {
            if (_okCommand != null)
                _okCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand LastAddCommandUsed { get; set; }

        /// <summary>
        /// These double-click commands raise no notification when set, so bindings do not see a
        /// later assignment.
        /// </summary>
        public DelegateCommand DoubleClickCommand
        {
            get => _doubleClickCommand;
            set => _doubleClickCommand = value;
        }

        public DelegateCommand ToRecipientsDblClicked
        {
            get => _toRecipientsDblClicked;
            set => _toRecipientsDblClicked = value;
        }

        public DelegateCommand CcRecipientsDblClicked
        {
            get => _ccRecipientsDblClicked;
            set => _ccRecipientsDblClicked = value;
        }

        public DelegateCommand BccRecipientsDblClicked
        {
            get => _bccRecipientsDblClicked;
            set => _bccRecipientsDblClicked = value;
        }
    }

}
