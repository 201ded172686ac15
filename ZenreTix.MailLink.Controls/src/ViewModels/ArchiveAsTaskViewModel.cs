/*
 * Holds the state of the dialog that files a mail as a task: the company contact and person, task
 * type, visibility, due date and time text, description, completion, and removal from the inbox.
 * The OnPropertyChanged override re-queries ArchiveCommand after every change it raises, so
 * editing any notifying property runs CanArchive again. ArchiveInProgress also re-queries
 * CancelCommand. The commands are assigned from outside; until one is, ArchiveCommand's getter
 * hands out a throw-away command built on CanArchive.
 */
using System;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Controls.Helpers;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    /// <summary>
    /// Implements IPersonContact so that IPersonContactHelper can fill SelectedPerson and
    /// SelectedContact from a CompanyAndPersonMatch.
    /// </summary>
    public class ArchiveAsTaskViewModel : CommonViewModel, IPersonContact
    {
        private bool _removeFromInbox;
        private bool _canRemoveFromInbox;
        private MdoItem _selectedTaskType;
        private Match _selectedVisibleFor;
        private Match _selectedPerson;
        private Match _selectedContact;
        private IMdoListSource _taskTypesSource;
        private bool _completed;
        private bool _archiveInProgress;
        private DateTime _doBy;
        private string _timeText;
        private string[] _timeTexts;
        private string _description;
        private DelegateCommand _archiveCommand;
        private DelegateCommand _cancelCommand;
        private DayOfWeek _firstDayOfWeek;

        /// <summary>
        /// The contact's setter and SelectedPerson's setter both raise a change, and through the
        /// override that re-queries ArchiveCommand, which matters because CanArchive checks them.
        /// </summary>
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
        /// Auto-properties with no change notification, so setting them neither refreshes bindings
        /// nor re-queries ArchiveCommand.
        /// </summary>
        public Match SelectedProject { get; set; }
        public Match SelectedSale { get; set; }

        /// <summary>
        /// Raises a change under the name "DoByValue" as well as "DoBy"; each raise also re-queries
        /// ArchiveCommand through the override.
        /// </summary>
        public DateTime DoBy
        {
            get { return _doBy; }
            set
            {
                _doBy = value;
                OnPropertyChanged("DoByValue");
                OnPropertyChanged("DoBy");
            }
        }

        public IMdoListSource TaskTypesSource
        {
            get { return _taskTypesSource; }
            set
            {
                _taskTypesSource = value;
                OnPropertyChanged("TaskTypesSource");
            }
        }

        public MdoItem SelectedTaskType
        {
            get { return _selectedTaskType; }
            set
            {
                _selectedTaskType = value;
                OnPropertyChanged("SelectedTaskType");
            }
        }

        public Match SelectedVisibleFor
        {
            get { return _selectedVisibleFor; }
            set
            {
                _selectedVisibleFor = value;
                OnPropertyChanged("SelectedVisibleFor");
            }
        }

        /// <summary>
        /// True after construction; CanArchive then needs SelectedContact, while false lets either
        /// SelectedContact or SelectedPerson do.
        /// </summary>
        public bool IsCompanyRequiredForArchive { get; set; }

        public ICollection<Match> VisibleForOptions { get; set; }

        public bool RemoveFromInbox
        {
            get { return _removeFromInbox; }
            set
            {
                _removeFromInbox = value;
                OnPropertyChanged("RemoveFromInbox");
            }
        }

        public bool CanRemoveFromInbox
        {
            get { return _canRemoveFromInbox; }
            set
            {
                _canRemoveFromInbox = value;
                OnPropertyChanged("CanRemoveFromInbox");
            }
        }

        /// <summary>
        /// OnPropertyChanged has already re-queried ArchiveCommand, so the explicit call makes a
        /// second raise; CancelCommand is re-queried only here.
        /// </summary>
        public bool ArchiveInProgress
        {
            get { return _archiveInProgress; }
            set
            {
                _archiveInProgress = value;
                OnPropertyChanged("ArchiveInProgress");
                if (_archiveCommand != null)
                {
                    _archiveCommand.RaiseCanExecuteChanged();
                }
                if (_cancelCommand != null)
                {
                    _cancelCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Field writes here raise nothing; DoBy starts at the current local time, and the top
        /// notification list starts empty.
        /// </summary>
        public ArchiveAsTaskViewModel()
        {
            _helpPage = Controls.HelpPage.AddTaskDialog;
            this.NotificationTop = new List<NotificationItem>();
            _doBy = DateTime.Now;
            this.WindowTitle = ResourceStrings.ML_ARCHIVE_AS_APPOINTMENT + " - " + ResourceStrings.ML_PRODUCT_NAME;
            IsCompanyRequiredForArchive = true;
        }

        public ICollection<NotificationItem> NotificationTop { get; set; }

        public bool Completed
        {
            get { return _completed; }
            set
            {
                _completed = value;
                OnPropertyChanged("Completed");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// When no command has been assigned, each read returns a new no-op command that uses
        /// CanArchive. That instance isn't stored in _archiveCommand, so the raises made by this
        /// class never reach it.
        /// </summary>
        public DelegateCommand ArchiveCommand
        {
            get { return _archiveCommand ?? new DelegateCommand(o => { },CanArchive); }
            set 
            {
                _archiveCommand = value;
                OnPropertyChanged("ArchiveCommand");
            }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                _cancelCommand = value;
                OnPropertyChanged("CancelCommand");
            }
        }

        public DayOfWeek FirstDayOfWeek
        {
            get { return _firstDayOfWeek; }
            set
            {
                _firstDayOfWeek = value;
                OnPropertyChanged("FirstDayOfWeek");
            }
        }

        /// <summary>
        /// Every change raised through this method, including those from the base SetValue, ends
        /// with CanExecuteChanged on the assigned archive command.
        /// </summary>
        protected override void OnPropertyChanged(string propName)
        {
            base.OnPropertyChanged(propName);

            if (_archiveCommand != null)
            {
                _archiveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns false while an archive is running.
        /// </summary>
        bool CanCancel(object o)
        {
            return !this.ArchiveInProgress;
        }

        public string TimeText
        {
            get { return _timeText; }
            set
            {
                _timeText = value;
                OnPropertyChanged("TimeText");
            }
        }

        public string[] TimeTexts
        {
            get { return _timeTexts; }
            set
            {
                _timeTexts = value;
                OnPropertyChanged("TimeTexts");
            }
        }

        /// <summary>
        /// The parameter is ignored; the checks run in order and the first failure returns false.
        /// Example: with IsCompanyRequiredForArchive true, a SelectedPerson but no SelectedContact
        /// fails; with the flag false, the same state passes on to the description check.
        /// </summary>
        public bool CanArchive(object o)
        {
            if (this.ArchiveInProgress)
            {
                return false;
            }

            if(IsCompanyRequiredForArchive)
            {
                if(SelectedContact == null)
                {
                   return false;
                }
            }
            else if(SelectedContact == null && SelectedPerson == null)
            {
                return false;
            }

            // The description must still have content after SafeTrim.
            if (String.IsNullOrEmpty(this.Description.SafeTrim()))
            {
                return false;
            }

            // TimeHelper.IsTimeOk decides whether the typed time is acceptable.
            if (!TimeHelper.IsTimeOk(TimeText))
            {
                return false;
            }

            //if no Task Type is Marked
            if (this.SelectedTaskType == null)
            {
                return false;
            }

            return true;
        }
    }
}
