/*
 * View model for a dialog that creates a person, edits an existing one, and optionally picks or
 * enters a company. Setters for the name, email, salutation and company ask the OK command to
 * re-check itself. That check runs CanSaveEmail, which also updates the "missing" flags the view
 * can bind to. Setting Company runs OnCompanyChanged, which decides whether the company details
 * and department are editable. When a company with a numeric id is chosen, it also runs the
 * externally supplied UpdatedCommand. OK and Cancel only set DialogResult to true or false,
 * leaving the caller to read the entered values afterwards.
 */
using System.Collections.Generic;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class CreateOrUpdatePersonAndOrCompanyViewModel : CommonViewModel
{
    private string _selectedMrMsOption;
    private string _firstName;
    private string _lastName;
    private string _emailAddress;
    private Match _company;
    private string _companyDepartment;
    private bool _canEditCompanyDetails;
    private bool _canEditCompanyDepartment;
    private Match _selectedOurContact;
    private Match _selectedCategory;
    private Match _selectedCountry;
    private Match _selectedBusiness;

    private ICollection<Match> _ourContacts;
    private ICollection<Match> _categories;
    private ICollection<Match> _countries;
    private ICollection<Match> _businesses;

    private DelegateCommand _okCommand;
    private DelegateCommand _cancelCommand;

    private bool _isFirstNameMissing;
    private bool _isLastNameMissing;
    private bool _isEmailMissing;
    private bool _isCompanyMissing;
    private string _title;
    private string _mobilePhone;

    public CreateOrUpdatePersonAndOrCompanyViewModel()
    {
        _helpPage = HelpPage.CreateContactDialog;
        WindowTitle = ResourceStrings.ML_DIALOG_CREATE_PERSON + " - " + ResourceStrings.ML_PRODUCT_NAME;
    }

    public string SenderEmail { get; set; }

    // We are either creating a new person or editing an existing one.
    public bool CanEditPerson { get; set; }

    // Whether we should display the "Set as primary email address" checkbox
    public bool CanSetAsPrimary { get; set; }

    // Whether the "Set as primary email address" checkbox is checked
    public bool SetAsPrimaryEmail { get; set; }

    // Whether we should display the middle name input field?
    public bool IsMiddleNameEnabled { get; set; }

    // If we are editing an existing person, this is their id
    public int PersonId { get; set; }

    /// <summary>
    /// This is a plain auto-property, so replacing the collection after the view has bound to it
    /// raises no change notification.
    /// </summary>
    public ICollection<string> MrMsOptions { get; set; }

    public string SelectedMrMsOption
    {
        get { return _selectedMrMsOption; }
        set
        {
            _selectedMrMsOption = value;
            OnPropertyChanged("SelectedMrMsOption");
            // This triggers an OK-command re-check even though CanSaveEmail does not read the
            // salutation.
            RaiseCanOkCommand();
        }
    }

    public string FirstName
    {
        get { return _firstName; }
        set
        {
            _firstName = value;
            OnPropertyChanged("FirstName");
            RaiseCanOkCommand();
        }
    }

    /// <summary>
    /// MiddleName neither raises change notification nor re-checks the OK command.
    /// </summary>
    public string MiddleName { get; set; }

    public string LastName
    {
        get { return _lastName; }
        set
        {
            _lastName = value;
            OnPropertyChanged("LastName");
            RaiseCanOkCommand();
        }
    }

    public string EmailAddress
    {
        get { return _emailAddress; }
        set
        {
            _emailAddress = value;
            OnPropertyChanged("EmailAddress");
            RaiseCanOkCommand();
        }
    }

    public Match Company
    {
        get { return _company; }

        set
        {
            _company = value;
            OnPropertyChanged("Company");
            // OnCompanyChanged runs before the OK re-check, so the editability flags and
            // department are already updated when CanSaveEmail evaluates the company.
            OnCompanyChanged();
            RaiseCanOkCommand();
        }
    }

    public string CompanyDepartment
    {
        get { return _companyDepartment; }

        set
        {
            _companyDepartment = value;
            OnPropertyChanged("CompanyDepartment");
        }
    }

    // Whether the company can be chosen or entered
    public bool CanEditCompany { get; set; }

    // The reverse of canEditCompany
    public bool CanNotEditCompany => !CanEditCompany;

    // Whether the company details (like name and department) can be edited
    public bool CanEditCompanyDetails
    {
        get { return _canEditCompanyDetails; }
        set
        {
            _canEditCompanyDetails = value;
            // Details and department editability are set together; to give the department a
            // different value, set CanEditCompanyDepartment afterwards, as OnCompanyChanged does
            // for a company with no name.
            CanEditCompanyDepartment = value;
            OnPropertyChanged("CanEditCompanyDetails");
        }
    }

    public bool CanEditCompanyDepartment
    {
        get { return _canEditCompanyDepartment; }
        set
        {
            _canEditCompanyDepartment = value;
            OnPropertyChanged("CanEditCompanyDepartment");
        }
    }

    /// <summary>
    /// This is read only by CanSaveEmail, and only when CanEditCompany is also true.
    /// </summary>
    public bool IsCompanyRequired { get; set; }

    public Match SelectedOurContact
    {
        get { return _selectedOurContact; }
        set
        {
            _selectedOurContact = value;
            OnPropertyChanged("SelectedOurContact");
        }
    }

    public Match SelectedCategory
    {
        get { return _selectedCategory; }
        set
        {
            _selectedCategory = value;
            OnPropertyChanged("SelectedCategory");
        }
    }

    public Match SelectedCountry
    {
        get { return _selectedCountry; }
        set
        {
            _selectedCountry = value;
            OnPropertyChanged("SelectedCountry");
        }
    }

    public Match SelectedBusiness
    {
        get { return _selectedBusiness; }
        set
        {
            _selectedBusiness = value;
            OnPropertyChanged("SelectedBusiness");
        }
    }

    public ICollection<Match> OurContacts
    {
        get { return _ourContacts; }
        set
        {
            _ourContacts = value;
            OnPropertyChanged("OurContacts");
        }
    }

    public ICollection<Match> Categories
    {
        get { return _categories; }
        set
        {
            _categories = value;
            OnPropertyChanged("Categories");
        }
    }

    public ICollection<Match> Countries
    {
        get { return _countries; }
        set
        {
            _countries = value;
            OnPropertyChanged("Countries");
        }
    }

    public ICollection<Match> Businesses
    {
        get { return _businesses; }
        set
        {
            _businesses = value;
            OnPropertyChanged("Businesses");
        }
    }

    public DelegateCommand OkCommand
    {
        get
        {
            // The command is created lazily on first read. Its can-execute is CanSaveEmail, so
            // every can-execute query also refreshes the Is...Missing flags as a side effect.
            _okCommand = _okCommand ?? new DelegateCommand(_ => { DialogResult = true; }, _ => CanSaveEmail());
            return _okCommand;
        }

        set
        {
            _okCommand = value;
            OnPropertyChanged("OkCommand");
        }
    }

    public DelegateCommand CancelCommand
    {
        get
        {
            // The Cancel command is created without a can-execute delegate.
            _cancelCommand = _cancelCommand ?? new DelegateCommand(_ => { DialogResult = false; });
            return _cancelCommand;
        }

        set
        {
            _cancelCommand = value;
            OnPropertyChanged("CancelCommand");
        }
    }

    private void RaiseCanOkCommand()
    {
        // Reading OkCommand creates the command if needed, so the null check only matters after
        // null has been assigned through the setter.
        OkCommand?.RaiseCanExecuteChanged();
    }

    public bool IsFirstNameMissing
    {
        get { return _isFirstNameMissing; }
        set
        {
            _isFirstNameMissing = value;
            OnPropertyChanged("IsFirstNameMissing");
        }
    }

    public bool IsLastNameMissing
    {
        get { return _isLastNameMissing; }
        set
        {
            _isLastNameMissing = value;
            OnPropertyChanged("IsLastNameMissing");
        }
    }

    public bool IsEmailMissing
    {
        get { return _isEmailMissing; }
        set
        {
            _isEmailMissing = value;
            OnPropertyChanged("IsEmailMissing");
        }
    }

    public bool IsCompanyMissing
    {
        get { return _isCompanyMissing; }
        set
        {
            _isCompanyMissing = value;
            OnPropertyChanged("IsCompanyMissing");
        }
    }

    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            OnPropertyChanged("Title");
        }
    }

    public string MobilePhone
    {
        get { return _mobilePhone; }
        set
        {
            _mobilePhone = value;
            OnPropertyChanged("MobilePhone");
        }
    }

    private DelegateCommand _updatedCommand;

    /// <summary>
    /// UpdatedCommand is supplied from outside and executed by OnCompanyChanged when a company with
    /// a numeric id is chosen.
    /// </summary>
    public DelegateCommand UpdatedCommand
    {
        get => _updatedCommand;
        set
        {
            _updatedCommand = value;
            OnPropertyChanged("UpdatedCommand");
        }
    }

    /// <summary>
    /// The flags are recalculated only under the conditions below; otherwise they keep their last
    /// values, which start as false. For example, with CanEditPerson true and FirstName set to "
    /// ", IsFirstNameMissing becomes true and the method returns false. With CanEditPerson false,
    /// the name and email flags are not touched and so do not block.
    /// </summary>
    public bool CanSaveEmail()
    {
        if (CanEditPerson)
        {
            IsFirstNameMissing = string.IsNullOrWhiteSpace(FirstName);
            IsLastNameMissing = string.IsNullOrWhiteSpace(LastName);
            IsEmailMissing = string.IsNullOrWhiteSpace(EmailAddress);
        }

        // A company counts as missing when it is null or has blank Text. A non-null Match with an
        // empty Text still fails.
        if (CanEditCompany && IsCompanyRequired)
        {
            IsCompanyMissing = Company == null || string.IsNullOrWhiteSpace(Company.Text);
        }

        return !IsFirstNameMissing && !IsLastNameMissing && !IsEmailMissing && !IsCompanyMissing;
    }

    /// <summary>
    /// Trace with CanEditCompany true: an Id of "42" parses, so UpdatedCommand runs (or the
    /// department is cleared if it is null), and idValue 42 locks the details. An Id of "abc" or
    /// null fails to parse, so idValue is 0 and the details become editable.
    /// </summary>
    private void OnCompanyChanged()
    {
        // If an existing company has been selected, refresh company data with this company
        if (Company != null && int.TryParse(Company.Id, out _))
        {
            if (UpdatedCommand == null)
            {
                CompanyDepartment = string.Empty;
            }
            else UpdatedCommand?.Execute(null);
        }

        // When the company cannot be edited, the details are locked and the department is cleared
        // whatever company was chosen.
        if (!CanEditCompany)
        {
            CanEditCompanyDetails = false;
            CompanyDepartment = string.Empty;
            return;
        }

        if (Company == null)
        {
            CanEditCompanyDetails = false;
            CompanyDepartment = string.Empty;
            return;
        }

        // If TryParse fails, idValue is left at 0. An Id of "0" also gives 0, so it passes the
        // numeric check above but is handled here as a company without an id.
        int.TryParse(Company.Id, out int idValue);
        if (idValue != 0)
        {
            // For an existing company the department text is left as it is, so a value set by
            // UpdatedCommand survives.
            CanEditCompanyDetails = false;
            return;
        }

        // If the selected company does not have an id, allow editing the company; the department only when it has a name
        if (string.IsNullOrWhiteSpace(Company?.Text))
        {
            // Setting the details flag also enables the department, so the department flag is
            // switched off again right after.
            CanEditCompanyDetails = true;
            CanEditCompanyDepartment = false;
            CompanyDepartment = string.Empty;
        }
        else
        {
            // Through the CanEditCompanyDetails setter this also enables the department, and the
            // typed department text is kept.
            CanEditCompanyDetails = true;
        }
    }
}
