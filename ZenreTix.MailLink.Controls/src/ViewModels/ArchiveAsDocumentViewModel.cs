/*
 * Backs a dialog that archives a mail item as a document and collects its subject, contact or
 * person, document type and visibility. Property changes routed through OnPropertyChanged re-query
 * ArchiveCommand, so the archive button follows the rules in CanArchive. ArchiveCommand and
 * CancelCommand are created on first read. Archiving marks the work as in progress, which disables
 * both commands, then raises DoArchive for the host to do the upload. Cancel sets DialogResult to
 * false and is refused while an archive runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ZenreTix.Mail;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class ArchiveAsDocumentViewModel : CommonViewModel, IPersonContact
    {
        #region Member Variables

        private DayOfWeek _firstDayOfWeek;
        private bool _includeAttachments;
        private bool _includeAttachmentsVisible;
        private bool _removeFromInbox;
        private bool _canRemoveFromInbox;
        private MdoItem _selectedDocumentType;
        private Match _selectedVisibleFor;
        private Match _selectedPerson;
        private Match _selectedContact;
        private int _uploadProgress;
        private bool _archiveInProgress;
        private DateTime _dateCreated;
        private string _subject;
        private bool _completed;
        private DelegateCommand _archiveCommand;
        private DelegateCommand _cancelCommand;

        #endregion

        #region Public Properties

        public string Subject
        {
            get => _subject;
            set => SetValue(ref _subject, value, "Subject");
        }

        public Match SelectedContact
        {
            get => _selectedContact;
            set => SetValue(ref _selectedContact, value, "SelectedContact");
        }

        public Match SelectedPerson
        {
            get => _selectedPerson;
            set => SetValue(ref _selectedPerson, value, "SelectedPerson");
        }

        public Match SelectedProject { get; set; }

        public Match SelectedSale { get; set; }

        public int UploadProgress
        {
            get => _uploadProgress;
            set => SetValue(ref _uploadProgress, value, "UploadProgress");
        }

        public bool IsCompanyRequiredForArchive { get; set; }

        /// <summary>
        /// Created on first read and reused afterwards, pairing Archive with CanArchive.
        /// </summary>
        public System.Windows.Input.ICommand ArchiveCommand
        {
            get
            {
                _archiveCommand = _archiveCommand ?? new DelegateCommand(Archive, CanArchive);
                return _archiveCommand;
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                // Built on first read unless the setter has already supplied a command. Its action
                // sets DialogResult to false, and CanCancel blocks it while ArchiveInProgress is
                // true.
                _cancelCommand = _cancelCommand ?? new DelegateCommand((o) =>
                    {
                        DialogResult = false;
                    },
                    CanCancel);

                return _cancelCommand;
            }
            set => SetValue(ref _cancelCommand, (DelegateCommand)value, "CancelCommand");
        }

        /// <summary>
        /// Combines the short date and short time of DateCreatedValue in the current culture.
        /// DateCreatedValue's setter also names this property, so the text refreshes whenever the
        /// value changes.
        /// </summary>
        public string DateCreated => $"{DateCreatedValue.ToShortDateString()} - {DateCreatedValue.ToShortTimeString()}";

        #endregion

        /// <summary>
        /// Archive raises this event only when a handler is attached.
        /// </summary>
        public event DoArchiveEventHandler DoArchive;

        public delegate void DoArchiveEventHandler();

        #region Constructor

        public ArchiveAsDocumentViewModel()
        {
            // The defaults include attachments, keep the mail in the inbox and require a company
            // contact before archiving.
            _includeAttachments = true;
            _removeFromInbox = false;
            _archiveInProgress = false;
            _uploadProgress = 0;
            IsCompanyRequiredForArchive = true;
            // Both notification properties start non-null; IncludeAttachments depends on
            // NotificationBottom existing.
            NotificationTop = new List<NotificationItem>();
            NotificationBottom = new NotificationItem();
            _helpPage = HelpPage.ArchiveDocumentDialog;
        }

        #endregion

        #region Public Properties

        public DateTime DateCreatedValue
        {
            get => _dateCreated;
            set => SetValue(ref _dateCreated, value, "DateCreatedValue", "DateCreated");
        }

        public MdoItem SelectedDocumentType
        {
            get => _selectedDocumentType;
            set => SetValue(ref _selectedDocumentType, value, "SelectedDocumentType");
        }

        public Match SelectedVisibleFor
        {
            get => _selectedVisibleFor;
            set => SetValue(ref _selectedVisibleFor, value, "SelectedVisibleFor");
        }

        public ICollection<MdoItem> DocumentTypes { get; set; }

        public ICollection<Match> VisibleForOptions { get; set; }

        public bool IncludeAttachments
        {
            get => _includeAttachments;
            // After storing the value, the bottom notification's Enabled follows
            // IncludeAttachments, but only when that notification has text.
            set
            {
                SetValue(ref _includeAttachments, value, "IncludeAttachments");
                if (!string.IsNullOrEmpty(NotificationBottom.Text))
                {
                    NotificationBottom.Enabled = value;
                }
            }
        }

        public bool IncludeAttachmentsVisible
        {
            get => _includeAttachmentsVisible;
            set => SetValue(ref _includeAttachmentsVisible, value, "IncludeAttachmentsVisible");
        }

        public bool RemoveFromInbox
        {
            get => _removeFromInbox;
            set => SetValue(ref _removeFromInbox, value, "RemoveFromInbox");
        }

        public bool CanRemoveFromInbox
        {
            get => _canRemoveFromInbox;
            set => SetValue(ref _canRemoveFromInbox, value, "CanRemoveFromInbox");
        }

        public bool Completed
        {
            get => _completed;
            set => SetValue(ref _completed, value, "Completed");
        }

        public bool ArchiveInProgress
        {
            get => _archiveInProgress;
            set
            {
                // Also notifies ProgressVisibiliy, which is derived from this flag, and re-queries
                // CancelCommand so Cancel turns off during an archive.
                SetValue(ref _archiveInProgress, value, "ArchiveInProgress", "ProgressVisibiliy");
                if (_cancelCommand != null)
                    _cancelCommand.RaiseCanExecuteChanged();
            }
        }

        public DayOfWeek FirstDayOfWeek
        {
            get => _firstDayOfWeek;
            set => SetValue(ref _firstDayOfWeek, value, "FirstDayOfWeek");
        }

        public ICollection<NotificationItem> NotificationTop { get; set; }
        public NotificationItem NotificationBottom { get; set; }

        public IMdoListSource DocumentTypeSource { get; set; }

        public bool AttemptAutoArchive { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs after every notification raised through this method, keeping the archive button in
        /// step with all of the fields CanArchive reads.
        /// </summary>
        protected override void OnPropertyChanged(string propName)
        {
            base.OnPropertyChanged(propName);
            if (_archiveCommand != null)
                _archiveCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Archiving is refused while one is running. If a company is required, SelectedContact
        /// must be set; otherwise a contact or a person is enough. The subject must not be blank
        /// after trimming, and a document type is needed. For example, with
        /// IsCompanyRequiredForArchive false, only SelectedPerson set, a subject and a type chosen,
        /// archiving is allowed.
        /// </summary>
        internal bool CanArchive(object o)
        {
            if (ArchiveInProgress)
                return false;

            if (IsCompanyRequiredForArchive)
            {
                if (SelectedContact == null)
                    return false;
            }
            else
            {
                if (SelectedContact == null && SelectedPerson == null)
                    return false;
            }
            if (String.IsNullOrEmpty(Subject.SafeTrim()))
                return false;

            if (SelectedDocumentType == null)
                return false;

            return true;
        }

        public bool CanCancel(object o)
        {
            return !ArchiveInProgress;
        }


        /// <summary>
        /// Without a DoArchive handler nothing happens. ArchiveInProgress is set before the event
        /// is raised, so both commands are disabled during the work. Nothing here sets it back to
        /// false.
        /// </summary>
        internal void Archive(object o)
        {
            if (DoArchive != null) {
                ArchiveInProgress = true;
                WaitForUiLoad();
                DoArchive();
            }
        }

        #endregion

        /// <summary>
        /// Visible only while ArchiveInProgress is true.
        /// </summary>
        public Visibility ProgressVisibiliy
        {
            get => ArchiveInProgress ? Visibility.Visible : Visibility.Collapsed;
        }

    }
}
