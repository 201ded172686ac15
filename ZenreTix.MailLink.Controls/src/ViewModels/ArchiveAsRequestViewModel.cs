/*
 * Holds the state of the dialog that files a mail as a request. It keeps the mailbox list, the
 * search text, the found requests and the chosen request, plus the options for adding a request or
 * message and for removing the mail from the inbox. Three page flags (select, in progress,
 * finished) are kept so that at most one is true, through OnPageChange. Picking a mailbox or a
 * request re-queries OkCommand's CanExecute, and editing SearchText re-queries SearchCommand. The
 * commands are assigned from outside, and every raise checks for null first, so properties can be
 * set before any command exists.
 */
using System;
using System.Collections.Generic;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class ArchiveAsRequestViewModel : CommonViewModel
    {
        private bool _addRequest;
        private bool _addMessage;
        private bool _canAddMessage;
        private ICollection<MailBox> _mailBoxes;
        private MailBox _selectedMailBox;
        private bool _removeFromInbox;
        private TicketViewModel _ticketInfo;
        private bool _selectArchive;
        private bool _archiveInProgress;
        private bool _archiveFinished;
        private NotificationItem _requestArchivedText;
        private ICollection<TicketViewModel> _requests;
        private TicketViewModel _selectedRequest;
        private string _searchText;

        private DelegateCommand _searchCommand;
        private DelegateCommand _closeCommand;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        public bool AddRequest
        {
            get { return _addRequest; }
            set
            {
                _addRequest = value;
                OnPropertyChanged("AddRequest");
            }
        }

        public bool AddMessage
        {
            get { return _addMessage; }
            set
            {
                _addMessage = value;
                OnPropertyChanged("AddMessage");
            }
        }

        /// <summary>
        /// Unlike the other flags, this setter raises no PropertyChanged, so a binding only sees a
        /// new value when it reads the property again.
        /// </summary>
        public bool CanAddMessage
        {
            get { return _canAddMessage; }
            set { _canAddMessage = value; }
        }

        public ICollection<MailBox> MailBoxes
        {
            get { return _mailBoxes; }
            set
            {
                _mailBoxes = value;
                OnPropertyChanged("MailBoxes");
            }
        }

        /// <summary>
        /// After the change is raised, OkCommand is re-queried so its CanExecute can take the new
        /// mailbox into account.
        /// </summary>
        public MailBox SelectedMailBox
        {
            get { return _selectedMailBox; }
            set
            {
                _selectedMailBox = value;
                OnPropertyChanged("SelectedMailBox");
                RaiseOkCanExecuteCommand();
            }
        }

        public bool RemoveFromInbox
        {
            get { return _removeFromInbox; }
            set
            {
                _removeFromInbox = value;
                OnPropertyChanged("RemoveFromInbox");
            }
        }

        public TicketViewModel TicketInfo
        {
            get { return _ticketInfo; }
            set
            {
                _ticketInfo = value;
                OnPropertyChanged("TicketInfo");
            }
        }

        /// <summary>
        /// Goes through OnPageChange instead of OnPropertyChanged, so that turning this page on
        /// turns the other two off.
        /// </summary>
        public bool SelectArchive
        {
            get { return _selectArchive; }
            set
            {
                _selectArchive = value;
                OnPageChange("SelectArchive");
            }
        }

        public bool ArchiveInProgress
        {
            get { return _archiveInProgress; }
            set
            {
                _archiveInProgress = value;
                OnPageChange("ArchiveInProgress");
            }
        }

        public bool ArchiveFinished
        {
            get { return _archiveFinished; }
            set
            {
                _archiveFinished = value;
                OnPageChange("ArchiveFinished");
            }
        }

        /// <summary>
        /// When the named flag has just become true, clears the other two through their setters.
        /// Each of those setters re-enters here with its own name, but as that flag is now false
        /// nothing cascades further and only its own change is raised. Example: SelectArchive is
        /// true and ArchiveInProgress is set to true; this sets SelectArchive to false, which
        /// raises "SelectArchive", skips ArchiveFinished because it is already false, then raises
        /// "ArchiveInProgress". Setting a flag to false clears nothing else, so all three can be
        /// false at once.
        /// </summary>
        void OnPageChange(string propName)
        {
            if (propName == "SelectArchive")
            {
                if (this.SelectArchive)
                {
                    if (this.ArchiveInProgress)
                    {
                        this.ArchiveInProgress = false;
                    }
                    if (this.ArchiveFinished)
                    {
                        this.ArchiveFinished = false;
                    }
                }
            }
            else if (propName == "ArchiveInProgress")
            {
                if (this.ArchiveInProgress)
                {
                    if (this.SelectArchive)
                    {
                        this.SelectArchive = false;
                    }
                    if (this.ArchiveFinished)
                    {
                        this.ArchiveFinished = false;
                    }
                }
            }
            else if (propName == "ArchiveFinished")
            {
                if (this.ArchiveFinished)
                {
                    if (this.SelectArchive)
                    {
                        this.SelectArchive = false;
                    }
                    if (this.ArchiveInProgress)
                    {
                        this.ArchiveInProgress = false;
                    }
                }
            }
            // Raised last, so by the time a listener sees this flag turn true the other flags
            // already read false and their own changes have gone out.
            OnPropertyChanged(propName);
        }

        public NotificationItem RequestArchivedText
        {
            get { return _requestArchivedText; }
            set
            {
                _requestArchivedText = value;
                OnPropertyChanged("RequestArchivedText");
            }
        }

        public ICollection<TicketViewModel> Requests
        {
            get { return _requests; }
            set
            {
                _requests = value;
                OnPropertyChanged("Requests");
            }
        }

        /// <summary>
        /// Like SelectedMailBox, re-queries OkCommand so the OK button follows the current
        /// selection.
        /// </summary>
        public TicketViewModel SelectedRequest
        {
            get { return _selectedRequest; }
            set
            {
                _selectedRequest = value;
                OnPropertyChanged("SelectedRequest");
                RaiseOkCanExecuteCommand();
            }
        }

        /// <summary>
        /// Re-queries SearchCommand so its CanExecute can react to the text; the null check lets
        /// bindings set the text before the command is assigned.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                OnPropertyChanged("SearchText");
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DelegateCommand SearchCommand
        {
            get { return _searchCommand; }
            set
            {
                _searchCommand = value;
                OnPropertyChanged("SearchCommand");
            }
        }

        public DelegateCommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                _closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        public DelegateCommand OkCommand
        {
            get { return _okCommand; }
            set
            {
                _okCommand = value;
                OnPropertyChanged("OkCommand");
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

        /// <summary>
        /// Writes the backing fields directly, so construction raises no change events and doesn't
        /// run OnPageChange; the dialog starts on the select page with adding a message turned off.
        /// </summary>
        public ArchiveAsRequestViewModel()
        {
            _helpPage = Controls.HelpPage.ArchiveRequestDialog;

            _canAddMessage = false;

            _selectArchive = true;

            // The notification starts disabled.
            _requestArchivedText = new NotificationItem() { Enabled = false };

            // Removes every "..." from the resource string and appends " - " and the product name.
            this.WindowTitle = ResourceStrings.ML_ARCHIVE_AS_REQUEST_DOTS.Replace("...", "") + " - " + ResourceStrings.ML_PRODUCT_NAME;
        }

        /// <summary>
        /// Used by the selection setters; does nothing while OkCommand is unassigned.
        /// </summary>
        void RaiseOkCanExecuteCommand()
        {
            if (_okCommand != null)
            {
                _okCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
