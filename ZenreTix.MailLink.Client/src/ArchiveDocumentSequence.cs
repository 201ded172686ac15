/*
 * Drives the dialog flow for archiving one mail item or attachment as a document. Start first
 * fills the view model from the service's dialog state, from local preferences and from the item's
 * own document info. It then opens the archive window, unless several people match the sender; in
 * that case a picker window opens first and shows the archive window only after a choice. The
 * archive window's DoArchive action exports the item, copies the user's choices back into the
 * item's DocumentInfo and uploads the file. The item is disposed and the field cleared when the
 * archive window closes or the picker is cancelled.
 */
using System;
using System.Linq;

using ZenreTix.Mail;
using ZenreTix.MailLink.Client.Controls;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.Mdo;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Utils;

namespace ZenreTix.MailLink.Client
{
    class ArchiveDocumentSequence
    {
        /// <summary>
        /// Not readonly because it is set to null after disposal. Code that runs after the window
        /// closes or the picker is cancelled can no longer use it.
        /// </summary>
        private ISoMailItem _soMailItem;

        private readonly ArchiveAsDocumentViewModel _documentViewModel;
        private DocumentDialogState _state;

        private readonly string _exportStrategyName;
        private readonly MailLink _parent;
        /// <summary>
        /// True only for Outlook message files, judged by the exported extension. It gates the
        /// include-attachments option, the size warning and removal from the inbox.
        /// </summary>
        private bool IsOutlookMail => FilenameExtensionHelper.IsOutlookMsgFile(_soMailItem.ExportedFileExtension);
        /// <summary>
        /// Broader check than IsOutlookMail. It chooses between mail and attachment texts, window
        /// titles and the preference-based default document types.
        /// </summary>
        private bool IsMail => FilenameExtensionHelper.IsMail(_soMailItem.ExportedFileExtension);


        /// <summary>
        /// Cleared by ShowMultipleEmailAddressDialog, which then opens the archive window itself
        /// once a person is chosen. Start reads it only after PopulateStateAndViewModel has run.
        /// </summary>
        private bool _showArchiveDialog = true;

        /// <summary>
        /// Only copies settings into a new view model; the service is not called until Start.
        /// </summary>
        public ArchiveDocumentSequence(MailLink parent, ISoMailItem soMailItem, bool isCompanyRequiredForArchive, string exportStrategyName)
        {
            _parent = parent;
            _soMailItem = soMailItem;
            _documentViewModel = new ArchiveAsDocumentViewModel();
            _documentViewModel.FirstDayOfWeek = parent.Preferences.FirstDayOfWeek;
            _documentViewModel.IsCompanyRequiredForArchive = isCompanyRequiredForArchive;

            _exportStrategyName = exportStrategyName;
        }

        /// <summary>
        /// Order matters: the view model must be fully populated, and the flag possibly cleared,
        /// before the window is shown.
        /// </summary>
        public void Start()
        {
            PopulateStateAndViewModel();
            if (_showArchiveDialog)
            {
                ShowArchiveWindow();
            }

        }


        private void PopulateStateAndViewModel()
        {
            QueryInfo query = null;
            // A query is sent only when at least one of the four ids is positive; otherwise null
            // is passed. For example, ContactId 12 with the others at 0 gives a query with
            // ContactId 12 and zeros elsewhere.
            if (_soMailItem.DocumentInfo.ContactId > 0 ||
                _soMailItem.DocumentInfo.PersonId > 0 ||
                _soMailItem.DocumentInfo.SaleId > 0 ||
                _soMailItem.DocumentInfo.ProjectId > 0)
            {
                query = new QueryInfo
                {
                    ContactId = _soMailItem.DocumentInfo.ContactId,
                    PersonId = _soMailItem.DocumentInfo.PersonId,
                    SaleId = _soMailItem.DocumentInfo.SaleId,
                    ProjectId = _soMailItem.DocumentInfo.ProjectId
                };
            }

            var uniqueIdOfIncomingMail = string.Empty;

            // Outgoing mail sends an empty unique id; only incoming mail is identified by it.
            if (!_soMailItem.IsOutgoing)
            {
                uniqueIdOfIncomingMail = _soMailItem.UniqueID;
            }

            // Every later step reads from this state, so it must be fetched first.
            _state = _parent.Service.GetDocumentDialogState(_soMailItem.ArchiveInfo.Address, _soMailItem.ArchiveInfo.Name, uniqueIdOfIncomingMail, _soMailItem.IsOutgoing, _soMailItem.ExportedFileExtension, query);

            var docArchivedState = _state.ArchivedState;
            // An earlier archive does not block a new one. It only adds an informational
            // notification stating when and by whom the item was archived.
            if (docArchivedState.IsArchived)
            {
                var notification = new NotificationItem();
                if (IsMail)
                {
                    notification.Text = string.Format(Mail.ResourceStrings.ML_EMAIL_ALREADY_ARCHIVED_MESSAGE,
                        docArchivedState.ArchivedAt,
                        docArchivedState.ArchivedBy);
                }
                else
                {
                    notification.Text = string.Format(Mail.ResourceStrings.ML_ATTACHMENT_ALREADY_ARCHIVED_MESSAGE,
                        docArchivedState.ArchivedAt,
                        docArchivedState.ArchivedBy);
                }
                notification.Enabled = true;
                _documentViewModel.NotificationTop.Add(notification);
            }
            Log.Trace("Document archived state established.");

            // Plain document types are converted only when the Mdo list is null or empty and the
            // plain list has entries. Otherwise the Mdo list is used as is, even if it is empty.
            if (Collection.IsNullOrEmpty(_state.MdoDocumentTypes) && !Collection.IsNullOrEmpty(_state.DocumentTypes))
            {
                _documentViewModel.DocumentTypes = Converter.ToMdoItem(_state.DocumentTypes);
            }
            else
            {
                _documentViewModel.DocumentTypes = _state.MdoDocumentTypes;
            }
            _documentViewModel.VisibleForOptions = _state.VisibleFor;
            
            _documentViewModel.DocumentTypeSource = new GenericMdoListSource(_documentViewModel.DocumentTypes);
            Log.Trace("Available document-types established.");

            // This server default is only provisional: for mail, the preference-based defaults
            // further down can replace it.
            var selectedItem = Converter.ToMdoItem(_state.DefaultDocumentType);
            if (selectedItem != null) selectedItem.Name = selectedItem.Name.ToLocale();
            _documentViewModel.SelectedDocumentType = selectedItem;
            Log.Trace("Default document-type established.");

            _documentViewModel.Completed = true;
            // MinValue is treated as unset and replaced by the current time, which is also written
            // back to the item's DocumentInfo.
            if (_soMailItem.DocumentInfo.Date == DateTime.MinValue)
            {
                _soMailItem.DocumentInfo.Date = DateTime.Now;
            }
            _documentViewModel.DateCreatedValue = _soMailItem.DocumentInfo.Date;

            if (IsMail)
            {
                if (_soMailItem.IsOutgoing)
                {
                    _documentViewModel.WindowTitle = string.Format(Mail.ResourceStrings.ML_ARCHIVING_OUTGOING_DIALOG_TITLE, _soMailItem.DocumentInfo.Title, _soMailItem.ArchiveInfo.Address);
                }
                else
                {
                    _documentViewModel.WindowTitle = string.Format(Mail.ResourceStrings.ML_ARCHIVING_DIALOG_TITLE, _soMailItem.DocumentInfo.Title, _soMailItem.ArchiveInfo.Address);
                }
            }
            else
            {
                _documentViewModel.WindowTitle = Mail.ResourceStrings.ML_ARCHIVE_ATTACHMENT + " - " + Mail.ResourceStrings.ML_PRODUCT_NAME;
            }
            Log.Trace("Window-title established.");

            // Copies the options into a new list, then preselects the entry whose Id is "-1" and
            // relabels it with the all-items text. First throws if no entry has that Id.
            if (_documentViewModel.VisibleForOptions.Count > 0)
            {
                _documentViewModel.VisibleForOptions = _documentViewModel.VisibleForOptions.ToList();
                var selectViewMatch = _documentViewModel.VisibleForOptions.First(el => el.Id == "-1");
                selectViewMatch.Text = Mail.ResourceStrings.SR_ALL_ITEM;
                _documentViewModel.SelectedVisibleFor = selectViewMatch;
            }
            Log.Trace("Confidentiality established.");

            // With contextual hints disabled, the suggested sale and project are discarded, so
            // neither is preselected.
            if (!LocalPreferences.Instance.EnableContexualSaleAndProjectHints)
            {
                _state.Sale = null;
                _state.Project = null;
            }
            if (_state.Project != null)
            {
                _documentViewModel.SelectedProject = _state.Project;
            }
            Log.Trace("Associated project established.");

            if (_state.Sale != null)
            {
                _documentViewModel.SelectedSale = _state.Sale;
            }
            Log.Trace("Associated sale established.");

            // A non-zero preference id for the mail's direction overrides the server default
            // chosen above; zero keeps the server default. Attachments get their own help page
            // instead.
            if (IsMail)
            {
                if (_soMailItem.IsOutgoing && _parent.Preferences.DefaultOutgoingEmailTypeID != 0)
                {
                    _documentViewModel.SelectedDocumentType = MdoItemHelper.FindMdoItemById(
                        _documentViewModel.DocumentTypes,
                        MdoType.Association,
                        _parent.Preferences.DefaultOutgoingEmailTypeID);
                }
                else if (!_soMailItem.IsOutgoing && _parent.Preferences.DefaultIncomingEmailTypeID != 0)
                {
                    _documentViewModel.SelectedDocumentType = MdoItemHelper.FindMdoItemById(
                        _documentViewModel.DocumentTypes,
                        MdoType.Association,
                        _parent.Preferences.DefaultIncomingEmailTypeID);
                }
            }
            else
            {
                _documentViewModel.HelpPage = HelpPage.SelectAttachmentDialog;
            }
            Log.Trace("Selected document-type established.");

            // Shown only for Outlook messages larger than the threshold. The size is printed with
            // a " kb" suffix, so 2048 becomes "2048 kb".
            if (IsOutlookMail && _parent.Preferences.WarnAboutLargeAttachments &&
                _soMailItem.DocumentInfo.Size > _parent.Preferences.LargeAttachmentWarningTreshold)
            {
                _documentViewModel.NotificationBottom = new NotificationItem()
                {
                    Enabled = true,
                    Text = string.Format(Mail.ResourceStrings.ML_SIZE_OF_ATTACHMENTS_MESSAGE, (_soMailItem.DocumentInfo.Size.ToString() + " kb"))
                };
                
                // Each click toggles IncludeAttachments, and when a click turns it off the warning
                // is disabled.
                _documentViewModel.NotificationBottom.Click += (a, c) =>
                {
                    _documentViewModel.IncludeAttachments = !_documentViewModel.IncludeAttachments;
                    if (!_documentViewModel.IncludeAttachments) _documentViewModel.NotificationBottom.Enabled = false;
                };
            }
            Log.Trace("Email size-warning established.");

            // Check outlook object to display option to include attachments, outlook archive exported always includes attachments.
            _documentViewModel.IncludeAttachmentsVisible = IsOutlookMail;

            // can only delete if outlook and incoming mail
            _documentViewModel.CanRemoveFromInbox = IsOutlookMail && !_soMailItem.IsOutgoing;

            // Remove the option if it isn't relevant.
            _documentViewModel.RemoveFromInbox = _documentViewModel.CanRemoveFromInbox && _parent.Preferences.DeleteAfterArchive;
            Log.Trace("Enabled UI-elements established.");

            _documentViewModel.Subject = _soMailItem.DocumentInfo.Title;
            
            // Precedence is a resolved person, then a contact, then the list of matched persons.
            // More than one match hands control to the picker window; exactly one match fills
            // company and person directly.
            if (_state.Person != null)
            {
                _documentViewModel.SelectedPerson = _state.Person;
            }
            else if (_state.Contact != null)
            {
                _documentViewModel.SelectedContact = _state.Contact;
            }
            else
            {
                if (_state.Persons != null && _state.Persons.Count > 0)
                {
                    if (_state.Persons.Count > 1)
                    {
                        ShowMultipleEmailAddressDialog();
                    }
                    else
                    {
                        var companyAndPerson = CompanyAndPersonMatch.FromGetDocumentDialogStatePersons(_state.Persons.First());
                        IPersonContactHelper.UpdateCompanyAndPersonInViewModel(_documentViewModel, companyAndPerson);
                    }
                }
                else
                {
                    // With no match at all, a known sender address gives a notification that
                    // offers to save that address when clicked. Without an address, only a warning
                    // is shown.
                    if (!string.IsNullOrWhiteSpace(_soMailItem.ArchiveInfo.Address))
                    {
                        var notification = new NotificationItem()
                        {
                            Enabled = true,
                            Text = _soMailItem.IsOutgoing ? Mail.ResourceStrings.ML_EMAIL_NOT_RECOGNISED_OUTGOING : Mail.ResourceStrings.ML_EMAIL_NOT_RECOGNISED
                        };
                        // The notification stays enabled if saving returns false, so the user can
                        // click again.
                        notification.Click += (a, c) =>
                        {
                            var isSaved = _parent.SaveEmailToZenreTix(_soMailItem.ArchiveInfo, _documentViewModel);
                            notification.Enabled = !isSaved;
                        };

                        _documentViewModel.NotificationTop.Add(notification);
                    }
                    else
                    {
                        var notification = new NotificationItem
                        {
                            Enabled = true,
                            Text = Mail.ResourceStrings.ML_UNABLE_TO_READ_SENDER_EMAIL
                        };

                        _documentViewModel.NotificationTop.Add(notification);
                    }
                }
            }
            Log.Trace("Associated contacts and people established.");
        }


        /// <summary>
        /// Replaces the direct opening of the archive window: it suppresses the window in Start and
        /// opens it from the select command instead.
        /// </summary>
        private void ShowMultipleEmailAddressDialog()
        {
            _showArchiveDialog = false;

            var emailAddress = _soMailItem.ArchiveInfo.Address;
            var emailViewModel = new MultipleEmailAddressesViewModel();
            emailViewModel.Items = ViewMatch.GetFrom(_state.Persons);
            emailViewModel.Email = emailAddress;
            emailViewModel.ShowOther = true;

            var emailWindow = new MultipleEmailAddressesWindow(emailViewModel);

            // The picker's stored window settings are applied before it is shown and read back on
            // select.
            MultipleEmailAddressesSettings emailPrefs = LocalPreferences.Instance.MultipleEmailAddresses;
            emailPrefs.ApplyTo(emailViewModel, emailWindow);

            // Enabled only while an item is selected. It saves the picker settings, copies the
            // chosen company and person into the archive view model, hides the picker and then
            // opens the archive window.
            emailViewModel.SelectCustomerCommand = new DelegateCommand(o =>
            {
                emailPrefs.GetFrom(emailViewModel, emailWindow);

                if (emailViewModel.SelectedItem != null)
                {
                    var companyAndPerson = CompanyAndPersonMatch.FromViewMatch(emailViewModel.SelectedItem);
                    IPersonContactHelper.UpdateCompanyAndPersonInViewModel(_documentViewModel, companyAndPerson);
                }

                emailWindow.Hide();
                ShowArchiveWindow();
            }, obj =>
            {
                return emailViewModel.SelectedItem != null;
            });

            // Cancelling ends the whole sequence: the archive window is never shown and the item
            // is disposed.
            emailViewModel.CancelCommand = new DelegateCommand(o =>
            {

                emailWindow.Hide();
                _soMailItem.Dispose();
                _soMailItem = null;
            });

            DialogHelper.ShowAsChild(emailWindow, emailPrefs);
        }


        /// <summary>
        /// Wires the archive, cancel and close handlers, applies stored preferences, then shows the
        /// window as a child.
        /// </summary>
        private void ShowArchiveWindow()
        {
            var window = new ArchiveAsDocumentWindow(_parent.Service, _documentViewModel);
            Log.Trace("Archiving window created.");

            // Runs when the user archives. The mail is exported first, using the configured
            // strategy and the attachment choice, so that realFileName exists before the upload.
            // Any exception thrown before the upload starts is logged and shown, resets
            // ArchiveInProgress and is then rethrown to whatever raised DoArchive.
            _documentViewModel.DoArchive += () =>
            {
                try
                {
                    Log.Trace("DoArchive initiated.");
                    var realFileName = _soMailItem.ExportMail(_exportStrategyName, _documentViewModel.IncludeAttachments);
                    // Selections are copied only when set, so unset ones keep the ids the item
                    // arrived with. The ids are converted with Convert.ToInt32.
                    if(_documentViewModel.SelectedContact != null) _soMailItem.DocumentInfo.ContactId = Convert.ToInt32(_documentViewModel.SelectedContact.Id);
                    if (_documentViewModel.SelectedPerson != null) _soMailItem.DocumentInfo.PersonId = Convert.ToInt32(_documentViewModel.SelectedPerson.Id);
                    if (_documentViewModel.SelectedSale != null) _soMailItem.DocumentInfo.SaleId = Convert.ToInt32(_documentViewModel.SelectedSale.Id);
                    if (_documentViewModel.SelectedProject != null) _soMailItem.DocumentInfo.ProjectId = Convert.ToInt32(_documentViewModel.SelectedProject.Id);
                    _soMailItem.DocumentInfo.Title = _documentViewModel.Subject;
                    if(_documentViewModel.SelectedDocumentType != null) _soMailItem.DocumentInfo.TemplateId = _documentViewModel.SelectedDocumentType.Id;
                    _soMailItem.DocumentInfo.Date = _documentViewModel.DateCreatedValue;
                    _soMailItem.DocumentInfo.Completed = _documentViewModel.Completed;


                    // The upload reports progress and completion through events, which are
                    // attached before Start is called.
                    var fileUploader = new FileUploadHelper(_parent.Service, _soMailItem.DocumentInfo, realFileName, false);
                    fileUploader.DocInfo.VisibleFor = _documentViewModel.SelectedVisibleFor;

                    fileUploader.ProgressUpdated += (progress) =>
                        {
                            _documentViewModel.UploadProgress = progress;
                        };

                    // Runs on both outcomes. It clears ArchiveInProgress, then removes the
                    // exported file if it is an Outlook mail file that still exists; a failed
                    // delete is ignored.
                    fileUploader.ProgressCompleted += (progressState, ex) =>
                        {
                            _documentViewModel.ArchiveInProgress = false;

                            if (FilenameExtensionHelper.IsOutlookMail(realFileName) && System.IO.File.Exists(realFileName))
                            {
                                try
                                {
                                    System.IO.File.Delete(realFileName);
                                }
                                catch (Exception)
                                {
                                    // do nothing as this is an clean up step that can be done later
                                }
                            }


                            // On error the progress is reset and the window stays open for another
                            // try. The dialog and log entry appear only if the payload is an
                            // Exception.
                            if (progressState == FileUploadHelper.ProgressState.Error)
                            {
                                _documentViewModel.UploadProgress = 0;
                                var ex1 = ex as Exception;
                                if (ex1 != null)
                                {
                                    DialogHelper.ShowErrorDialog(Mail.ResourceStrings.ML_ERROR_UPLOAD_FAILED, true);
                                    Mail.Log.TraceError(Mail.ResourceStrings.ML_ERROR_UPLOAD_FAILED + " " + ex1);
                                }
                            }
                            else if (progressState == FileUploadHelper.ProgressState.Finished)
                            {
                                // On success the dialog settings are saved and the item is deleted
                                // from the inbox if requested. Only then is the window closed,
                                // because the Closed handler disposes and nulls _soMailItem.
                                LocalPreferences.Instance.ArchiveAsDocument.GetFrom(_documentViewModel, window);
                                if (_documentViewModel.RemoveFromInbox)
                                {
                                    _soMailItem.Delete();
                                }
                                window.Close();
                            }
                        };

                    fileUploader.Start();
                }
                catch (Exception ex)
                {
                    Log.TraceError("Error during archive.", ex);
                    DialogHelper.ShowErrorDialog(Mail.ResourceStrings.ML_ERROR_UPLOAD_FAILED, ex.Message, false);
                    _documentViewModel.ArchiveInProgress = false;
                    throw;
                }
            };
            Log.Trace("Archive-action established.");

            // The command's can-execute check is the view model's CanCancel.
            _documentViewModel.CancelCommand = new DelegateCommand(o =>
            {
                window.Close();
            }, _documentViewModel.CanCancel);

            ArchiveAsDocumentSettings prefs = LocalPreferences.Instance.ArchiveAsDocument;
            prefs.ApplyTo(_documentViewModel, window);
            Log.Trace("Stored preferences applied.");
            // Disposal on close covers both the success path and the cancel path.
            window.Closed += (sender, args) =>
            {
                _soMailItem.Dispose();
                _soMailItem = null;
            };

            Log.Trace("Present window.");
            DialogHelper.ShowAsChild(window, prefs);
        }
    }
}
