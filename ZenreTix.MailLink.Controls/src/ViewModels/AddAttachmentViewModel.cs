/*
 * Backs a dialog that picks attachments from one of seven sources (company, person, project, sale,
 * selection, template and associate) and gathers them in SelectedAttachments. Boolean SelectFrom
 * flags choose the active source, and GetAttachmentType resolves them to a MatchType that the
 * GetSelected and SetAttachmentItems methods use to reach that source's list, highlighted item or
 * match. AddCommand copies the active source's highlighted item into SelectedAttachments, and
 * RemoveCommand takes SelectedTargetItem out again. Every property change re-queries the commands'
 * CanExecute, so buttons follow UserInteractionAllowed and the current selections. OkCommand is
 * assigned from outside and must be set before Add or Remove runs, since both call it without a
 * null check.
 */
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.Mdo;
using ZenreTix.MailLink.Controls.Mdo.Completers;

namespace ZenreTix.MailLink.Controls.ViewModels
{
public class AddAttachmentViewModel : CommonViewModel
{
    //Match selection
    bool _selectFromCompany;
    /// <summary>
    /// The flags are not made mutually exclusive here; if several are true, GetAttachmentType picks
    /// the first in its own check order, which differs from this field order.
    /// </summary>
    bool _selectFromPerson;
    bool _selectFromProject;
    bool _selectFromSale;
    bool _selectFromSelection;
    bool _selectFromAssociates;
    bool _selectFromTemplate;

    /// <summary>
    /// Each source has a list and a highlighted item. The lists are replaced as a whole rather than
    /// mutated, which is why their setters raise a change notification.
    /// </summary>
    List<AttachmentInfo> _companyAttachments;

    private AttachmentInfo _selectedCompanyItem;

    List<AttachmentInfo> _contactAttachments;
    private AttachmentInfo _selectedContactItem;

    List<AttachmentInfo> _projectAttachments;
    private AttachmentInfo _selectedProjectItem;

    List<AttachmentInfo> _saleAttachments;
    private AttachmentInfo _selectedSaleItem;

    List<AttachmentInfo> _selectionAttachments;
    private AttachmentInfo _selectedSelectionItem;

    List<AttachmentInfo> _templateAttachments;
    private AttachmentInfo _selectedTemplateItem;

    List<AttachmentInfo> _userAttachments;
    private AttachmentInfo _selectedUserItem;

    /// <summary>
    /// Target of Add and Remove; it is not cleared by ResetTemplates.
    /// </summary>
    ObservableCollection<AttachmentInfo> _selectedAttachments;
    private AttachmentInfo _selectedTargetItem;

    private DelegateCommand _addCommand;
    private DelegateCommand _removeCommand;
    private DelegateCommand _cancelCommand;
    private DelegateCommand _resetAvailableTemplates;

    private int _downloadProgress;
    private bool _userInteractionAllowed;
    private string _widthDate = "*";

	/// <summary>
	/// Ends by giving all seven source lists empty instances, so bindings start with empty lists
	/// rather than null.
	/// </summary>
	public AddAttachmentViewModel()
	{
		_helpPage = HelpPage.AddAttachmentDialog;
        // Runs before any command exists, so the null checks in OnPropertyChanged are what let
        // this property notification go through.
        UserInteractionAllowed = true;
		this.SelectedAttachments = new ObservableCollection<AttachmentInfo>();

	    this.WindowTitle = ResourceStrings.ML_INCLUDE_ATTACHMENTS + " - " + ResourceStrings.ML_PRODUCT_NAME;

        //Reset templates
        ResetTemplates();
    }

    public bool SelectFromCompany
    {
        get { return _selectFromCompany; }
        set
        {
            _selectFromCompany = value;
            OnPropertyChanged("SelectFromCompany");
        }
    }

    public bool SelectFromPerson
    {
        get { return _selectFromPerson; }
        set
        {
            _selectFromPerson = value;
            OnPropertyChanged("SelectFromPerson");
        }
    }

    public bool SelectFromProject
    {
        get { return _selectFromProject; }
        set
        {
            _selectFromProject = value;
            OnPropertyChanged("SelectFromProject");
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

    public bool SelectFromSelection
    {
        get { return _selectFromSelection; }
        set
        {
            _selectFromSelection = value;
            OnPropertyChanged("SelectFromSelection");
        }
    }

    /// <summary>
    /// Maps to MatchType.User in the lookups, so it drives UserAttachments, SelectedUserItem and
    /// SelectedUser.
    /// </summary>
    public bool SelectFromAssociate
    {
        get { return _selectFromAssociates; }
        set
        {
            _selectFromAssociates = value;
            OnPropertyChanged("SelectFromAssociate");
        }
    }

    public bool SelectFromTemplate
    {
        get { return _selectFromTemplate; }
        set
        {
            _selectFromTemplate = value;
            OnPropertyChanged("SelectFromTemplate");
        }
    }

	//Selected match
	public Match SelectedCompany { get; set; }
	public Match SelectedContact { get; set; }
    public Match SelectedProject { get; set; }
    public Match SelectedSale { get; set; }
    public Match SelectedSelection { get; set; }
    public Match SelectedUser { get; set; }

    public MdoItem SelectedTemplate { get; set; }
    public IMdoListSource TemplateTypesSource { get; set; }

    //Document/Email search combobox
    public IList<DatePeriod> DateRangeOptions { get; set; }

    public DatePeriod DateRange { get; set; }
    //For storing column wdiths
    public string DataGridColumnWidths { get; set; }

    public List<AttachmentInfo> CompanyAttachments
    {
        get { return _companyAttachments; }
        set
        {
            _companyAttachments = value;
            OnPropertyChanged("CompanyAttachments");
        }
    }

    /// <summary>
    /// Raises no property notification; it only makes the Add button re-check CanAddAttachment.
    /// Going through the AddCommand property creates the command on first use.
    /// </summary>
    public AttachmentInfo SelectedCompanyItem
    {
        get { return _selectedCompanyItem; }
        set
        {
            _selectedCompanyItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> ContactAttachments
    {
        get { return _contactAttachments; }
        set
        {
            _contactAttachments = value;
            OnPropertyChanged("ContactAttachments");
        }
    }

    public AttachmentInfo SelectedContactItem
    {
        get { return _selectedContactItem; }
        set
        {
            _selectedContactItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> ProjectAttachments
    {
        get { return _projectAttachments; }
        set
        {
            _projectAttachments = value;
            OnPropertyChanged("ProjectAttachments");
        }
    }

    public AttachmentInfo SelectedProjectItem
    {
        get { return _selectedProjectItem; }
        set
        {
            _selectedProjectItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> SaleAttachments
    {
        get { return _saleAttachments; }
        set
        {
            _saleAttachments = value;
            OnPropertyChanged("SaleAttachments");
        }
    }

    public AttachmentInfo SelectedSaleItem
    {
        get { return _selectedSaleItem; }
        set
        {
            _selectedSaleItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> SelectionAttachments
    {
        get { return _selectionAttachments; }
        set
        {
            _selectionAttachments = value;
            OnPropertyChanged("SelectionAttachments");
        }
    }

    public AttachmentInfo SelectedSelectionItem
    {
        get { return _selectedSelectionItem; }
        set
        {
            _selectedSelectionItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> TemplateAttachments
    {
        get { return _templateAttachments; }
        set
        {
            _templateAttachments = value;
            OnPropertyChanged("TemplateAttachments");
        }
    }

    public AttachmentInfo SelectedTemplateItem
    {
        get { return _selectedTemplateItem; }
        set
        {
            _selectedTemplateItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    public List<AttachmentInfo> UserAttachments
    {
        get { return _userAttachments; }
        set
        {
            _userAttachments = value;
            OnPropertyChanged("UserAttachments");
        }
    }

    public AttachmentInfo SelectedUserItem
    {
        get { return _selectedUserItem; }
        set
        {
            _selectedUserItem = value;
            AddCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Selected Attachments
    /// </summary>
    public ObservableCollection<AttachmentInfo> SelectedAttachments
    {
        get { return _selectedAttachments; }
        set
        {
            _selectedAttachments = value;
            OnPropertyChanged("SelectedAttachments");
		}
	}

	/// <summary>
	/// Only RemoveCommand is re-queried, because CanRemoveAttachment depends on this value.
	/// </summary>
	public AttachmentInfo SelectedTargetItem
	{
		get { return _selectedTargetItem; }
		set
	     {
			_selectedTargetItem = value;
			RemoveCommand.RaiseCanExecuteChanged();
		}
	}

    public string WidthDate
    {
        get { return _widthDate; }
        set
        {
            _widthDate = value;
            OnPropertyChanged("WidthDate");
        }
    }


    /// <summary>
    /// Experimental, only used to ID if the backens is able to search for Associates and Documents
    /// </summary>
    public bool IsPersonEmailAndDocumentSearchSupported { get; set; }


    /// <summary>
    /// Created lazily on first access and then reused, so OnPropertyChanged can read the field and
    /// skip it while it is still null.
    /// </summary>
    public DelegateCommand AddCommand
    {
        get { 
            return _addCommand ?? (_addCommand = new DelegateCommand(AddAttachment, CanAddAttachment));
        }
    }

	public DelegateCommand RemoveCommand
	{
        get
        {
            return _removeCommand ?? (_removeCommand = new DelegateCommand(RemoveAttachment, CanRemoveAttachment));
        }
	}

	public DelegateCommand OkCommand { get; set; }

	/// <summary>
	/// By default it closes the dialog with a false result. A replacement assigned through the
	/// setter still gets notified by OnPropertyChanged, because that method reads the field.
	/// </summary>
	public DelegateCommand CancelCommand
	{
        get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(o => this.DialogResult = false)); }
        set
        {
            _cancelCommand = value;
        }
	}

	public DelegateCommand UpdateAvailableTemplatesCommand { get; set; }

    public DelegateCommand ResetAvailableTemplatesCommand
    {
        get { return _resetAvailableTemplates ?? (_resetAvailableTemplates = new DelegateCommand(this.ResetTemplates)); }
    }

    /// <summary>
    /// Any property change re-evaluates CanExecute on the OK, cancel, add and remove commands. It
    /// reads the backing fields rather than the lazy properties, so a notification never creates a
    /// command as a side effect.
    /// </summary>
    protected override void OnPropertyChanged(string propName)
    {
        base.OnPropertyChanged(propName);

        if(OkCommand != null)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        if(_cancelCommand != null)
        {
            _cancelCommand.RaiseCanExecuteChanged();
        }

        if (_addCommand != null)
        {
            _addCommand.RaiseCanExecuteChanged();
        }

        if(_removeCommand != null)
        {
            _removeCommand.RaiseCanExecuteChanged();
        }
    }


    public int DownloadProgress
    {
        get { return _downloadProgress; }
        set
        {
            _downloadProgress = value;
            OnPropertyChanged("DownloadProgress");
        }
    }

    /// <summary>
    /// Setting this to false disables Add and Remove through their Can methods. The notification
    /// makes the buttons update right away.
    /// </summary>
    public bool UserInteractionAllowed
    {
        get { return _userInteractionAllowed; }
        set
        {
            _userInteractionAllowed = value;
            OnPropertyChanged("UserInteractionAllowed");
        }
    }

    /// <summary>
    /// Checks run in the order company, person, sale, project, selection, template, associate. For
    /// example, if SelectFromProject and SelectFromSale are both true, the result is Sale. With no
    /// flag set, it falls back to Company.
    /// </summary>
    public MatchType GetAttachmentType()
    {
        if (SelectFromCompany)
        {
            return MatchType.Company;
        }
        else if (SelectFromPerson)
        {
            return MatchType.Person;
        }
        else if (SelectFromSale)
        {
            return MatchType.Sale;
        }
        else if (SelectFromProject)
        {
            return MatchType.Project;
        }
        else if (SelectFromSelection)
        {
            return MatchType.Selection;
        }
        else if (SelectFromTemplate)
        {
            return MatchType.Template;
        }
        else if (SelectFromAssociate)
        {
            return MatchType.User;
        }
        else
        {
            return MatchType.Company;
        }
    }

	/// <summary>
	/// Rebuilds the lookup on each call so it reads the current highlighted items. Every value
	/// GetAttachmentType can return is a key, so the indexer finds an entry. The result is null
	/// when nothing is highlighted in the active source.
	/// </summary>
	public AttachmentInfo GetSelectedItem()
	{
        var type = this.GetAttachmentType();

        var matchSelectionMap = new Dictionary<MatchType, AttachmentInfo>
        {
            {  MatchType.Company, this.SelectedCompanyItem },
            {  MatchType.Person, this.SelectedContactItem },
            {  MatchType.Project, this.SelectedProjectItem },
            {  MatchType.Sale, this.SelectedSaleItem },
            {  MatchType.Selection, this.SelectedSelectionItem },
            {  MatchType.Template, this.SelectedTemplateItem },
            {  MatchType.User, this.SelectedUserItem },
        };

        return matchSelectionMap[type];
    }

	/// <summary>
	/// The template entry calls SelectedTemplate.ToMatch() each time the dictionary is built,
	/// whatever source is active.
	/// </summary>
	public Match GetSelectedMatchItem()
	{
		var type = this.GetAttachmentType();

		var matchSelectionMap = new Dictionary<MatchType, Match>
		{
			{ MatchType.Company, this.SelectedCompany },
			{ MatchType.Person, this.SelectedContact },
			{ MatchType.Project, this.SelectedProject },
			{ MatchType.Sale, this.SelectedSale },
			{ MatchType.Selection, this.SelectedSelection},
			{ MatchType.Template, SelectedTemplate.ToMatch() },
			{ MatchType.User, this.SelectedUser },
		};

		return matchSelectionMap[type];
	}

    /// <summary>
    /// Returns the same list instance the view is bound to for the active source.
    /// </summary>
    public List<AttachmentInfo> GetSelectedList()
    {
        var type = this.GetAttachmentType();

        var matchSelectionMap = new Dictionary<MatchType, List<AttachmentInfo>>
        {
            { MatchType.Company, this.CompanyAttachments },
            { MatchType.Person, this.ContactAttachments },
            { MatchType.Project, this.ProjectAttachments },
            { MatchType.Sale, this.SaleAttachments },
            { MatchType.Selection, this.SelectionAttachments },
            { MatchType.Template, this.TemplateAttachments },
            { MatchType.User, this.UserAttachments },
        };

        return matchSelectionMap[type];
    }

    /// <summary>
    /// Copies the items into a new list, with null becoming an empty list. The list is assigned
    /// through the active source's property, so the view gets a fresh reference and a change
    /// notification.
    /// </summary>
    public void SetAttachmentItems(IEnumerable<AttachmentInfo> attachmentItems)
    {
        var matchSelectionMap = new Dictionary<MatchType, Action<List<AttachmentInfo>>>
        {
            { MatchType.Company, (x) => CompanyAttachments = x },
            { MatchType.Person, (x) => ContactAttachments = x },
            { MatchType.Project, (x) => ProjectAttachments = x },
            { MatchType.Sale, (x) => SaleAttachments = x },
            { MatchType.Selection, (x) => SelectionAttachments = x },
            { MatchType.Template, (x) => TemplateAttachments = x },
            { MatchType.User, (x) => UserAttachments = x },
        };

        var type = this.GetAttachmentType();

        List<AttachmentInfo> list = null;

        if(attachmentItems != null) {
            list = new List<AttachmentInfo>(attachmentItems);
        }
        else
        {
            list = new List<AttachmentInfo>();
        }

        matchSelectionMap[type](list);
    }

	/// <summary>
	/// Add needs interaction to be allowed and an item highlighted in the currently active source.
	/// Items highlighted in other sources do not count.
	/// </summary>
	private bool CanAddAttachment(object source)
	{
        return UserInteractionAllowed && this.GetSelectedItem()!=null;
	}

	/// <summary>
	/// Skips items that Contains already finds, so repeated clicks do not duplicate an entry.
	/// Notification is raised by hand because the collection reference itself does not change.
	/// </summary>
	private void AddAttachment(object source)
	{
		AttachmentInfo item = this.GetSelectedItem();
		if (!SelectedAttachments.Contains(item))
		{
			SelectedAttachments.Add(item);
            OnPropertyChanged("SelectedAttachments");
            OkCommand.RaiseCanExecuteChanged();
		}
	}

	/// <summary>
	/// If the target is null or not in the collection, Remove changes nothing, but the
	/// notifications still fire. SelectedTargetItem keeps its old value afterwards.
	/// </summary>
	private void RemoveAttachment(object source)
	{
        var targetItem = this.SelectedTargetItem;

        SelectedAttachments.Remove(targetItem);
        OnPropertyChanged("SelectedAttachments");
        OkCommand.RaiseCanExecuteChanged();
    }

	private bool CanRemoveAttachment(object source)
	{
		return UserInteractionAllowed && SelectedTargetItem != null;
    }

    /// <summary>
    /// Has the object-parameter shape that DelegateCommand takes; the argument is discarded.
    /// </summary>
    private void ResetTemplates(object ignored)
    {
        this.ResetTemplates();
    }

    /// <summary>
    /// Empties all seven source lists. The highlighted items, matches and SelectedAttachments are
    /// left as they are.
    /// </summary>
    private void ResetTemplates()
    {
        CompanyAttachments = new List<AttachmentInfo>();
        ContactAttachments = new List<AttachmentInfo>();
        ProjectAttachments = new List<AttachmentInfo>();
        SaleAttachments = new List<AttachmentInfo>();
        SelectionAttachments = new List<AttachmentInfo>();
        TemplateAttachments = new List<AttachmentInfo>();
        UserAttachments = new List<AttachmentInfo>();
    }
}
}
