/*
 * Collects the inputs for creating a new document: contact, optional person, document type,
 * visibility, template, language and subject. Every change notification raised through the
 * overridden OnPropertyChanged also re-checks CreateCommand, so CanCreate is re-evaluated after
 * each property change. Choosing a language copies its ParentId into Subject. Assigning
 * AvailableLanguages auto-selects the first language, and choosing a template runs the externally
 * supplied TemplateUpdatedCommand. Create sets CreationInProgress and raises DoCreate; nothing
 * here clears the flag, so the handler side must clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class NewDocumentViewModel : CommonViewModel, IPersonContact
{
    public NewDocumentViewModel()
    {
        _creationInProgress = false;
        _helpPage = HelpPage.NewDocumentDialog;
        WindowTitle = ResourceStrings.ML_PRODUCT_NAME;
        // Assigning through the property with an empty list selects nothing. SelectedLanguage
        // stays null, so CanCreate is false until languages are provided.
        AvailableLanguages = new List<Match>();
    }

    private DelegateCommand _templateUpdatedCommand;

    private Match _selectedDocumentType;
    private Match _selectedVisibleFor;
    private Match _selectedPerson;
    private Match _selectedContact;
    private Match _selectedLanguage;
    private Match _selectedEmailTemplate;
    private ICollection<Match> _availableLanguages;

    private string _subject;
    private bool _creationInProgress;
    private bool _isLanguageEnabled;

    private DateTime _dateCreated;

    private DelegateCommand _createCommand;
    private DelegateCommand _cancelCommand;

    public string Subject
    {
        get { return _subject; }
        set
        {
            _subject = value;
            OnPropertyChanged("Subject");
        }
    }

    public Match SelectedContact
    {
        get { return _selectedContact; }
        set
        {
            _selectedContact = value;
            OnPropertyChanged("SelectedContact");
        }
    }

    public Match SelectedPerson
    {
        get { return _selectedPerson; }
        set
        {
            _selectedPerson = value;
            OnPropertyChanged("SelectedPerson");
        }
    }

    /// <summary>
    /// Neither of these raises notification or takes part in CanCreate.
    /// </summary>
    public Match SelectedProject { get; set; }
    public Match SelectedSale { get; set; }

    public bool CreationInProgress
    {
        get { return _creationInProgress; }
        set
        {
            _creationInProgress = value;
            OnPropertyChanged("CreationInProgress");
        }
    }

    public ICommand CreateCommand
    {
        get
        {
            // There is no setter, so this command cannot be replaced from outside.
            _createCommand = _createCommand ?? new DelegateCommand(Create, CanCreate);
            return _createCommand;
        }
    }

    public ICommand CancelCommand
    {
        get
        {
            // Cancel stays disabled while a creation is in progress.
            _cancelCommand = _cancelCommand ?? new DelegateCommand(o => DialogResult = false, CanCancel);
            return _cancelCommand;
        }
    }

    public DelegateCommand TemplateUpdatedCommand
    {
        get => _templateUpdatedCommand;
        set
        {
            _templateUpdatedCommand = value;
            OnPropertyChanged(nameof(TemplateUpdatedCommand));
        }
    }

    public string DateCreated
    {
        get
        {
            // The date and time are formatted with the current culture's short patterns. If
            // DateCreatedValue was never set, this formats DateTime's default value.
            return DateCreatedValue.ToShortDateString() + " - " + DateCreatedValue.ToShortTimeString();
        }
    }

    public DateTime DateCreatedValue
    {
        get { return _dateCreated; }
        set
        {
            _dateCreated = value;
            OnPropertyChanged(nameof(DateCreatedValue));
            // DateCreated has no backing field, so its notification is raised here whenever the
            // underlying value changes.
            OnPropertyChanged(nameof(DateCreated));
        }
    }

    public Match SelectedDocumentType
    {
        get { return _selectedDocumentType; }
        set
        {
            _selectedDocumentType = value;
            OnPropertyChanged(nameof(SelectedDocumentType));
        }
    }

    public Match SelectedVisibleFor
    {
        get { return _selectedVisibleFor; }
        set
        {
            _selectedVisibleFor = value;
            OnPropertyChanged(nameof(SelectedVisibleFor));
        }
    }

    public Match SelectedLanguage
    {
        get { return _selectedLanguage; }
        set
        {
            _selectedLanguage = value;

            if (_selectedLanguage != null)
            {
                // The language's ParentId overwrites any subject the user has typed. Subject's
                // notification fires before SelectedLanguage's, and a null selection leaves
                // Subject unchanged.
                Subject = _selectedLanguage.ParentId;
            }

            OnPropertyChanged(nameof(SelectedLanguage));
        }
    }

    public Match SelectedTemplate
    {
        get { return _selectedEmailTemplate; }
        set
        {
            _selectedEmailTemplate = value;
            OnPropertyChanged(nameof(SelectedTemplate));

            // This runs after the notification, so a handler reading SelectedTemplate sees the new
            // value. With no command assigned, nothing happens.
            TemplateUpdatedCommand?.Execute(null);
        }
    }

    public ICollection<Match> DocumentTypes { get; set; }
    public ICollection<Match> VisibleForOptions { get; set; }

    public ICollection<Match> AvailableLanguages
    {
        get { return _availableLanguages; }
        set
        {
            _availableLanguages = value;
            OnPropertyChanged(nameof(AvailableLanguages));

            // For example, assigning three languages selects the first and so also sets Subject.
            // Assigning null or an empty collection keeps whatever language was selected before.
            if (value != null && value.Count > 0)
            {
                SelectedLanguage = value.First();
            }
        }
    }

    public bool IsLanguageEnabled
    {
        get { return _isLanguageEnabled; }
        set
        {
            _isLanguageEnabled = value;
            OnPropertyChanged(nameof(IsLanguageEnabled));
        }
    }

    public delegate void DoCreateEventHandler();

    /// <summary>
    /// DoCreate has no arguments, so handlers read the selections from this view model.
    /// </summary>
    public event DoCreateEventHandler DoCreate;


    /// <summary>
    /// When no name is passed, CallerMemberName supplies the calling member's name. The
    /// notification is raised before the command re-check.
    /// </summary>
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        base.OnPropertyChanged(propertyName);

        // Before CreateCommand is first read there is no command to refresh.
        if (_createCommand != null)
        {
            _createCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Creation needs no creation in progress, a contact, a subject that is not empty after
    /// SafeTrim, a template, a language and a document type. The first failing check returns false.
    /// </summary>
    private bool CanCreate(object o)
    {
        if (_creationInProgress)
        {
            return false;
        }

        // Person is not required

        if (SelectedContact == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(Subject.SafeTrim()))
        {
            return false;
        }

        if (SelectedTemplate == null)
        {
            return false;
        }

        if (SelectedLanguage == null)
        {
            return false;
        }

        if (SelectedDocumentType == null)
        {
            return false;
        }

        return true;
    }

    private bool CanCancel(object o)
    {
        return !_creationInProgress;
    }

    private void Create(object o)
    {
        // With no subscribers nothing happens and CreationInProgress stays false.
        if (DoCreate != null)
        {
            // The flag is set before the handlers run, so the resulting notification disables
            // Create for the duration of DoCreate.
            CreationInProgress = true;
            DoCreate();
        }
    }
}
