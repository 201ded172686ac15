using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.Detectors;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.Mdo;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Utils;
using ZenreTix.MailLink.Client.CS;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ZenreTix.MailLink.Utils.WellknownPath;
using System.Runtime.Versioning;
using ZenreTix.MailLink.Client.Restler;
using System.Threading;
using System.IO;
using ZenreTix.Mail;
using DocumentInfo = ZenreTix.Mail.DocumentInfo;
using ServiceConfiguration = ZenreTix.MailLink.Client.Detectors.ServiceConfiguration;


namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// Each construction overwrites the static instance, so CurrentMailLink points at the most
    /// recently created object; the instance holds the per-session state (service, factory, cached
    /// customer-service flags, login-cancel flag) that all dialog flows below share.
    /// </summary>
    public class MailLink
    {
        /// <summary>
        /// Payload for ServiceUpdated; OldService is null when the service is first created lazily
        /// by the Service getter or rebuilt after FactoryRequireReinit has already cleared the
        /// field.
        /// </summary>
        public class ServiceUpdatedArgs
        {
            public IMailLinkService5 OldService;
            public IMailLinkService5 NewService;
        }
        public delegate void ServiceUpdatedHandler(object sender, ServiceUpdatedArgs args);

        /// <summary>
        /// Set by the constructor and exposed as CurrentMailLink; nothing in this class resets it.
        /// </summary>
        private static MailLink _instance;
        /// <summary>
        /// Watches the site-info file; its OnChange event is wired to OnSiteInfoChange, which
        /// discards and rebuilds the service.
        /// </summary>
        private FileMonitor _siteInfoMonitor;
        /// <summary>
        /// True after a reinit request with DoFreeze. While set, SafeServiceExecute calls with
        /// allowRelogin show the frozen dialog instead of calling the server, and
        /// ShowPreferenceDialog refuses to open. A reinit without DoFreeze clears it.
        /// </summary>
        private bool _serviceIsFrozen;
        /// <summary>
        /// Creates services from its Site; that Site is also the persisted account configuration
        /// which HasCS, GetSiteUrl, LookupSender and the settings code read and write.
        /// </summary>
        private MailLinkFactory _factory;
        /// <summary>
        /// Tri-state cache for HasCS: null means not yet determined, so the getter keeps trying
        /// until some value has been stored.
        /// </summary>
        private bool? _hasCS;
        /// <summary>
        /// Backing field for Service; null means the next read of Service creates one. HasCSLicense
        /// and ArchiveRequest read this field directly, so they never trigger lazy creation.
        /// </summary>
        private IMailLinkService5 _service;
        /// <summary>
        /// Built lazily from Service by the Preferences getter; OnServiceUpdated replaces it only
        /// when it already exists.
        /// </summary>
        private UserPreferences _preferences;
        /// <summary>
        /// Tri-state cache for HasCSLicense; it stays null after a failed lookup, so the next call
        /// queries the server again.
        /// </summary>
        private bool? _hasCSLicense;

        /// <summary>
        /// Shared gate for SafeServiceExecute. It is set to true when a login is cancelled or a
        /// call fails hard, and reset to false after any successful executer. While it is true,
        /// calls made with allowRelogin false return their fallback value without contacting the
        /// server.
        /// </summary>
        public bool UserHasCancelledLogin { get; set; }
        /// <summary>
        /// Offered in the settings dialog as the list of archive strategies; starts as an empty
        /// array so binding never sees null.
        /// </summary>
        public string[] ExportStrategies { get; set; }
        /// <summary>
        /// True only while ShowPreferenceDialog runs; the finally block there resets it even when
        /// the dialog throws.
        /// </summary>
        public bool IsUpdatingPreferences { get; private set; }

        public static MailLink CurrentMailLink { get { return _instance; } }

        /// <summary>
        /// Replacing the factory does not touch the cached service; only a later reinit or Service
        /// assignment uses the new factory.
        /// </summary>
        public MailLinkFactory Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        /// <summary>
        /// Compared with EmailClient.Notes to disable remove-from-inbox, delete-after-archive and
        /// the attachment-size warning for that client.
        /// </summary>
        public EmailClient EmailClient { get; set; }

        /// <summary>
        /// Raised on first lazy creation of the service, on every Service assignment, and therefore
        /// after every reinit or account change.
        /// </summary>
        public event ServiceUpdatedHandler ServiceUpdated;

        /// <summary>
        /// Rebuilds UserPreferences against the new service before notifying listeners, so handlers
        /// that read Preferences see settings bound to NewService. If preferences were never read,
        /// nothing is built here; the lazy getter creates them on first use.
        /// </summary>
        protected void OnServiceUpdated(IMailLinkService5 oldService, IMailLinkService5 newService)
        {
            if (_preferences != null)
            {
                _preferences = new UserPreferences(newService);
            }
            if(ServiceUpdated != null)
            {
                ServiceUpdated(this, new ServiceUpdatedArgs
                {
                    OldService = oldService,
                    NewService = newService
                });
            }
        }

        public ICollection<ComponentInfo> AssemblyReferences { get; set; }

        /// <summary>
        /// This property is set by the main entrypoint of the mail client plugins,
        /// because some of the functionality implemented here is specific to the
        /// mail client software the plugin integrates with.
        /// </summary>
        public string MailClient { get; set; }

        /// <summary>
        /// This property is set by the main entrypoint of the mail client plugins,
        /// because some of the functionality implemented here is specific to the
        /// mail client software the plugin integrates with.
        /// </summary>
        public string MailClientVersion { get; set; }

        /// <summary>
        /// Answers whether the user has customer-service access and caches the answer in _hasCS. A
        /// stored CsURL on the factory's site counts as yes. Otherwise, when the service reports
        /// ready, the getter asks the server for the CSSoapTicketUrl configuration value.
        /// SafeServiceExecute runs here without relogin, so a refused or failed call caches false.
        /// Only an exception escaping IsReady or the wrapper leaves the cache empty, so that a
        /// later read tries again.
        /// </summary>
        public bool HasCS
        {
            get
            {
                if (_hasCS.HasValue)
                    return _hasCS.Value; // We already know (or have tried to find out) if this user has customer service

                // Relies on _factory being set, which the constructor guarantees; a null Site
                // skips this shortcut.
                if (_factory.Site != null && !string.IsNullOrEmpty(_factory.Site.CsURL))
                {
                    _hasCS = true;
                    return true; // We have customer service (assume this is correct)
                }

                // We had no value. Try to figure out of this user has customer service.
                try
                {
                    if (Service.IsReady())
                    {
                        _hasCS = SafeServiceExecute(() =>
                        {
                            var csUrl = Service.GetConfiguration("CSSoapTicketUrl");
                            if (string.IsNullOrEmpty(csUrl))
                            {
                                return false;
                            }

                            // Saving the URL into the site means later evaluations, even in a new
                            // session, succeed from the site without a server call.
                            this._factory.Site.CsURL = csUrl;
                            this._factory.Site.Save();

                            return true;
                        }, false);
                    }
                }
                catch (Exception)
                {
                }

                return _hasCS.HasValue ? _hasCS.Value : false; // We can't know if we have customer service without any further data.
            }
        }

        /// <summary>
        /// On first read, the mail client name and version are pushed into the factory, the service
        /// is built, and ServiceUpdated fires with a null old service. The setter raises the event
        /// on every assignment, even when the same instance is assigned again.
        /// </summary>
        public IMailLinkService5 Service
        {
            get
            {
                if (_service == null)
                {
                    // These must be set before GetMailLinkService so the service is created with
                    // the client identity that the plugin entry point supplied.
                    _factory.MailClientName = MailClient;
                    _factory.MailClientVersion = MailClientVersion;
                    _service = _factory.GetMailLinkService();

                    OnServiceUpdated(null, _service);
                }

                return _service;
            }
            set
            {
                var oldService = this._service;
                _service = value;

                OnServiceUpdated(oldService, _service);
            }
        }

        /// <summary>
        /// Created on first read for the current Service, so reading Preferences can itself trigger
        /// creation of the service.
        /// </summary>
        public UserPreferences Preferences
        {
            get
            {
                _preferences = _preferences ?? new UserPreferences(this.Service);
                return _preferences;
            }
            set
            {
                _preferences = value;
            }
        }

        /// <summary>
        /// Asks the server on every call; nothing is cached, so each feature-flag property below
        /// costs a service round trip.
        /// </summary>
        public MailLinkServerFeatures GetMailLinkServerFeatures()
        {
            return MailLinkServerFeatures.DecodeString(this.Service.GetServerFeatures());
        }

        /// <summary>
        /// SupportsBufferedTemplates switches email templates to the dedicated merge path in
        /// GetEmailTemplates, CreateEmailFromTemplate and CreateEmailFromTemplateWithoutDialog.
        /// </summary>
        public bool SupportsDedicatedEmailTemplates
        {
            get { return GetMailLinkServerFeatures().SupportsBufferedTemplates; }
        }

        /// <summary>
        /// Read by PopulateSettingsView to enable the invitations option.
        /// </summary>
        public bool SupportsAppointmentUpdates
        {
            get { return GetMailLinkServerFeatures().SupportsUpdatingAppointments; }
        }

        #region Constructors & Destructors
        /// <summary>
        /// Records this instance as CurrentMailLink, creates a fresh factory and subscribes to
        /// site-info changes. No service is contacted here; the service is built on the first use
        /// of Service.
        /// </summary>
        public MailLink()
        {
            Log.TraceError("ZenreTix MailLink starting. Build WebTools-2026.01.27-04. Version 13.1.61.0. Revision 61");
            Log.TraceStack();
            _instance = this;
            _hasCS = null;

            _serviceIsFrozen = false;
            _factory = new MailLinkFactory();
            UserHasCancelledLogin = false;

            // An empty array rather than null, so the settings dialog can bind to it before the
            // plugin supplies strategies.
            ExportStrategies = new string[] { };

            // Set up system change watcher
            _siteInfoMonitor = FileMonitor.SiteInfo;
            // From this point on, any change to the site-info file discards the current service
            // through OnSiteInfoChange.
            _siteInfoMonitor.OnChange += new FileChangedEventHandler(OnSiteInfoChange);
        }
        #endregion

        #region Service Handling
        /// <summary>
        /// A file change never freezes; it always asks for a full rebuild of the service.
        /// </summary>
        private void OnSiteInfoChange(object sender, FileChangedEventArgs args)
        {
            var eventArgs = new RequireRestartEventArgs();
            eventArgs.DoFreeze = false;
            FactoryRequireReinit(this, eventArgs);
        }

        /// <summary>
        /// Handles a reinit request. With DoFreeze it only marks the service frozen and keeps the
        /// current instance. Otherwise it disposes the current service when it implements
        /// IDisposable, logging and ignoring errors. It then clears the field and the frozen flag
        /// and builds a new service through ReinitializeService.
        /// </summary>
        private void FactoryRequireReinit(object o, RequireRestartEventArgs args)
        {
            if (args.DoFreeze)
            {
                _serviceIsFrozen = true;
                return;
            }

            if (_service != null && _service is IDisposable)
            {
                try
                {
                    (_service as IDisposable).Dispose();
                }
                catch (Exception e)
                {
                    Log.TraceError("Error during factory re-initialization!", e);
                }
            }

            // Cleared before rebuilding so that, if ReinitializeService throws, the next Service
            // read creates a service instead of reusing the disposed one.
            _service = null;
            _serviceIsFrozen = false;

            ReinitializeService();
        }

        /// <summary>
        /// ResetSite runs first so the factory rereads the account configuration. Assigning through
        /// the Service setter then raises ServiceUpdated, with the previous instance as OldService;
        /// that is null when called from FactoryRequireReinit, which has already cleared the field.
        /// </summary>
        public void ReinitializeService()
        {
            _factory.ResetSite();
            this.Service = _factory.GetMailLinkService();
        }
        #endregion

        #region Service methods

        /// <summary>
        /// Variant used by LookupSender: it shows the chooser without the extra option and hands
        /// the result, null on cancel, to SoProtocolTarget.GetFor.
        /// </summary>
        private SoProtocolTarget ShowMultipleEmailAddresses(string emailAddress, ICollection<Match> persons)
        {
            var result = this.ShowMultipleEmailAddresses(emailAddress, persons, false);
            return SoProtocolTarget.GetFor(result);
        }

        /// <summary>
        /// Shows the modal chooser for an address that matches several persons. It returns null
        /// when the user cancels. When the dialog closes without a selection, it returns a match
        /// built from a ViewMatch whose Id is "-1"; otherwise it returns the chosen item. Window
        /// preferences are stored back only after a confirmed close.
        /// </summary>
        private CompanyAndPersonMatch ShowMultipleEmailAddresses(string emailAddress, ICollection<Match> persons, bool showOther)
        {
            var vm = new MultipleEmailAddressesViewModel();
            vm.Items = ViewMatch.GetFrom(persons);
            vm.Email = emailAddress;
            vm.ShowOther = showOther;

            var prefs = LocalSettings.LocalPreferences.Instance.MultipleEmailAddresses;
            var wnd = new MultipleEmailAddressesWindow(vm);
            prefs.ApplyTo(vm, wnd);

            if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
            {
                return null;
            }

            prefs.GetFrom(vm, wnd);

            // The "-1" placeholder lets callers tell 'closed without choosing' apart from a
            // cancel, which returns null above.
            return vm.SelectedItem == null ? CompanyAndPersonMatch.FromViewMatch(new ViewMatch
            {
                Id = "-1"
            }) : CompanyAndPersonMatch.FromViewMatch(vm.SelectedItem);
        }

        /// <summary>
        /// Convenience overload. Direction comes from docInfo.Direction and the extension from the
        /// file name, e.g. "offer.msg" gives ".msg". hasExtensions is false, so the
        /// include-attachments option stays hidden, and no usage area is given, so nothing is
        /// reported.
        /// </summary>
        public bool ArchiveDocument<T>(DocumentInfo docInfo, ArchiveInfo archiveInfo, T originalObject, Func<T, bool, string> getFilename, Action<T> removeFromInbox)
        {
            var isOutgoing = docInfo.Direction == DocDirection.Outgoing;
            var fileExtension = System.IO.Path.GetExtension(docInfo.Filename);
            return ArchiveDocument(docInfo, archiveInfo, originalObject, getFilename, removeFromInbox, isOutgoing, fileExtension, false);
        }
        /// <summary>
        /// Shows the archive-as-document dialog and uploads the item when the user confirms. Server
        /// state for the sender decides the preselected type, person, company, project and sale.
        /// DoArchive calls getFilename to produce the file and uploads it through FileUploadHelper,
        /// which closes the dialog on success. Returns true only when the dialog closes positively.
        /// Returns false on cancel, when the multiple-person chooser is cancelled, or when
        /// SafeServiceExecute swallows an exception. docInfo is modified in place with the user's
        /// choices.
        /// </summary>
        public bool ArchiveDocument<T>(DocumentInfo docInfo, ArchiveInfo archiveInfo, T originalObject, Func<T, bool, string> getFilename, Action<T> removeFromInbox, bool isOutgoing, string fileExtension, bool hasExtensions, string usageArea = "")
        {
            return SafeServiceExecute(() =>
            {
                try
                {
                    // Lowercased once so both extension helpers and the dialog-state call see the
                    // same form, e.g. ".MSG" becomes ".msg".
                    fileExtension = fileExtension.ToLower();
                    var extIsOutlook = FilenameExtensionHelper.IsOutlookMail(fileExtension);
                    var extIsEmail = FilenameExtensionHelper.IsMail(fileExtension);

                    var vm = new ArchiveAsDocumentViewModel();
                    vm.FirstDayOfWeek = this.Preferences.FirstDayOfWeek;

                    // See if this is an attachment already archived:
                    QueryInfo qi = null;
                    // A positive link id means the item already carries CRM references, so they
                    // are sent as a query hint; with all four ids at zero or below, qi stays null.
                    if (docInfo.ContactId > 0 || docInfo.PersonId > 0 || docInfo.SaleId > 0 || docInfo.ProjectId > 0)
                    {
                        qi = new QueryInfo();
                        qi.ContactId = docInfo.ContactId;
                        qi.PersonId = docInfo.PersonId;
                        qi.SaleId = docInfo.SaleId;
                        qi.ProjectId = docInfo.ProjectId;
                    }

                    string foreignKey = string.Empty;

                    // Only incoming items pass their foreign key to the dialog-state lookup;
                    // outgoing ones use an empty key.
                    if (!isOutgoing)
                    {
                        foreignKey = docInfo.ForeignKey;
                    }

                    // The server combines address, display name, key, direction, extension and the
                    // optional query into one state object; everything preselected below comes
                    // from it.
                    var documentState = Service.GetDocumentDialogState(archiveInfo.Address, archiveInfo.Name, foreignKey, isOutgoing, fileExtension, qi);

                    // Clearing these on the state object means the association section below never
                    // preselects a project or sale while the option is off.
                    if (!LocalPreferences.Instance.EnableContexualSaleAndProjectHints)
                    {
                        //we dont want people to get sales or project based on an email
                        documentState.Sale = null;
                        documentState.Project = null;
                    }

                    var archiveState = documentState.ArchivedState;

                    // Adds a top notification naming when and by whom the item was archived; the
                    // dialog still opens afterwards.
                    if (archiveState.IsArchived)
                    {
                        var archivedItem = new NotificationItem();
                        if (extIsEmail)
                        {
                            archivedItem.Text = string.Format(ResourceStrings.ML_EMAIL_ALREADY_ARCHIVED_MESSAGE, archiveState.ArchivedAt, archiveState.ArchivedBy);
                        }
                        else
                        {
                            archivedItem.Text = string.Format(ResourceStrings.ML_ATTACHMENT_ALREADY_ARCHIVED_MESSAGE, archiveState.ArchivedAt, archiveState.ArchivedBy);
                        }
                        archivedItem.Enabled = true;
                        vm.NotificationTop.Add(archivedItem);
                    }

                    Log.Trace("Document archived state established.");

                    #region Prepare common
                    MdoItem defaultType;

                    // Prefers the server's MdoDocumentTypes. The legacy DocumentTypes list is
                    // converted only when the modern list is empty and the legacy one is not; if
                    // both are empty, the modern value is used as it is.
                    if (Collection.IsNullOrEmpty(documentState.MdoDocumentTypes) && !Collection.IsNullOrEmpty(documentState.DocumentTypes))
                    {
                        vm.DocumentTypes = Converter.ToMdoItem(documentState.DocumentTypes);
                    }
                    else
                    {
                        vm.DocumentTypes = documentState.MdoDocumentTypes;
                    }

                    // The raw options are stored first and copied to a list further down, once the
                    // default entry is relabelled.
                    vm.VisibleForOptions = documentState.VisibleFor;

                    vm.DocumentTypeSource = new GenericMdoListSource(vm.DocumentTypes);

                    Log.Trace("Available document-types established.");

                    // The server default is localised and selected here; for emails, a stored
                    // default type from Preferences can replace it in the type-selection section.
                    defaultType = Converter.ToMdoItem(documentState.DefaultDocumentType);

                    // Converter.ToMdoItem can yield null when the server sends no default;
                    // localisation is skipped then.
                    if (defaultType != null)
                    {
                        defaultType.Name = defaultType.Name.ToLocale();
                    }

                    vm.SelectedDocumentType = defaultType;

                    Log.Trace("Default document-type established.");

                    vm.Completed = true;

                    if (docInfo.Date == DateTime.MinValue) // we didnt get a date lets use one from user computer.
                    {
                        docInfo.Date = DateTime.Now;
                    }

                    vm.DateCreatedValue = docInfo.Date;

                    // Email titles include subject and address, with a separate format for
                    // outgoing mail; any other extension gets the generic attachment title.
                    if (extIsEmail)
                    {
                        if (isOutgoing)
                        {
                            vm.WindowTitle = string.Format(ResourceStrings.ML_ARCHIVING_OUTGOING_DIALOG_TITLE, docInfo.Title, archiveInfo.Address);
                        }
                        else
                        {
                            vm.WindowTitle = string.Format(ResourceStrings.ML_ARCHIVING_DIALOG_TITLE, docInfo.Title, archiveInfo.Address);
                        }
                    }
                    else
                    {
                        // Attachment titles carry no subject or address, only the fixed attachment
                        // text and product name.
                        vm.WindowTitle = ResourceStrings.ML_ARCHIVE_ATTACHMENT + @" - " + ResourceStrings.ML_PRODUCT_NAME;
                    }

                    Log.Trace("Window-title established.");

                    // Copies the options into a list before editing, so the relabelled "-1" entry
                    // is the one the dialog binds to. First throws when no "-1" entry exists, and
                    // SafeServiceExecute then reports that exception as an error.
                    if (vm.VisibleForOptions.Count > 0)
                    {
                        vm.VisibleForOptions = vm.VisibleForOptions.ToList();

                        var allItem = vm.VisibleForOptions.First(el => el.Id == "-1");
                        allItem.Text = ResourceStrings.SR_ALL_ITEM;
                        vm.SelectedVisibleFor = allItem;
                    }

                    Log.Trace("Confidentiality established.");
                    #endregion

                    #region Associations
                    // Preselection priority: a known person, then a known company, then the
                    // candidate persons. Only after those comes a notification, which either
                    // offers to register the address or says that the sender could not be read.
                    if (documentState.Person != null) // we know person return
                    {
                        vm.SelectedPerson = documentState.Person;
                    }
                    else if (documentState.Contact != null) // we know contact return
                    {
                        vm.SelectedContact = documentState.Contact;
                    }
                    else if (documentState.Persons != null && documentState.Persons.Count > 0) // we got persons with 
                    {
                        // Several candidates open the chooser with the extra option; cancelling it
                        // aborts the whole archive and returns false.
                        if (documentState.Persons.Count > 1)
                        {
                            var multipleModel = ShowMultipleEmailAddresses(archiveInfo.Address, documentState.Persons, true);
                            if (multipleModel == null)
                            {
                                return false;
                            }
                            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, multipleModel);
                        }
                        else
                        {
                            // A single candidate fills company and person without asking.
                            var personModel = CompanyAndPersonMatch.FromGetDocumentDialogStatePersons(documentState.Persons.First());
                            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, personModel);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(archiveInfo.Address))
                    {
                        var item = new NotificationItem()
                        {
                            Enabled = true,
                            Text = isOutgoing ? ResourceStrings.ML_EMAIL_NOT_RECOGNISED_OUTGOING : ResourceStrings.ML_EMAIL_NOT_RECOGNISED
                        };
                        // Clicking registers the unknown address through SaveEmailToZenreTix, with
                        // this view model as the target for the result. The notification is
                        // disabled once that returns true, and it stays clickable after a cancel.
                        item.Click += (a, c) =>
                        {
                            var result = SaveEmailToZenreTix(archiveInfo, vm);
                            item.Enabled = !result;
                        };
                        vm.NotificationTop.Add(item);
                    }
                    else
                    {
                        // No address at all: the notice is informational and has no click handler.
                        var item = new NotificationItem()
                        {
                            Enabled = true,
                            Text = ResourceStrings.ML_UNABLE_TO_READ_SENDER_EMAIL
                        };
                        vm.NotificationTop.Add(item);
                    }
                    Log.Trace("Associated contacts and people established.");

                    // Project and sale come only from the state, which is cleared earlier when
                    // contextual hints are off.
                    if (documentState.Project != null)
                    {
                        vm.SelectedProject = documentState.Project;
                    }
                    Log.Trace("Associated project established.");

                    if (documentState.Sale != null)
                    {
                        vm.SelectedSale = documentState.Sale;
                    }
                    Log.Trace("Associated sale established.");
                    #endregion

                    #region Select type
                    // For email, a non-zero stored default type overrides the server default; zero
                    // means no stored preference and keeps the server default.
                    if (extIsEmail)
                    {
                        if (isOutgoing)
                        {
                            if (Preferences.DefaultOutgoingEmailTypeID != 0)
                            {
                                vm.SelectedDocumentType = MdoItemHelper.FindMdoItemById(vm.DocumentTypes, MdoType.Doctype, Preferences.DefaultOutgoingEmailTypeID);
                            }
                        }
                        else
                        {
                            if (Preferences.DefaultIncomingEmailTypeID != 0)
                            {
                                vm.SelectedDocumentType = MdoItemHelper.FindMdoItemById(vm.DocumentTypes, MdoType.Doctype, Preferences.DefaultIncomingEmailTypeID);
                            }
                        }
                    }
                    else
                    {
                        // Attachments get the attachment help page instead; their type stays the
                        // server default.
                        vm.HelpPage = HelpPage.SelectAttachmentDialog;
                    }
                    Log.Trace("Selected document-type established.");
                    #endregion

                    #region Email-specific
                    // The warning appears only for mail-client message files, when the preference
                    // is on and docInfo.Size exceeds the stored threshold; ByteSizeHelper formats
                    // the size for the text.
                    if (extIsOutlook && Preferences.WarnAboutLargeAttachments && docInfo.Size > Preferences.LargeAttachmentWarningTreshold)
                    {
                        vm.NotificationBottom = new NotificationItem()
                        {
                            Enabled = true,
                            Text = string.Format(ResourceStrings.ML_SIZE_OF_ATTACHMENTS_MESSAGE, ByteSizeHelper.GetFileSizeText(docInfo.Size))
                        };

                        // Clicking toggles IncludeAttachments. Once attachments are excluded the
                        // notification is disabled, so a second click cannot turn them back on
                        // from here.
                        vm.NotificationBottom.Click += (a, c) =>
                        {
                            vm.IncludeAttachments = !vm.IncludeAttachments;
                            if (!vm.IncludeAttachments)
                            {
                                vm.NotificationBottom.Enabled = false;
                            }
                        };
                    }
                    Log.Trace("Email size-warning established.");

                    // Include-attachments is offered only for message files whose caller reports
                    // attachments. Removal from the inbox is offered only for incoming message
                    // files, and it is preselected from Preferences.DeleteAfterArchive.
                    vm.IncludeAttachmentsVisible = (extIsOutlook && hasExtensions);
                    vm.CanRemoveFromInbox = (extIsOutlook && !isOutgoing);
                    vm.RemoveFromInbox = vm.CanRemoveFromInbox && Preferences.DeleteAfterArchive;
                    Log.Trace("Enabled UI-elements established.");

                    // The subject is editable in the dialog; DoArchive copies the edited value
                    // back into docInfo.Title.
                    vm.Subject = docInfo.Title;
                    Log.Trace("Subject established.");
                    #endregion

                    #region DoArchive
                    // Runs when the view model raises DoArchive. With a null getFilename nothing
                    // is uploaded. Otherwise it first asks for the file with the current
                    // include-attachments choice. It then copies the selected ids, subject, type,
                    // date and completed flag into docInfo and starts an upload whose completion
                    // closes the dialog.
                    vm.DoArchive += () =>
                    {
                        try
                        {
                            Log.Trace("DoArchive initiated.");

                            if (getFilename != null)
                            {
                                // This path is what FileUploadHelper uploads; the completion
                                // handler later deletes it when it is a message file.
                                string realFileName = getFilename(originalObject, vm.IncludeAttachments);

                                if (vm.SelectedContact != null)
                                {
                                    // Ids are strings on the view model and are converted with
                                    // Convert.ToInt32; a non-numeric id throws into the catch
                                    // below. Entities left unselected keep the ids docInfo already
                                    // had.
                                    docInfo.ContactId = Convert.ToInt32(vm.SelectedContact.Id);
                                }

                                if (vm.SelectedPerson != null)
                                {
                                    docInfo.PersonId = Convert.ToInt32(vm.SelectedPerson.Id);
                                }

                                if (vm.SelectedSale != null)
                                {
                                    docInfo.SaleId = Convert.ToInt32(vm.SelectedSale.Id);
                                }

                                if (vm.SelectedProject != null)
                                {
                                    docInfo.ProjectId = Convert.ToInt32(vm.SelectedProject.Id);
                                }

                                // The edited subject replaces the original title before upload.
                                docInfo.Title = vm.Subject;

                                // Without a selected type, docInfo keeps its existing TemplateId.
                                if (vm.SelectedDocumentType != null)
                                {
                                    docInfo.TemplateId = vm.SelectedDocumentType.Id;
                                }

                                // The date the user sees, which defaulted to the item date or the
                                // current time, becomes the document date.
                                docInfo.Date = vm.DateCreatedValue;
                                docInfo.Completed = vm.Completed;

                                // The helper gets the current Service and the filled docInfo;
                                // visibility is set on the helper's copy right after construction.
                                var fileUploadHelper = new FileUploadHelper(Service, docInfo, realFileName, false);

                                fileUploadHelper.DocInfo.VisibleFor = vm.SelectedVisibleFor;

                                fileUploadHelper.ProgressUpdated += (progress) =>
                                {
                                    vm.UploadProgress = progress;
                                };

                                // Completion handler. It always ends the in-progress state and
                                // tries to delete a message-file export, ignoring delete errors.
                                // It then either reports the failure or closes the dialog as
                                // successful.
                                fileUploadHelper.ProgressCompleted += (progressState, ex) =>
                                {
                                    vm.ArchiveInProgress = false;

                                    //Clean up after 
                                    if (FilenameExtensionHelper.IsOutlookMail(realFileName) && File.Exists(realFileName))
                                    {
                                        try
                                        {
                                            File.Delete(realFileName);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                    //Handle the mess
                                    if (progressState == FileUploadHelper.ProgressState.Error)
                                    {
                                        // On error the progress bar is reset. The error dialog
                                        // appears only when the helper supplied an Exception;
                                        // otherwise the dialog simply stays open.
                                        vm.UploadProgress = 0;

                                        var err = ex as Exception;
                                        if (err != null)
                                        {
                                            DialogHelper.ShowErrorDialog(ResourceStrings.ML_ERROR_UPLOAD_FAILED, true);
                                            Log.TraceError(ResourceStrings.ML_ERROR_UPLOAD_FAILED + " " + err.ToString());
                                            return;
                                        }
                                    }
                                    else if (progressState == FileUploadHelper.ProgressState.Finished)
                                    {
                                        // Setting DialogResult closes the modal window with true,
                                        // which makes the method return true; inbox removal and
                                        // the Completed report happen only on this path.
                                        vm.DialogResult = true;
                                        if (vm.RemoveFromInbox)
                                        {
                                            removeFromInbox(originalObject); //Remove attachment from the inbox
                                        }

                                        if (!string.IsNullOrEmpty(usageArea))
                                        {
                                            ReportUsageData(usageArea, UsageResult.Completed);
                                        }
                                    }
                                };

                                // Start is the last step, after both handlers are attached, so no
                                // progress or completion event can be missed.
                                fileUploadHelper.Start();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logs, informs, clears the busy state and rethrows; what happens to
                            // the rethrown exception depends on whoever raised DoArchive.
                            Log.TraceError("Error during archive.", ex);
                            DialogHelper.ShowErrorDialog(ResourceStrings.ML_ERROR_UPLOAD_FAILED, ex.Message, false);
                            vm.ArchiveInProgress = false;
                            throw;
                        }
                    };

                    Log.Trace("Archive-action established.");
                    #endregion

                    vm.AttemptAutoArchive = LocalPreferences.Instance.ExperimentalAutoArchiveEmails;

                    // The window receives the service as well as the view model, so it can make
                    // its own lookups.
                    var window = new ArchiveAsDocumentWindow(Service, vm);

                    // Opened is reported only when a usage area was given, as are Cancelled,
                    // Completed and Failed in this method.
                    if (!string.IsNullOrEmpty(usageArea))
                    {
                        ReportUsageData(usageArea, UsageResult.Opened);
                    }

                    Log.Trace("Archiving window created.");

                    var serverFeatures = GetMailLinkServerFeatures();

                    // When the server lacks personize support, the dialog is marked as requiring a
                    // company before archiving.
                    vm.IsCompanyRequiredForArchive = !serverFeatures.SupportsPersonize;

                    // Stored window and view-model preferences are applied after all
                    // server-derived values, so they override the defaults set above.
                    var prefs = LocalPreferences.Instance.ArchiveAsDocument;
                    prefs.ApplyTo(vm, window);
                    Log.Trace("Stored preferences applied.");

                    Log.Trace("Present window and await user.");
                    // Blocks until the window closes and returns its nullable dialog result.
                    var result = DialogHelper.ShowAsModalChild(window, prefs);

                    Log.Trace("User-action completed.");

                    if (WasCancelled(result))
                    {
                        if (!string.IsNullOrEmpty(usageArea))
                        {
                            ReportUsageData(usageArea, UsageResult.Cancelled);
                        }

                        return false; // User cancelled the dialog
                    }

                    // Window size and view-model choices are saved only after a positive close.
                    prefs.GetFrom(vm, window);

                    return true;
                }
                catch (Exception)
                {
                    // Any exception during preparation is reported as Failed and rethrown, so
                    // SafeServiceExecute shows its error dialog and returns false.
                    if (!string.IsNullOrEmpty(usageArea))
                    {
                        ReportUsageData(usageArea, UsageResult.Failed);
                    }

                    throw;
                }
            }, true);
        }

        /// <summary>
        /// Archive path without the dialog built here. It runs ArchiveDocumentSequence with the
        /// chosen experimental strategy, asking it to auto-create companies and persons when the
        /// server lacks personize support. The wrapper's result is discarded, so failures surface
        /// only as SafeServiceExecute dialogs.
        /// </summary>
        public void ArchiveDocument(ISoMailItem soMailItem)
        {
            SafeServiceExecute(() =>
            {
                var serverFeatures = GetMailLinkServerFeatures();
                var autoCreateCompanyAndPersons = !serverFeatures.SupportsPersonize;
                // The sequence gets this MailLink, so it can use the same service, preferences and
                // dialogs.
                var sequence = new ArchiveDocumentSequence(this, soMailItem, autoCreateCompanyAndPersons, LocalPreferences.Instance.ExperimentalArchiveStrategy);
                sequence.Start();
                return true;
            }, true);
        }

        /// <summary>
        /// Task counterpart of ArchiveDocument. It builds the archive-as-task dialog from
        /// GetTaskDialogState, wires ArchiveCommand to ArchiveAsTask, and returns true only after a
        /// positive close. Unlike the document flow, it never checks for a known single person or
        /// company first, and it sets project and sale straight from the state, null included.
        /// </summary>
        public bool ArchiveTask<T>(TaskInfo taskInfo, ArchiveInfo archiveInfo, T originalObject, Action<T> removeFromInboxHandler)
        {
            return SafeServiceExecute(() =>
            {
                var vm = new ArchiveAsTaskViewModel();
                vm.FirstDayOfWeek = this.Preferences.FirstDayOfWeek;

                vm.Description = taskInfo.Description;

                // The foreign key is always passed here, whatever the direction.
                var dialogState = this.Service.GetTaskDialogState(archiveInfo.Address, archiveInfo.Name, taskInfo.ForeignKey);

                if (!LocalPreferences.Instance.EnableContexualSaleAndProjectHints)
                {
                    //we dont want people to get sales or project based on an email
                    dialogState.Sale = null;
                    dialogState.Project = null;
                }

                ICollection<MdoItem> taskTypes = null;

                // Same fallback as for document types: legacy TaskTypes are converted only when
                // MdoTaskTypes is empty and TaskTypes is not.
                if (Collection.IsNullOrEmpty(dialogState.MdoTaskTypes) && !Collection.IsNullOrEmpty(dialogState.TaskTypes))
                {
                    taskTypes = Converter.ToMdoItem(dialogState.TaskTypes);
                }
                else
                {
                    taskTypes = dialogState.MdoTaskTypes;
                }

                // The list source wraps the chosen types for the dialog's type picker.
                vm.TaskTypesSource = new GenericMdoListSource(taskTypes);

                var archivedState = dialogState.ArchivedState;

                // A missing ArchivedState is tolerated here and simply shows no notice.
                if (archivedState != null && archivedState.IsArchived)
                {
                    var item = new NotificationItem();
                    item.Text = string.Format(ResourceStrings.ML_EMAIL_ALREADY_ARCHIVED_MESSAGE, archivedState.ArchivedAt, archivedState.ArchivedBy);
                    item.Enabled = true;
                    vm.NotificationTop.Add(item);
                }

                if (dialogState.Persons != null && dialogState.Persons.Count > 0) // we got persons with 
                {
                    if (dialogState.Persons.Count == 1)
                    {
                        var personModel = CompanyAndPersonMatch.FromGetTaskDialogStatePersons(dialogState.Persons.First());
                        IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, personModel);
                    }
                    else
                    {
                        // Several candidates open the chooser; cancelling it aborts with false
                        // before any dialog is shown.
                        var multipleModel = ShowMultipleEmailAddresses(archiveInfo.Address, dialogState.Persons, true);
                        if (multipleModel == null)
                        {
                            return false;
                        }
                        IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, multipleModel);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(archiveInfo.Address))
                {
                    var item = new NotificationItem()
                    {
                        Enabled = true,
                        Text = ResourceStrings.ML_EMAIL_NOT_RECOGNISED
                    };
                    item.Click += (a, c) =>
                    {
                        var result = SaveEmailToZenreTix(archiveInfo, vm);
                        item.Enabled = !result;
                    };
                    vm.NotificationTop.Add(item);
                }
                else
                {
                    var item = new NotificationItem()
                    {
                        Enabled = true,
                        Text = ResourceStrings.ML_UNABLE_TO_READ_SENDER_EMAIL
                    };
                    vm.NotificationTop.Add(item);
                }

                // Assigned unconditionally, so a null in the state leaves the field empty.
                vm.SelectedProject = dialogState.Project;
                vm.SelectedSale = dialogState.Sale;

                vm.VisibleForOptions = dialogState.VisibleFor;

                // The "-1" entry is relabelled and preselected as in ArchiveDocument; First throws
                // if it is absent.
                if (dialogState.VisibleFor.Count > 0)
                {
                    vm.VisibleForOptions = vm.VisibleForOptions.ToList();

                    var allItem = vm.VisibleForOptions.First(el => el.Id == "-1");
                    allItem.Text = ResourceStrings.SR_ALL_ITEM;
                    vm.SelectedVisibleFor = allItem;
                }

                // First throws on an empty type list. A positive DefaultTaskId below replaces this
                // choice: an Id of "0" or "abc" keeps the first type, while "12" selects the
                // converted default.
                vm.SelectedTaskType = taskTypes.First(); // default value!

                if (dialogState.DefaultTaskId != null)
                {
                    var str = dialogState.DefaultTaskId.Id;
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        int id = 0;
                        if (Int32.TryParse(str, out id) && id > 0)
                        {
                            vm.SelectedTaskType = Converter.ToMdoItem(dialogState.DefaultTaskId);
                        }
                    }
                }

                // Prefills a rounded time and the list of selectable quarter-hour times.
                vm.TimeText = GetDefaultTimeText();
                vm.TimeTexts = GetDefaultTimeTexts();

                // Cancel only closes with false; the cancelled usage report comes from the dialog
                // result check below.
                vm.CancelCommand = new DelegateCommand(o => { vm.DialogResult = false; });
                // Saves the task and, on success, optionally removes the source item and closes
                // the dialog. ArchiveInProgress is cleared afterwards in both outcomes. Completed
                // is reported whenever ArchiveAsTask returns without throwing.
                vm.ArchiveCommand = new DelegateCommand(o =>
                {
                    try
                    {
                        vm.ArchiveInProgress = true;

                        if (this.ArchiveAsTask(vm, taskInfo))
                        {
                            if (vm.RemoveFromInbox)
                            {
                                removeFromInboxHandler(originalObject);
                            }

                            vm.DialogResult = true;
                        }

                        vm.ArchiveInProgress = false;

                        this.ReportUsageData("archivetask", UsageResult.Completed);
                    }
                    catch (Exception)
                    {
                        this.ReportUsageData("archivetask", UsageResult.Failed);
                        throw;
                    }
                }, vm.CanArchive);

                // Fetched again from the server, since feature flags are never cached.
                var serverFeatures = GetMailLinkServerFeatures();

                vm.IsCompanyRequiredForArchive = !serverFeatures.SupportsPersonize;

                var prefs = LocalPreferences.Instance.ArchiveAsTask;

                // For EmailClient.Notes the remove-from-inbox option is disabled and never
                // preselected.
                var isNotes = EmailClient == EmailClient.Notes;

                vm.CanRemoveFromInbox = !isNotes;

                vm.RemoveFromInbox = vm.CanRemoveFromInbox && Preferences.DeleteAfterArchive;

                // The window receives the service so its pickers can search the server.
                var wnd = new ArchiveAsTaskWindow(Service, vm);
                prefs.ApplyTo(vm, wnd);

                if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
                {
                    this.ReportUsageData("archivetask", UsageResult.Cancelled);
                    return false; // User cancelled the dialog
                }

                prefs.GetFrom(vm, wnd);

                return true;
            });
        }

        /// <summary>
        /// Rounds the current time up to the next half hour or full hour. At 10:20 the gap to :30
        /// is 10, giving 10:30. At 10:45 the gap is -15, so it adds 60-45=15 and gives 11:00. At
        /// exactly 10:30 the gap is 0, so it also moves to 11:00. Seconds are kept, and the current
        /// culture's short time pattern formats the result.
        /// </summary>
        private String GetDefaultTimeText()
        {
            var date = DateTime.Now;
            var quarterValue = (30 - date.Minute);
            DateTime newDate;
            if (quarterValue > 0)
            {
                newDate = date.AddMinutes(quarterValue);
            }
            else
            {
                var fullHourValue = 60 - date.Minute;
                newDate = date.AddMinutes(fullHourValue);
            }

            return newDate.ToShortTimeString();

        }

        /// <summary>
        /// Lists every quarter hour of today from midnight: 96 entries from 00:00 to 23:45, in
        /// short time format. DateTime arithmetic here ignores time-zone shifts, so the count is
        /// fixed.
        /// </summary>
        private String[] GetDefaultTimeTexts()
        {
            var startDate = DateTime.Today;
            var endDate = startDate.AddDays(1);
            List<String> collection = new List<string>();
            for (; startDate < endDate; startDate = startDate.AddMinutes(15))
            {
                collection.Add(startDate.ToShortTimeString());
            }

            return collection.ToArray();
        }


        /// <summary>
        /// Converts the dialog choices into ArchiveTaskData and sends them. Returns false without a
        /// message when TimeText is blank or unparseable, leaving the dialog open for correction.
        /// Returns false with an error dialog when the server returns null.
        /// </summary>
        private bool ArchiveAsTask(ArchiveAsTaskViewModel vm, TaskInfo taskInfo)
        {
            var data = new ArchiveTaskData();
            // The foreign key ties the task to the source item, as in the dialog-state lookup.
            data.ForeignKey = taskInfo.ForeignKey;

            if (vm.SelectedContact != null)
            {
                data.Contact = Convert.ToInt32(vm.SelectedContact.Id);
            }

            if (vm.SelectedPerson != null)
            {
                data.Person = Convert.ToInt32(vm.SelectedPerson.Id);
            }

            if (vm.SelectedProject != null)
            {
                data.Project = Convert.ToInt32(vm.SelectedProject.Id);
            }

            if (vm.SelectedSale != null)
            {
                data.Sale = Convert.ToInt32(vm.SelectedSale.Id);
            }

            if (vm.SelectedTaskType != null)
            {
                data.TaskId = vm.SelectedTaskType.Id;
            }

            // The selected visibility option is passed as it is; it may be null if the dialog had
            // no options.
            data.VisibleFor = vm.SelectedVisibleFor;

            data.Description = vm.Description;

            var date = vm.DoBy;

            // Both checks must pass: non-empty text after trimming, and text that
            // DateTime.TryParse accepts in the current culture.
            var isSelected = !string.IsNullOrEmpty(vm.TimeText.SafeTrim());
            DateTime time;
            var isValidTime = DateTime.TryParse(vm.TimeText, out time);

            if (!isSelected || !isValidTime)
            {
                return false;
            }

            // Keeps the day from DoBy and the time of day from the text: any DoBy day with
            // TimeText "14:30" yields that day at 14:30.
            var doDate = date.Date.Add(time.TimeOfDay);
            data.DoDate = doDate;
            data.Completed = vm.Completed;

            // The server answer decides success; only a non-null result counts.
            ArchiveTaskResult archiveTaskResult = Service.ArchiveTask(data);

            if (archiveTaskResult != null)
            {
                data.AppointmentId = archiveTaskResult.AppointmentId;
                return true;
            }

            DialogHelper.ShowErrorDialog(ResourceStrings.ML_ERROR_UPLOAD_FAILED, true);
            return false;
        }

        /// <summary>
        /// Registers an unknown sender. Servers with suggestion support get the suggestions dialog;
        /// otherwise the user confirms in a Yes/No box and the legacy create-or-update dialog
        /// follows. documentState, when not null, receives the chosen company and person.
        /// </summary>
        public bool SaveEmailToZenreTix(ArchiveInfo archiveInfo, IPersonContact documentState)
        {
            var serverFeatures = GetMailLinkServerFeatures();

            if (serverFeatures.SupportsSuggestions)
            {
                return CreateCompanyOrPersonWithSuggestions(archiveInfo.Address, archiveInfo.Name, documentState);
            }
            else
            {
                var result = MessageBox.Show(ResourceStrings.ML_EMAIL_NOT_RECOGNISED,
                    ResourceStrings.ML_PRODUCT_NAME,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.OK);

                // Short-circuit: the legacy dialog opens only after Yes.
                return result == MessageBoxResult.Yes && ArchivePerson_Legacy(archiveInfo, documentState);
            }
        }

        /// <summary>
        /// Legacy dialog for linking an address to a new or existing person. The server's contact
        /// state decides whether the form starts in create-new or update-existing mode. OK calls
        /// ArchivePerson(vm) and is enabled by CanArchivePerson. After a positive close, the
        /// selected company and person are copied to documentState.
        /// </summary>
        private bool ArchivePerson_Legacy(ArchiveInfo archiveInfo, IPersonContact documentState)
        {
            return SafeServiceExecute(() =>
            {
                try
                {
                    var address = archiveInfo.Address;
                    var name = archiveInfo.Name;

                    ContactDialogState contactState = null;
                    // The state carries the found company and person, the split name, salutation
                    // options and whether a middle name is used.
                    contactState = this.Service.GetContactDialogState(address, name);

                    CreateOrUpdateContactViewModel vm = new CreateOrUpdateContactViewModel
                    {
                        CreateNewContact = !contactState.IsContactFound,
                        UpdateExistingContact = contactState.IsContactFound,
                        NewPersonContact = contactState.Contact,
                        SelectedContact = contactState.Contact,
                        SelectedPerson = contactState.Person,
                        FirstName = contactState.FirstName,
                        MiddleName = contactState.MiddleName,
                        EnableMiddleName = contactState.IsMiddleNameEnabled,
                        LastName = contactState.LastName,
                        MrMsOptions = contactState.MrMrs,
                        Email = archiveInfo.Address,
                    };

                    // OK failures are reported as addmaillegacy Failed and rethrown to whatever
                    // invokes the command.
                    vm.OkCommand = new DelegateCommand(
                       (object o) =>
                       {
                           try
                           {
                               this.ArchivePerson(vm);
                           }
                           catch (Exception)
                           {
                               this.ReportUsageData("addmaillegacy", UsageResult.Failed);
                               throw;
                           }
                       },
                       (object o) =>
                       {
                           // Re-evaluated by the command as the form changes, so OK stays disabled
                           // until the required fields are valid.
                           return this.CanArchivePerson(vm);
                       }
                   );

                    vm.CancelCommand = new DelegateCommand(
                        (object o) =>
                        {
                            vm.DialogResult = false;
                        });

                    // Opens a nested create-company dialog whose result becomes the new person's
                    // company.
                    vm.CreateCompanyCommand = new DelegateCommand(_ => this.CreateCompanyHelper(vm));

                    var prefs = LocalPreferences.Instance.CreateOrUpdateContacts;
                    var wnd = new CreateOrUpdateContactWindow(this.Service, vm);

                    prefs.ApplyTo(vm, wnd);

                    if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
                    {
                        this.ReportUsageData("addmaillegacy", UsageResult.Cancelled);
                        return false; // User cancelled the dialog
                    }

                    prefs.GetFrom(vm, wnd);

                    // documentState is null when the call comes from LookupSender, so the
                    // copy-back is skipped there.
                    if (documentState != null)
                    {
                        documentState.SelectedContact = vm.SelectedContact;
                        documentState.SelectedPerson = vm.SelectedPerson;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    // Reports, logs and shows the message, then rethrows into SafeServiceExecute,
                    // which handles the exception again.
                    this.ReportUsageData("addmaillegacy", UsageResult.Failed);

                    Log.TraceError("Error creating new person.", e);
                    DialogHelper.ShowErrorDialog(e.Message, false);
                    throw;
                }
            });
        }

        /// <summary>
        /// Runs the create-company dialog on top of the legacy contact dialog. When the server
        /// reports permission problems, it shows the insufficient-rights message and opens nothing.
        /// On OK, CreateCompanyImpl stores the new company in originalVm.NewPersonContact. After a
        /// positive close, the new-contact option of the original dialog is turned off.
        /// </summary>
        private void CreateCompanyHelper(CreateOrUpdateContactViewModel originalVm)
        {
            var vm = new CreateCompanyViewModel();

            vm.CancelCommand = new DelegateCommand(_ => vm.DialogResult = false);
            vm.OkCommand = new DelegateCommand(_ => this.CreateCompanyImpl(vm, originalVm), _ => this.CanCreateCompany(vm));

            // The state supplies the lists and defaults for our contacts, businesses, categories
            // and countries.
            var response = this.Service.GetCompanyDialogState();

            if (response.HasPermissionProblems)
            {
                PresentPermissionProblemDialog();
                return;
            }

            vm.OurContacts = response.OurContacts;
            vm.Businesses = response.Businesses.ToLocale();
            vm.Categories = response.Categories.ToLocale();
            vm.Countries = response.Countries.ToLocale();

            // Each list preselects the server default, falling back to its first entry (see
            // SetSelected).
            this.SetSelected(vm.OurContacts, response.DefaultContact, v => vm.SelectedOurContact = v);
            this.SetSelected(vm.Businesses, response.DefaultBusiness, v => vm.SelectedBusiness = v);
            this.SetSelected(vm.Categories, response.DefaultCategory, v => vm.SelectedCategory = v);
            this.SetSelected(vm.Countries, response.DefaultCountry, v => vm.SelectedCountry = v);

            var prefs = LocalPreferences.Instance.CreateCompany;
            var wnd = new CreateCompanyWindow(vm);
            prefs.ApplyTo(vm, wnd);

            if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
            {
                return; // User cancelled the dialog
            }

            prefs.GetFrom(vm, wnd);

            // The created company is already set as NewPersonContact, so the original form no
            // longer offers picking one.
            originalVm.EnableNewContact = false;
        }

        /// <summary>
        /// Calls setter with the item whose string Id equals id, with the first item when none
        /// matches, or with null when the collection is empty. A null collection leaves the
        /// selection untouched. For ids "3" and "7", id 7 selects "7" and id 9 selects "3".
        /// </summary>
        public void SetSelected(ICollection<Match> collection, int id, Action<Match> setter)
        {
            if (collection == null)
                return;

            // Ids are compared as strings, so id 7 matches "7" but not "07".
            var match = collection.Where(v => v.Id == id.ToString()).FirstOrDefault();
            if (match != null)
            {
                setter(match);
            }
            else
            {
                setter(collection.FirstOrDefault());
            }
        }

        /// <summary>
        /// Name, business, category and country are required; our-contact is required only when the
        /// list offers any entries.
        /// </summary>
        private bool CanCreateCompany(CreateCompanyViewModel vm)
        {
            if (string.IsNullOrEmpty(vm.CompanyName.SafeTrim()))
                return false;

            if (vm.SelectedBusiness == null)
                return false;

            if (vm.SelectedCategory == null)
                return false;

            if (vm.SelectedOurContact == null && !vm.OurContacts.IsNullOrEmpty())
                return false;

            if (vm.SelectedCountry == null)
                return false;

            return true;
        }

        /// <summary>
        /// Ids are parsed with int.Parse, so this relies on CanCreateCompany having ensured the
        /// selections exist; a missing our-contact becomes 0 through ParseSelectedId. Exceptions
        /// are logged, shown and rethrown.
        /// </summary>
        private void CreateCompanyImpl(CreateCompanyViewModel vm, CreateOrUpdateContactViewModel originalVm)
        {
            try
            {
                CompanyInfo companyInfo = new CompanyInfo();
                companyInfo.CompanyName = vm.CompanyName;
                companyInfo.Department = vm.Department;
                companyInfo.CategoryId = int.Parse(vm.SelectedCategory.Id);
                companyInfo.BusinessId = int.Parse(vm.SelectedBusiness.Id);
                companyInfo.CountryId = int.Parse(vm.SelectedCountry.Id);
                companyInfo.OurContactId = ParseSelectedId(vm.SelectedOurContact);


                // The returned match describes the new company and is what the outer dialog uses
                // as the company.
                Match match = this.Service.CreateNewCompany(companyInfo);

                originalVm.NewPersonContact = match;

                vm.DialogResult = true;
            }
            catch (Exception e)
            {
                Log.TraceError("Error creating new company.", e);
                DialogHelper.ShowErrorDialog(e.Message, false);
                throw;
            }
        }

        /// <summary>
        /// Null means no selection and maps to 0; otherwise the Id must be an integer string.
        /// </summary>
        private int ParseSelectedId(Match item)
        {
            if (item == null)
                return 0;

            return int.Parse(item.Id);
        }

        /// <summary>
        /// In create mode, a new person (PersonID 0) is added under NewPersonContact with the
        /// names, salutation, title, phones and email from the form. In update mode, only the email
        /// and its primary flag are set on the selected person and company. The returned match
        /// becomes the selected person, and its parent fields become the selected company.
        /// </summary>
        private void ArchivePerson(CreateOrUpdateContactViewModel vm)
        {
            var info = new PersonUpdateInfo();
            if (vm.CreateNewContact)
            {
                info.PersonID = 0; // New person
                info.ContactID = int.Parse(vm.NewPersonContact.Id); // Set the id of the contact we do NOT know about person
                info.FirstName = vm.FirstName;
                info.MiddleName = vm.MiddleName;
                info.LastName = vm.LastName;
                info.MrMs = vm.MrMs;
                info.Title = vm.Title;
                info.DirectPhone = vm.DirectPhone;
                info.MobilePhone = vm.MobilePhone;
                info.Email = vm.Email;
            }
            else
            {
                info.PersonID = int.Parse(vm.SelectedPerson.Id); // Person we know or selected from company
                info.ContactID = int.Parse(vm.SelectedContact.Id); // Company we know or selected from search
                info.Email = vm.Email; // Set the email
                info.SetAsPrimaryEmail = vm.SetAsPrimaryEmail; // Set or reset primary email
            }

            // Get the user who sent the email.
            // When we get postback update the SelectedPerson and SelectedContact
            Match result = this.Service.UpdatePersonInfo(info);
            // A permission sentinel in the result closes the dialog with false after the
            // insufficient-rights message, leaving selections unchanged.
            if (IsPersmissionProblem(result))
            {
                PresentPermissionProblemDialog();
                vm.DialogResult = false;
                return;
            }

            // The server's answer replaces the form's selection, so the caller reads the actual
            // saved person and company.
            vm.SelectedPerson = result;
            vm.SelectedContact = new Match()
            {
                Id = result.ParentId,
                DisplayValue = result.ParentText,
                Text = result.ParentText
            };

            vm.DialogResult = true;
        }

        private void PresentPermissionProblemDialog()
        {
            DialogHelper.ShowErrorDialog(ResourceStrings.ML_INSUFFICIENT_RIGHTS, false);
        }

        /// <summary>
        /// Enables OK. Ids equal to "0" count as no selection.
        /// </summary>
        private bool CanArchivePerson(CreateOrUpdateContactViewModel source)
        {
            var model = source;
            if (model == null)
            {
                return false;
            }

            // if focus is still in the text boxes
            // and focus is then moved to a button
            // the bound properties might still not have been updated,
            // so we useextra non-empty length-checks

            if (model.CreateNewContact)
            {
                return
                    model.NewPersonContact != null && model.NewPersonContact.Id != "0" &&
                    !string.IsNullOrEmpty(model.FirstName) &&
                    !string.IsNullOrEmpty(model.LastName) &&
                    !string.IsNullOrEmpty(model.Email);
            }

            return
                model.SelectedContact != null && model.SelectedContact.Id != "0" &&
                model.SelectedPerson != null && model.SelectedPerson.Id != "0";
        }

        /// <summary>
        /// Maps IPersonInfo to a PersonUpdateInfo, taking the first email, direct phone and mobile
        /// number (null when a list is empty) and leaving the primary email flag false. Returns
        /// true only when the server returns a match whose ParentId is not the permission sentinel.
        /// Only ParentId is checked here, while IsPersmissionProblem also checks the Id.
        /// </summary>
        public bool ArchivePerson(IPersonInfo personInfo)
        {
            return SafeServiceExecute(() =>
            {
                var info = personInfo;
                var model = new PersonUpdateInfo()
                {
                    PersonID = info.PersonId,
                    ContactID = info.ContactId,
                    FirstName = info.FirstName,
                    MiddleName = info.MiddleName,
                    LastName = info.LastName,
                    Title = info.Title,
                    MrMs = info.Salutation,
                    Email = info.EMails.FirstOrDefault(),
                    SetAsPrimaryEmail = false,
                    DirectPhone = info.DirectPhoneNumbers.FirstOrDefault(),
                    MobilePhone = info.MobileNumbers.FirstOrDefault()
                };

                var match = this.Service.UpdatePersonInfo(model);

                return match != null && match.ParentId != "-100001";
            }, true);
        }

        public bool CreateCompanyOrPersonWithSuggestions(string senderEmail, string senderName, IPersonContact documentDialogState)
        {
            return SafeServiceExecute(() =>
            {
                // Suggestions come from the server for the address and name; the dialog shows them
                // as candidates.
                var matches = this.Service.GetCompanyOrPersonSuggestions(senderEmail, senderName);

                var viewModel = new AddEmailSuggestionsViewModel();
                viewModel.EmailAddress = senderEmail;
                viewModel.Candidates = ViewMatch.GetFrom(matches);

                // The window needs IMailLinkService4; the cast throws when the service does not
                // implement it, and the wrapper then returns false.
                var view = new AddEmailSuggestionsWindow((IMailLinkService4)this.Service, viewModel);

                var prefs = LocalPreferences.Instance.AddEmailSuggestions;
                prefs.ApplyTo(viewModel, view);

                var result = DialogHelper.ShowAsModalChild(view, prefs);

                // A closed window with no result counts as cancel, like false.
                if (result == null || result == false)
                {
                    this.ReportUsageData("emailsuggestions", UsageResult.Cancelled);
                    return false; // User cancelled the dialog
                }

                prefs.GetFrom(viewModel, view);

                // Both choices continue in a second dialog: a new entry starts from ids 0 and 0,
                // an existing one from the selected candidate's person and company ids.
                if (viewModel.CreateNewClicked)
                {
                    return this.CreateOrUpdatePersonAndOrCompany(senderEmail, senderName, 0, 0, documentDialogState);
                }
                else if (viewModel.ExistingSelected)
                {
                    var info = viewModel.SelectedExistingCompanyOrPerson;
                    return this.CreateOrUpdatePersonAndOrCompany(senderEmail, senderName, info.PersonId, info.CompanyId, documentDialogState);
                }

                // A dialog that closes positively with neither choice ends here;
                // SafeServiceExecute turns the exception into an error dialog and false.
                throw new InvalidOperationException("Dialog exited without signalling further action");
            }, true);
        }

        /// <summary>
        /// Shows the create-or-update dialog seeded from the server state for the given person and
        /// company (0 meaning none). OK saves through SaveEmailToZenreTixImpl. On a non-null result
        /// it pushes the saved company and person into documentDialogState and closes. Returns true
        /// only after a positive close.
        /// </summary>
        public bool CreateOrUpdatePersonAndOrCompany(string senderEmail, string senderName, int personId, int companyId, IPersonContact documentDialogState)
        {
            return SafeServiceExecute(() =>
            {
                // The cast to IMailLinkService3 throws when the service lacks that interface; the
                // wrapper then returns false.
                var state = ((IMailLinkService3)Service).GetCreateCompanyOrPersonDialogState(senderEmail, senderName, personId, companyId);

                CreateOrUpdatePersonAndOrCompanyViewModel vm = new CreateOrUpdatePersonAndOrCompanyViewModel();
                this.PopulateViewModelFromState(state, vm);
                vm.SenderEmail = senderEmail;

                // Falls back to the sender's address when the state carried no stored email for
                // the person.
                vm.EmailAddress = vm.EmailAddress ?? vm.SenderEmail;

                // When the user picks another company, this reloads the defaults for that company;
                // ids that do not parse to a positive integer leave the form unchanged.
                vm.UpdatedCommand = new DelegateCommand(_ =>
                {
                    int empty;
                    int.TryParse(vm.Company.Id, out empty);
                    if (empty <= 0)
                        return;

                    // The reload keeps the original person id and only swaps the company id.
                    var updatedState = ((IMailLinkService3)Service).GetCreateCompanyOrPersonDialogState(senderEmail, senderName, personId, empty);
                    SetSelectedCreateOrUpdatePersonOrCompanyViewModel(updatedState, vm);
                }
                );

                // Called with empty address and name only to obtain the salutation list.
                var contactState = this.Service.GetContactDialogState("", "");
                vm.MrMsOptions = contactState.MrMrs;

                vm.OkCommand = new DelegateCommand(_ =>
                {
                    try
                    {
                        // The original ids are passed along; SaveEmailToZenreTixImpl decides which
                        // create or update path to take.
                        var dialogResult = this.SaveEmailToZenreTixImpl(senderEmail, senderName, personId, companyId, vm);

                        if (dialogResult != null)
                        {
                            // The saved match is converted so that company and person can be
                            // filled into the caller's view model together.
                            CompanyAndPersonMatch result = CompanyAndPersonMatch.FromSaveEmailToZenreTixImpl(dialogResult);
                            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(documentDialogState, result);

                            vm.DialogResult = true;
                        }

                        // Completed is reported even when the save returned null, e.g. after a
                        // permission problem.
                        this.ReportUsageData("emaildetails", UsageResult.Completed);
                    }
                    catch (Exception)
                    {
                        this.ReportUsageData("emaildetails", UsageResult.Failed);
                        throw;
                    }
                }, _ => vm.CanSaveEmail());

                var prefs = LocalPreferences.Instance.CreateOrUpdatePersonAndOrCompany;
                var window = new CreateOrUpdatePersonAndOrCompanyWindow(this.Service, vm);
                prefs.ApplyTo(vm, window);
                // The result is nullable; null and false both count as cancel below.
                var saved = DialogHelper.ShowAsModalChild(window, prefs);

                if (saved == null || saved == false)
                {
                    this.ReportUsageData("emaildetails", UsageResult.Cancelled);
                    return false; // User cancelled the dialog
                }

                prefs.GetFrom(vm, window);

                return true;
            }, true);
        }

        /// <summary>
        /// Copies server state into the view model. The primary-email choice is offered only when
        /// the person is not editable and already has addresses; SetAsPrimaryEmail starts as true.
        /// An existing company (non-zero id) becomes a Match, while no company opens the company
        /// details for editing and locks the department. A company is required unless the server
        /// supports standalone-contact personize.
        /// </summary>
        public void PopulateViewModelFromState(CreateCompanyOrPersonDialogState state, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            // A null address list is treated as empty, so FirstOrDefault yields null and
            // CanSetAsPrimary is false.
            var personEmails = state.PersonEmailAddresses ?? new string[] { };

            vm.IsMiddleNameEnabled = state.IsMiddleNameEnabled;
            vm.PersonId = state.PersonId;
            vm.FirstName = state.PersonFirstName;
            vm.MiddleName = state.PersonMiddleName;
            vm.LastName = state.PersonLastName;
            vm.EmailAddress = personEmails.FirstOrDefault();
            vm.CanEditPerson = state.CanEditPerson;
            vm.SetAsPrimaryEmail = true;
            vm.CanSetAsPrimary = !vm.CanEditPerson && personEmails.Length != 0;

            if (state.CompanyId != 0)
            {
                vm.Company = new Match { Id = state.CompanyId.ToString(), Text = state.CompanyName, DisplayValue = state.CompanyName };
                vm.CompanyDepartment = state.CompanyDepartment;
            }
            else
            {
                vm.CanEditCompanyDetails = true;
                vm.CanEditCompanyDepartment = false;
            }

            vm.CanEditCompany = state.CanEditCompany;

            var serverFeatures = GetMailLinkServerFeatures();
            // This feature check is a separate server round trip from the state call above.
            vm.IsCompanyRequired = !serverFeatures.SupportsPersonizeWithStandAloneContacts;

            vm.Businesses = state.Businesses.ToLocale();
            vm.Categories = state.Categories.ToLocale();
            vm.Countries = state.Countries.ToLocale();
            vm.OurContacts = state.OurContacts;

            SetSelectedCreateOrUpdatePersonOrCompanyViewModel(state, vm);
        }

        /// <summary>
        /// Refreshes the department, company name and the four default selections from a state. The
        /// company-changed command also calls it, so it overwrites earlier selections with the new
        /// company's defaults.
        /// </summary>
        private void SetSelectedCreateOrUpdatePersonOrCompanyViewModel(CreateCompanyOrPersonDialogState state, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            vm.CompanyDepartment = state.CompanyDepartment; // in case the user changed company or is doing a new LookupSender

            if (vm != null && vm.Company != null)
            {
                vm.Company.Text = state.CompanyName;
            }

            this.SetSelected(vm.OurContacts, state.DefaultContact, v => vm.SelectedOurContact = v);
            this.SetSelected(vm.Businesses, state.DefaultBusiness, v => vm.SelectedBusiness = v);
            this.SetSelected(vm.Categories, state.DefaultCategory, v => vm.SelectedCategory = v);
            this.SetSelected(vm.Countries, state.DefaultCountry, v => vm.SelectedCountry = v);
        }

        /// <summary>
        /// Chooses how to save. An existing person (vm.PersonId not 0) only gets the email added.
        /// Otherwise a known company id, from the parameter or the selected CompanyAndPersonMatch,
        /// gets a new person. A typed company without an id is created first, and with no company
        /// an orphan person is created with categories. For example, companyId 0 and a selected
        /// company whose CompanyId is 42 takes the second path with 42. Returns null when the
        /// wrapper catches an exception.
        /// </summary>
        private Match SaveEmailToZenreTixImpl(string senderEmail, string senderName, int personId, int companyId, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            return SafeServiceExecute(() =>
            {
                // Tested on the view model's PersonId, which PopulateViewModelFromState copied
                // from the server state.
                if (vm.PersonId != 0)
                {
                    // Person id was initialized and non-0, so add the email address to an existing person
                    return SaveEmailToZenreTixImpl_AddEmailToExistingPerson(senderEmail, personId, companyId, vm);
                }

                if (companyId == 0 && vm.Company != null)
                {
                    // Requires vm.Company to be a CompanyAndPersonMatch; with a plain Match the
                    // cast throws and the wrapper returns null.
                    companyId = ((CompanyAndPersonMatch)vm.Company).CompanyId;
                }

                if (companyId != 0)
                {
                    // Company id was initialized and non-0, so create a new person on an existing company
                    return SaveEmailToZenreTixImpl_AddNewPersonToExistingCompany(senderEmail, companyId, vm);
                }

                // Reached only with companyId 0, so a selected company here has no id yet and must
                // be created.
                if (vm.Company != null)
                {
                    return SaveEmailToZenreTixImpl_CreateNewCompanyAndPerson(senderEmail, out companyId, vm);
                }

                // No company at all: the person is created together with its category data.
                return SaveEmailToZenreTixImpl_CreateOrphan(senderEmail, companyId, vm);
            }, null, true);
        }

        /// <summary>
        /// Adds senderEmail to an existing person under the given company, applying the form's
        /// primary-email choice; the result is returned without a permission check.
        /// </summary>
        private Match SaveEmailToZenreTixImpl_AddEmailToExistingPerson(string senderEmail, int personId, int companyId, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            var info = new PersonUpdateInfo()
            {
                PersonID = personId,
                ContactID = companyId,
                Email = senderEmail,
                SetAsPrimaryEmail = vm.SetAsPrimaryEmail
            };
            return Service.UpdatePersonInfo(info);
        }

        /// <summary>
        /// Creates a person with PersonID 0 under companyId; a permission sentinel yields null
        /// after the rights message.
        /// </summary>
        private Match SaveEmailToZenreTixImpl_AddNewPersonToExistingCompany(string senderEmail, int companyId, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            var personInfo = new PersonUpdateInfo();
            personInfo.PersonID = 0; // New person
            personInfo.ContactID = companyId;  //ContactId we know or already created
            personInfo.FirstName = vm.FirstName;
            personInfo.MiddleName = vm.MiddleName;
            personInfo.LastName = vm.LastName;
            personInfo.Email = senderEmail;
            personInfo.Title = vm.Title;
            personInfo.MrMs = vm.SelectedMrMsOption;
            personInfo.MobilePhone = vm.MobilePhone;
            var dialogResult = Service.UpdatePersonInfo(personInfo);

            if (IsPersmissionProblem(dialogResult))
            {
                PresentPermissionProblemDialog();
                return null;
            }

            return dialogResult;
        }

        /// <summary>
        /// Makes two server calls: the company is created first, and its id, parsed from the
        /// returned match, goes to the out parameter and to the person. If the person call hits a
        /// permission problem, the company already exists.
        /// </summary>
        private Match SaveEmailToZenreTixImpl_CreateNewCompanyAndPerson(string senderEmail, out int companyId, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            var companyInfo = new CompanyInfo();
            companyInfo.CompanyName = vm.Company.Text;
            companyInfo.Department = vm.CompanyDepartment;
            companyInfo.CategoryId = int.Parse(vm.SelectedCategory.Id);
            companyInfo.BusinessId = int.Parse(vm.SelectedBusiness.Id);
            companyInfo.CountryId = int.Parse(vm.SelectedCountry.Id);
            companyInfo.OurContactId = ParseSelectedId(vm.SelectedOurContact);

            var match = Service.CreateNewCompany(companyInfo);
            // int.Parse throws if the created company's Id is not numeric, before the person is
            // created.
            companyId = int.Parse(match.Id);

            // Create new person on new company
            var personInfo = new PersonUpdateInfo();
            personInfo.PersonID = 0; // New person
            personInfo.ContactID = companyId; // ContactId we know or already created
            personInfo.FirstName = vm.FirstName;
            personInfo.MiddleName = vm.MiddleName;
            personInfo.LastName = vm.LastName;
            personInfo.Email = senderEmail;
            personInfo.Title = vm.Title;
            personInfo.MrMs = vm.SelectedMrMsOption;
            personInfo.MobilePhone = vm.MobilePhone;
            var dialogResult = Service.UpdatePersonInfo(personInfo);

            if (IsPersmissionProblem(dialogResult))
            {
                PresentPermissionProblemDialog();
                return null;
            }

            return dialogResult;
        }

        /// <summary>
        /// Creates a person without a chosen company, sending category, business, country and
        /// our-contact along with the person; companyId is always 0 on this path.
        /// </summary>
        private Match SaveEmailToZenreTixImpl_CreateOrphan(string senderEmail, int companyId, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            var personInfo = new PersonWithCategoriesInfo();
            personInfo.PersonID = 0; // New person
            personInfo.ContactID = companyId; // company id (or 0, auto-create)
            personInfo.FirstName = vm.FirstName;
            personInfo.MiddleName = vm.MiddleName;
            personInfo.LastName = vm.LastName;

            // The email is the lookup key. Use the updated value from the dialog
            personInfo.Email = senderEmail;

            personInfo.Title = vm.Title; // The drop-down will lookup new titles within the MrMs and Title fields
            personInfo.MrMs = vm.SelectedMrMsOption; // The drop-down will lookup new salutations within the MrMs and Title fields

            personInfo.MobilePhone = vm.MobilePhone; // this screen has no such property
            personInfo.CategoryId = int.Parse(vm.SelectedCategory.Id);
            personInfo.BusinessId = int.Parse(vm.SelectedBusiness.Id);
            personInfo.CountryId = int.Parse(vm.SelectedCountry.Id);
            personInfo.OurContactId = ParseSelectedId(vm.SelectedOurContact);

            // A different service call from the other paths, since this payload carries the
            // category fields.
            var dialogResult = Service.UpdatePersonWithCategories(personInfo);

            if (IsPersmissionProblem(dialogResult))
            {
                PresentPermissionProblemDialog();
                return null;
            }

            return dialogResult;
        }

        /// <summary>
        /// Shows the archive-as-request dialog for customer service. Without mailboxes it shows an
        /// error and returns false. OK either creates a request in the selected mailbox or adds the
        /// item as a message to an existing request, and RequestUploadHelper reports the outcome
        /// through ProgressCompleted. Returns true after a positive close; Close yields true once
        /// archiving has finished or started.
        /// </summary>
        public bool ArchiveRequest<T>(DocumentInfo docInfo, ArchiveInfo archiveInfo, T originalObject, Func<T, bool, string> getFilename, Action<T> removeFromInbox)
        {
            return SafeServiceExecute(() =>
            {
                var vm = new ArchiveAsRequestViewModel();
                // Reads the backing field directly, so it relies on the service already having
                // been created.
                vm.MailBoxes = this._service.GetMailBoxes(); // this service might not drive cs, so we store a copy of it for as
                if (vm.MailBoxes == null || vm.MailBoxes.Count == 0)
                {
                    DialogHelper.ShowErrorDialog(ResourceStrings.ML_REQUEST_NO_MAILBOXES_8, false);
                    return false;
                }

                vm.AddRequest = true;
                vm.CanAddMessage = this.HasCSRight(CustomerRight.Customer); // only if this user has cs license display text option

                vm.SearchCommand = new DelegateCommand(
                    (object o) =>
                    {
                        // Search results replace the whole request list each time.
                        vm.Requests = TicketViewModel.FromTicketInfoList(this._service.GetTicketsByTitleOrId(vm.SearchText));
                    },
                    (object o) =>
                    {
                        // Searching needs real text; the placeholder prompt string counts as
                        // empty.
                        if (string.IsNullOrEmpty(vm.SearchText) || vm.SearchText == ResourceStrings.ML_REQUEST_TYPE)
                        {
                            return false;
                        }

                        return true;
                    }
                );

                // Closing counts as success once an archive has finished or started, so the caller
                // sees true.
                vm.CloseCommand = new DelegateCommand(
                    (object o) =>
                    {
                        if (vm.ArchiveFinished || vm.ArchiveInProgress)
                        {
                            vm.DialogResult = true;
                        }
                        else
                        {
                            vm.DialogResult = false;
                        }
                    }
                );

                // After success the confirmation text works as a link that opens the ticket URL
                // and closes the dialog.
                vm.RequestArchivedText.Click += (object o, EventArgs e) =>
                {
                    this.LaunchUrl(vm.TicketInfo.TicketUrl);
                    vm.DialogResult = true;
                };

                vm.OkCommand = new DelegateCommand(
                   (object o) =>
                   {
                       // Set before the file is produced, so Close already reports success from
                       // here on.
                       vm.ArchiveInProgress = true;

                       // The file is always produced with attachments included.
                       var realFileName = getFilename(originalObject, true);

                       // The helper uses the backing service field, like the rest of this method.
                       var helper = new RequestUploadHelper(this._service, realFileName);

                       helper.ProgressCompleted += delegate (object worker, RequestUploadHelper.ProgressState sta, object ex)
                       {
                           Log.Trace(string.Format("MailLink.RequestUploadHelper.ProgressCompleted with status {0}", sta));

                           if (sta == RequestUploadHelper.ProgressState.Finished)
                           {
                               // The ticket from the helper feeds the confirmation text and the
                               // link URL.
                               vm.TicketInfo = TicketViewModel.FromTicketInfo2(helper.Ticket);

                               this.ArchiveRequestCompleted<T>(vm, originalObject, vm.RemoveFromInbox, removeFromInbox);
                           }
                           else if (sta == RequestUploadHelper.ProgressState.Error)
                           {

                               // With an exception the generic upload-failed message is shown; an
                               // error without one shows the no-mailboxes message. Both close the
                               // dialog with false.
                               if (ex != null)
                               {
                                   Log.TraceError("Failed to archive request: " + ex.ToString());

                                   vm.DialogResult = false;
                                   DialogHelper.ShowErrorDialog(ResourceStrings.ML_ERROR_UPLOAD_FAILED, false);
                                   return;
                               }

                               vm.DialogResult = false;

                               DialogHelper.ShowErrorDialog(ResourceStrings.ML_REQUEST_NO_MAILBOXES_8, false);
                           }
                       };

                       // Only one mode runs; usage is reported Completed as soon as the start call
                       // returns.
                       if (vm.AddRequest)
                       {
                           try
                           {
                               // The mailbox is identified by its FilterId.
                               helper.StartAddRequest(vm.SelectedMailBox.FilterId);
                               this.ReportUsageData("archiverequest.create", UsageResult.Completed);
                           }
                           catch (Exception)
                           {
                               this.ReportUsageData("archiverequest.create", UsageResult.Failed);
                               throw;
                           }
                       }
                       else if (vm.AddMessage)
                       {
                           try
                           {
                               // The request's TicketId is a string; Convert.ToInt32 throws on
                               // non-numeric values.
                               helper.StartAddMessage(Convert.ToInt32(vm.SelectedRequest.TicketId));
                               this.ReportUsageData("archiverequest.add", UsageResult.Completed);
                           }
                           catch (Exception)
                           {
                               this.ReportUsageData("archiverequest.add", UsageResult.Failed);
                               throw;
                           }
                       }
                   },
                   (object o) =>
                   {
                       return this.CanArchiveRequest(vm);
                   }
               );

                vm.CancelCommand = new DelegateCommand(
                        (object o) =>
                        {
                            vm.DialogResult = false;
                        }
                   );

                var prefs = LocalPreferences.Instance.ArchiveAsRequest;
                var wnd = new ArchiveAsRequestWindow(vm);
                prefs.ApplyTo(vm, wnd);

                if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
                {
                    this.ReportUsageData("archiverequest", UsageResult.Cancelled);
                    return false; // User cancelled the dialog
                }

                prefs.GetFrom(vm, wnd);

                return true;
            });
        }

        /// <summary>
        /// Only the Customer right needs a license; every other value, including OnlyWebPage, is
        /// granted.
        /// </summary>
        private bool HasCSRight(CustomerRight right)
        {
            switch (right)
            {
                case CustomerRight.Customer:
                    return this.HasCSLicense();

                case CustomerRight.OnlyWebPage:
                default:
                    return true;
            }
        }

        /// <summary>
        /// Reads the HasUserCSLicense configuration value once and caches it as a bool.
        /// Convert.ToBoolean accepts "True" or "False" in any case and maps null to false. It
        /// throws on other text; that error is swallowed and leaves the cache empty, so the next
        /// call asks again.
        /// </summary>
        private bool HasCSLicense()
        {
            if (!_hasCSLicense.HasValue)
            {
                // We had no value. Try to figure out of this user has customer service.
                try
                {
                    _hasCSLicense = Convert.ToBoolean(_service.GetConfiguration("HasUserCSLicense"));
                }
                catch (Exception)
                {
                }
            }

            return _hasCSLicense.HasValue && _hasCSLicense.Value; // We can't know if we have customer service without any further data.
        }

        /// <summary>
        /// Shows the confirmation text with the ticket id, marks the archive finished so Close
        /// returns true, and removes the source item when requested.
        /// </summary>
        private void ArchiveRequestCompleted<T>(ArchiveAsRequestViewModel vm, T originalObject, bool deleteFromInbox, Action<T> removeFromInbox)
        {
            vm.RequestArchivedText.Text = string.Format(ResourceStrings.ML_REQUEST_SAVED, vm.TicketInfo.TicketId);
            vm.RequestArchivedText.Enabled = true;
            vm.ArchiveFinished = true;
            if (deleteFromInbox)
            {
                removeFromInbox(originalObject); //Removemail from the inbox
            }
        }

        /// <summary>
        /// Starts the URL or program through the shell, with optional arguments; failures are only
        /// traced, and callers get no indication.
        /// </summary>
        private void LaunchUrl(string url, string args)
        {
            try
            {
                Log.Trace("Starting url: " + url + " with arguments: " + args);
                if (string.IsNullOrEmpty(args))
                {
                    Process.Start(url);
                }
                else
                {
                    Process.Start(url, args);
                }                
            }
            catch (Exception e)
            {
                Log.Trace("Error starting url " + e.Message);
            }
        }

        /// <summary>
        /// Single-argument form used for ticket links and SoProtocol targets; errors are only
        /// traced.
        /// </summary>
        private void LaunchUrl(string url)
        {
            try
            {
                Log.Trace("Starting url: " + url);
                Process.Start(url);
            }
            catch (Exception e)
            {
                Log.Trace("Error starting url " + e.Message);
            }
        }

        /// <summary>
        /// Only the active mode's selection is required; with neither mode set, OK is enabled.
        /// </summary>
        private bool CanArchiveRequest(ArchiveAsRequestViewModel vm)
        {
            if (vm.AddRequest)
            {
                if (vm.SelectedMailBox == null)
                {
                    return false;
                }
            }
            else if (vm.AddMessage)
            {
                if (vm.SelectedRequest == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick CRM documents and downloads them into targetPath. Returns the
        /// selected attachments after a positive close, an empty array on cancel, and null when
        /// SafeServiceExecute swallows an exception.
        /// </summary>
        public IEnumerable<AttachmentInfo> AddAttachments(string targetPath)
        {
            Log.Trace("MailLink: Open Add Attachments dialog");
            // Clicked is reported before any service work, even when the dialog later fails.
            this.ReportUsageData("attachdocument", UsageResult.Clicked);
            return SafeServiceExecute<IEnumerable<AttachmentInfo>>(() =>
            {
                // Creates every missing folder of targetPath before any download writes there.
                EnsurePathComponents(targetPath);

                // Date-range choices come from DatePeriod; the restored preference is matched
                // against them below.
                var dateRangeOptions = DatePeriod.GetAll();
                AddAttachmentViewModel vm = new AddAttachmentViewModel() { DateRangeOptions = dateRangeOptions };
                vm.OkCommand = new DelegateCommand(
                    (object o) =>
                    {
                        AddAttachments(vm, targetPath);
                    },
                    (object m) =>
                    {
                        return CanAddAttachments(vm);
                    }
                );

                vm.UpdateAvailableTemplatesCommand = new DelegateCommand(
                    (object o) =>
                    {
                        UpdateAvailableTemplates(vm);
                    }
                );

                // The template type list is loaded from the service under the "docTmpl" list name.
                vm.TemplateTypesSource = new GenericMdoListSource(Service, "docTmpl");
                Log.Trace("MailLink: Model prepared");
                var prefs = LocalPreferences.Instance.AddAttachments;
                
                // The view model gets its preferences here; the window gets them later, once it
                // exists.
                prefs.ApplyTo(vm);

                // The restored DateRange is replaced with the option of the same Type from
                // DateRangeOptions, so the selection refers to an item in the list; First throws
                // if no option has that Type.
                vm.DateRange = vm.DateRangeOptions.Where(dr => dr.Type == vm.DateRange.Type).First();

                var serverFeatures = GetMailLinkServerFeatures();
                vm.IsPersonEmailAndDocumentSearchSupported = serverFeatures.SupportsPersonEmailAndDocumentSearch;

                var wnd = new AddAttachmentWindow(Service, vm);
                prefs.ApplyTo(wnd);
                Log.Trace("MailLink: Windows created. Preferences applied.");

                // Cancel returns an empty array, so callers can tell it apart from the null of a
                // failed call.
                if (WasCancelled(DialogHelper.ShowAsModalChild(wnd, prefs)))
                {
                    return new AttachmentInfo[] { } ;
                }

                prefs.GetFrom(vm, wnd);

                return vm.SelectedAttachments;
            }, null);
        }

        /// <summary>
        /// Builds every prefix of a backslash-separated path and creates each one that does not
        /// exist. For example, C:\a\b gives C:, C:\a and C:\a\b.
        /// </summary>
        protected void EnsurePathComponents(String targetPath)
        {
            var components = targetPath.Split('\\');
            var paths = new string[components.Length];
            for (int index = 0; index < components.Length; index++)
            {
                paths[index] = String.Join("\\", components.Take(index + 1).ToArray());
            }

            foreach (var path in paths)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }

        /// <summary>
        /// Disabled while a download runs (UserInteractionAllowed false) or when nothing is
        /// selected.
        /// </summary>
        private bool CanAddAttachments(AddAttachmentViewModel model)
        {
            return model != null && model.UserInteractionAllowed && model.SelectedAttachments.Count != 0;
        }

        /// <summary>
        /// Downloads the selected attachments into targetPath. Interaction is blocked and progress
        /// set to 1 before starting, so the progress display is non-zero from the start. Each
        /// progress or completion event re-evaluates the add, remove and OK commands, because their
        /// enablement depends on UserInteractionAllowed. Success closes the dialog; any other final
        /// state resets progress, shows an error box and unblocks the dialog.
        /// </summary>
        private void AddAttachments(AddAttachmentViewModel model, string targetPath)
        {
            Log.Trace("MailLink: Initiating document download.");
            // The helper gets the same list the dialog shows as selected.
            var helper = new FileDownloadHelper(Service, model.SelectedAttachments, targetPath);

            helper.ProgressUpdated += (int currentProgress) =>
            {
                Log.Trace("MailLink: Download progress: " + currentProgress);
                model.AddCommand.RaiseCanExecuteChanged();
                model.RemoveCommand.RaiseCanExecuteChanged();
                model.OkCommand.RaiseCanExecuteChanged();

                model.DownloadProgress = currentProgress;
            };

            // Any state other than Finished is handled as a failure.
            helper.ProgressCompleted += (FileDownloadHelper.ProgressState state, object sender) =>
            {
                Log.Trace("MailLink: Download completed. Result: " + state);
                if (state == FileDownloadHelper.ProgressState.Finished)
                {
                    model.DialogResult = true;
                }
                else
                {
                    model.DownloadProgress = 0;
                    System.Windows.MessageBox.Show(ResourceStrings.ML_ERROR_ADDING_ATTACHMENT, ResourceStrings.ML_PRODUCT_NAME, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                    model.UserInteractionAllowed = true;
                }
                model.AddCommand.RaiseCanExecuteChanged();
                model.RemoveCommand.RaiseCanExecuteChanged();
                model.OkCommand.RaiseCanExecuteChanged();
            };

            // Blocking interaction first disables OK, so the download cannot be started twice.
            model.UserInteractionAllowed = false;
            model.DownloadProgress = 1;
            helper.Start();
            Log.Trace("MailLink: Document download initiated without error.");
        }

        /// <summary>
        /// Reloads documents for the selected entity and date range; with no match, or the "-1"
        /// entry, the list is left unchanged.
        /// </summary>
        private void UpdateAvailableTemplates(AddAttachmentViewModel model)
        {
            var attachmenttype = model.GetAttachmentType();
            var match = model.GetSelectedMatchItem();
            var range = model.DateRange;

            // The "-1" id marks the 'none' entry, which has no documents to list.
            if (match != null && match.Id != "-1")
            {
                var attachmentItems = this.Service.GetDocumentsForType(attachmenttype, match, range.From, range.To);
                GlobalizeDocumentTypes(attachmentItems);
                model.SetAttachmentItems(attachmentItems);
            }
        }

        /// <summary>
        /// Replaces the single-report placeholder with its resource string, then lets
        /// CultureDataFormatter pick the part for the UI language's two-letter code, e.g. "en".
        /// </summary>
        private void GlobalizeDocumentTypes(IEnumerable<AttachmentInfo> attachmentItems)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            foreach (var attachmentItem in attachmentItems)
            {
                // The placeholder is swapped first, so the multi-language parse then works on the
                // localised text.
                if (attachmentItem.TemplateName == "[SR_SINGLE_REPORT]")
                {
                    attachmentItem.TemplateName = ResourceStrings.SR_SINGLE_REPORT;
                }
                attachmentItem.TemplateName = CultureDataFormatter.ParseMultiLanguageString(attachmentItem.TemplateName, culture);
            }
        }

        /// <summary>
        /// Shows the recipient picker and appends the chosen addresses to the to, cc and bcc
        /// strings as semicolon-separated lists. Returns true only after a positive close, and the
        /// ref strings change only then. Preferences are applied before the service-wrapped part
        /// and saved to LocalPreferences only on success.
        /// </summary>
        public bool AddRecipients(ref string to, ref string cc, ref string bcc)
        {
            ReportUsageData("addrecipient", UsageResult.Clicked);
            var vm = new AddRecipientsViewModel();
            // The window is built before SafeServiceExecute, so errors here are not turned into
            // dialogs.
            var window = new AddRecipientsWindow(vm, Service);

            var prefs = LocalPreferences.Instance.AddRecipients;
            prefs.ApplyTo(vm, window);

            var serverFeatures = GetMailLinkServerFeatures();
            vm.IsPersonEmailAndDocumentSearchSupported = serverFeatures.SupportsPersonEmailAndDocumentSearch;

            var result = SafeServiceExecute(() =>
            {
                // OK requires at least one recipient in any of the three lists.
                vm.OkCommand = new DelegateCommand(
                    _ => { vm.DialogResult = true; },
                    _ => { return vm.ToRecipients.Count > 0 || vm.CcRecipients.Count > 0 || vm.BccRecipients.Count > 0; });

                // Reloads the email list for whichever source is active. Each list is cleared
                // first, so it stays empty when nothing is selected in that source. Only the first
                // active source, in this order, is refreshed.
                vm.EntityUpdatedCommand = new DelegateCommand(o =>
                {
                    var model = o as AddRecipientsViewModel;
                    if (model != null)
                    {
                        if (model.SelectFromCompany)
                        {
                            model.CompanyEmails = null;
                            if (model.SelectedCompany != null)
                            {
                                model.CompanyEmails = Service.GetEmailForType(MatchType.Contact, model.SelectedCompany, true);
                            }
                        }
                        else if (model.SelectFromProject)
                        {
                            model.ProjectEmails = null;
                            if (model.SelectedProject != null)
                            {
                                model.ProjectEmails = Service.GetEmailForType(MatchType.Project, model.SelectedProject, true);
                            }
                        }
                        else if (model.SelectFromSale)
                        {
                            model.SaleEmails = null;
                            if (model.SelectedSale != null)
                            {
                                model.SaleEmails = Service.GetEmailForType(MatchType.Sale, model.SelectedSale, true);
                            }
                        }
                        else if (model.SelectFromSelection)
                        {
                            model.SelectionEmails = null;
                            if (model.SelectedSelection != null)
                            {
                                model.SelectionEmails = Service.GetEmailForType(MatchType.Selection, model.SelectedSelection, true);
                            }
                        }
                        else if (model.SelectFromAssociates)
                        {
                            model.AssociateEmails = null;
                            if (model.SelectedAssociate != null)
                            {
                                model.AssociateEmails = Service.GetEmailForType(MatchType.Associate, model.SelectedAssociate, true);
                            }
                        }
                    }
                });

                vm.CancelCommand = new DelegateCommand(delegate { vm.DialogResult = false; });

                vm.AddToAddress = new DelegateCommand(
                    delegate
                    {
                        // Recording the command lets a double-click on a result add to the same
                        // list as the last button used.
                        vm.LastAddCommandUsed = vm.AddToAddress;
                        this.AddRecipientHelper(vm, vm.ToRecipients);
                    });

                vm.AddCcAddress = new DelegateCommand(
                    delegate
                    {
                        vm.LastAddCommandUsed = vm.AddCcAddress;
                        this.AddRecipientHelper(vm, vm.CcRecipients);
                    });

                vm.AddBccAddress = new DelegateCommand(
                    delegate
                    {
                        vm.LastAddCommandUsed = vm.AddBccAddress;
                        this.AddRecipientHelper(vm, vm.BccRecipients);
                    });

                // Double-click on a result repeats the last add command used, with To as the
                // starting choice.
                vm.LastAddCommandUsed = vm.AddToAddress;

                vm.DoubleClickCommand = new DelegateCommand(
                    delegate (object o)
                    {
                        // CanExecute is checked first, so a double-click does nothing when the
                        // command is disabled.
                        if (vm.LastAddCommandUsed != null && vm.LastAddCommandUsed.CanExecute(o))
                        {
                            vm.LastAddCommandUsed.Execute(o);
                        }
                    }
                    );

                vm.ToRecipientsDblClicked = new DelegateCommand(
                    delegate
                    {
                        this.RemoveRecipientHelper(vm.ToRecipients, vm.SelectedToRecipients);
                    }
                    );

                vm.CcRecipientsDblClicked = new DelegateCommand(
                    delegate
                    {
                        this.RemoveRecipientHelper(vm.CcRecipients, vm.SelectedCcRecipients);
                    }
                    );

                vm.BccRecipientsDblClicked = new DelegateCommand(
                    delegate
                    {
                        this.RemoveRecipientHelper(vm.BccRecipients, vm.SelectedBccRecipients);
                    }
                    );

                // The delete buttons share the double-click commands, so both remove the selected
                // recipients.
                vm.DeleteToAddress = vm.ToRecipientsDblClicked;
                vm.DeleteCcAddress = vm.CcRecipientsDblClicked;
                vm.DeleteBccAddress = vm.BccRecipientsDblClicked;

                var addRecipientResult = DialogHelper.ShowAsModalChild(window, prefs);

                // A null result counts as cancel.
                return (addRecipientResult.HasValue && addRecipientResult.Value); // user did ok
            });

            if (result)
            {
                // Preferences are saved here rather than inside the wrapper, and LocalPreferences
                // is written to disk at once.
                prefs.GetFrom(vm, window);
                LocalPreferences.Instance.Save();

                // For example, to "a@x" plus chosen b@y and c@z gives "a@x;b@y;c@z", and an empty
                // to becomes just "b@y;c@z". Text, not DisplayValue, is used as the address.
                to = this.AddEmails(to, string.Join(";", vm.ToRecipients.Select(m => m.Text).ToArray()));
                cc = this.AddEmails(cc, string.Join(";", vm.CcRecipients.Select(m => m.Text).ToArray()));
                bcc = this.AddEmails(bcc, string.Join(";", vm.BccRecipients.Select(m => m.Text).ToArray()));
            }

            return result;
        }

        /// <summary>
        /// Removes each selected recipient from its list. The loop ends only when removing from col
        /// also empties values, as a selection tied to that list does. Any exception ends the
        /// removal quietly.
        /// </summary>
        private void RemoveRecipientHelper(ICollection<Match> col, ICollection<Match> values)
        {
            try
            {
                while (values.Count() > 0)
                {
                    col.Remove(values.First());
                }
            }
            catch { }
        }

        private string AddEmails(string currentValue, string addEmails)
        {
            if (!string.IsNullOrEmpty(currentValue))
            {
                return currentValue + ";" + addEmails;
            }
            else
            {
                return addEmails;
            }
        }

        /// <summary>
        /// Tries the sources in a fixed order and stops at the first active one, so a single add
        /// uses one source's selection.
        /// </summary>
        private void AddRecipientHelper(AddRecipientsViewModel vm, ICollection<Match> collection)
        {
            if (this.AddRecipientHelper(collection, vm.SelectFromCompany, vm.SelectedCompanyEmails)) return;
            if (this.AddRecipientHelper(collection, vm.SelectFromProject, vm.SelectedProjectEmails)) return;
            if (this.AddRecipientHelper(collection, vm.SelectFromSale, vm.SelectedSaleEmails)) return;
            if (this.AddRecipientHelper(collection, vm.SelectFromSelection, vm.SelectedSelectionEmails)) return;
            if (this.AddRecipientHelper(collection, vm.SelectFromAssociates, vm.SelectedAssociateEmails)) return;
            if (this.AddRecipientHelper(collection, vm.SelectFromContact, vm.SelectedContactEmails)) return;
        }

        /// <summary>
        /// Adds values not already present by DisplayValue, and returns true whenever the source is
        /// active, even when values is null, which stops the search in the caller. For example, a
        /// list holding "a@x" with "a@x" and "b@y" selected gains only "b@y".
        /// </summary>
        private bool AddRecipientHelper(ICollection<Match> collection, bool setValue, ICollection<Match> values)
        {
            if (setValue)
            {
                if (values == null)
                {
                    return true;
                }

                foreach (var value in values)
                {
                    // check for prior existence
                    if (collection.Where(c => c.DisplayValue == value.DisplayValue).Count() <= 0)
                    {
                        collection.Add(value);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns only the stream and drops the metadata.
        /// </summary>
        public DocumentStream GetDocumentStream(Int32 documentId)
        {
            DocumentMetadataInfo metadata = null;
            return this.GetDocumentStream(documentId, out metadata);
        }

        /// <summary>
        /// Runs the download in SafeServiceExecute with dialogs allowed and returns null on
        /// failure. The metadata goes through a local because a lambda cannot assign an out
        /// parameter; it stays null if the call failed before metadata was read.
        /// </summary>
        public DocumentStream GetDocumentStream(Int32 documentId, out DocumentMetadataInfo metadata)
        {
            var showDialog = true;
            DocumentMetadataInfo tmpMetadata = null;

            DocumentStream result = SafeServiceExecute(() =>
            {
                return this.GetDocumentStreamImpl(documentId, out tmpMetadata);
            }, null, showDialog);

            metadata = tmpMetadata;
            return result;
        }
        /// <summary>
        /// Uses a three-step protocol. BeginReadDocumentStream opens a server stream and returns
        /// its id and metadata. FileDownloadHelper reads DocumentLength bytes from it, and
        /// EndReadDocumentStream closes it. A failed begin or transfer throws SoException after a
        /// best-effort close; a failed close after a good transfer is only logged, and the data is
        /// returned.
        /// </summary>
        private DocumentStream GetDocumentStreamImpl(Int32 documentId, out DocumentMetadataInfo metadata)
        {
            var bufferSize = LocalPreferences.Instance.BufferSize;

            string streamId;

            // A false result means no stream id exists, so there is nothing to close before
            // throwing.
            if (!Service.BeginReadDocumentStream(documentId, out streamId, out metadata))
            {
                Log.TraceError("Error initiating reading of document with ID " + documentId);
                throw new SoException("Error initiating document download.");
            }

            byte[] data;

            if (!FileDownloadHelper.DownloadDocumentWithStreamId(Service, streamId, metadata.DocumentLength, out data))
            {
                Log.TraceError("Error reading document with ID " + documentId);

                // Try to cleanup session on server
                try
                {
                    // Errors from the close are swallowed so the transfer error below is the one
                    // reported.
                    Service.EndReadDocumentStream(streamId);
                }
                catch
                {
                }

                throw new SoException("Error transferring document!");
            }

            // The bytes are already in hand here, so a failed close does not stop the method from
            // returning them.
            if (!Service.EndReadDocumentStream(streamId))
            {
                Log.TraceError("Error cleaning up after reading document with ID " + documentId + ". Attachment has already been downloaded. This is a server-issue, not a client issue. Ignoring.");
            }

            return new DocumentStream(data);
        }

        /// <summary>
        /// Reports Opened, then runs the dialog and ignores whether the connection changed.
        /// </summary>
        public void ShowPreferenceDialog()
        {
            this.ReportUsageData("preferences", UsageResult.Opened);

            bool connectionIsUpdated;
            ShowPreferenceDialog(out connectionIsUpdated);
        }

        /// <summary>
        /// Shows the settings dialog; while the service is frozen, only the frozen notice appears.
        /// After a positive close, the experimental and local switches are written to
        /// LocalPreferences. StoreSettingsFromSettingsModel then saves account and server
        /// preferences and decides connectionIsUpdated. If the loop body throws
        /// ClientNotDetectedException, the dialog is shown again with the same view model, unless
        /// the cause was a cancelled login.
        /// </summary>
        public void ShowPreferenceDialog(out bool connectionIsUpdated)
        {
            IsUpdatingPreferences = true;

            try
            {
                // Assigned first so the out parameter is set on every return path.
                connectionIsUpdated = false;

                if (_serviceIsFrozen)
                {
                    DialogHelper.ShowFrozenDialog();
                    return;
                }

                var vm = new SettingsViewModel();
                this.PopulateSettingsView(vm);
                // No site yet means the account fields must be filled in.
                vm.AskForAccountInformation = (this.Factory.Site == null);
                // The Test button in the view runs TestConnection, which checks entered values
                // without saving them.
                vm.DoTest += this.TestConnection;
                vm.PopulateAbout = new DelegateCommand(this.PopulateAbout);

                // Repeats until the dialog is handled or the login is cancelled; each pass builds
                // a new window around the same view model.
                while (true)
                {
                    try
                    {
                        var prefs = LocalPreferences.Instance.Settings;

                        // Called before every showing, since the loop can reuse the view model.
                        vm.PrepareShow();

                        var wnd = new SettingsWindow(vm);
                        prefs.ApplyTo(vm, wnd);

                        // .Value requires a non-null result; OK closes with true.
                        if (DialogHelper.ShowAsModalChild(wnd, prefs).Value)
                        {
                            prefs.GetFrom(vm, wnd);
                            LocalPreferences.Instance.ExperimentalFeaturesEnabled = vm.ShowExperimentalSettings;
                            LocalPreferences.Instance.ExperimentalArchiveStrategy = vm.ArchiveStrategy;
                            LocalPreferences.Instance.ExperimentalAutoArchiveEmails = vm.AutoArchiveEmails;
                            LocalPreferences.Instance.ExportEnabled = vm.EnableMailExport;
                            LocalPreferences.Instance.ExperimentalFixEmailButtonEnabled = vm.EnableFixEmailButton;
                            LocalPreferences.Instance.ExperimentalFixEmailAutomatically = vm.EnableAutoFixEmail;
                            LocalPreferences.Instance.EnableContexualSaleAndProjectHints = vm.EnableContexualSaleAndProjectHints;
                            LocalPreferences.Instance.ExperimentalEnableCOMEmailImport = vm.EnableCOMEmailImport;
                            LocalPreferences.Instance.EnableSoMailparserInExternalProcess = vm.EnableSoMailparserInExternalProcess;
                            // Timestamp of the last saved settings change.
                            LocalPreferences.Instance.LastRegisteredPreferenceUpdate = DateTime.Now;
                            LocalPreferences.Instance.Save();

                            // Runs after the local preferences are saved, so a failure here does
                            // not lose those switches.
                            connectionIsUpdated = StoreSettingsFromSettingsModel(vm);
                        }
                        else
                        {
                            this.ReportUsageData("preferences", UsageResult.Cancelled);
                        }

                        return;
                    }
                    catch (ClientNotDetectedException e)
                    {
                        // A cancelled login ends the dialog without the failure report or message.
                        if (e.InnerException is SoLoginCancelException)
                        {
                            return;
                        }

                        this.ReportUsageData("preferences", UsageResult.Failed);
                        MessageBox.Show(ResourceStrings.ML_DETECT_CLIENT_FAILED, ResourceStrings.ML_PRODUCT_NAME);
                    }
                }
            }
            finally
            {
                IsUpdatingPreferences = false;
            }
        }

        /// <summary>
        /// Fills the about section when the settings view asks for it. Server company and user name
        /// fall back to "Unavailable" on error. The component list includes the extra mail-client
        /// DLL entry only when MailClient equals the fixed client name, compared
        /// case-insensitively.
        /// </summary>
        private void PopulateAbout(object sender)
        {
            var model = sender as SettingsViewModel;

            if (model != null)
            {
                try
                {
                    // One server round trip; a null answer leaves the company and user fields as
                    // they were.
                    var server = Service.GetServerInfo();
                    if (server != null)
                    {
                        model.CompanyName = server.CompanyName;
                        model.UserFullName = server.Name;
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceError("Error populating about-dialog!", ex);
                    model.CompanyName = "Unavailable";
                    model.UserFullName = "Unavailable";
                }

                // Decides whether the extra DLL entry is listed.
                var isOutlook = string.Equals("Microsoft Outlook", this.MailClient, StringComparison.InvariantCultureIgnoreCase);
                model.Components = GetReferences(isOutlook);
                model.MailLinkVersion = "WebTools-2026.01.27-04";
                model.MailLinkRevision = "61";
                model.AboutIsPopulated = true;
                model.EmailClientVersion = MailClientVersion;
                model.EmailClient = MailClient;
            }
        }

        /// <summary>
        /// Lists loaded assemblies whose full name starts with the product prefix, ignoring case,
        /// together with each file's product version, sorted by name. The optional extra component
        /// is appended after sorting, so it comes last.
        /// </summary>
        private ICollection<ComponentInfo> GetReferences(bool includeRedemption)
        {
            List<ComponentInfo> references = new List<ComponentInfo>();

            var referencedPaths = AppDomain.CurrentDomain.GetAssemblies().Where(ca => ca.FullName.StartsWith("zenretix", StringComparison.InvariantCultureIgnoreCase));
            foreach (var reference in referencedPaths)
            {
                var asm = reference.GetName();
                // The file's product version is shown, not the assembly version from GetName.
                string version = FileVersionInfo.GetVersionInfo(reference.Location).ProductVersion;
                var id = new ComponentInfo()
                {
                    Name = asm.Name,
                    Version = version
                };
                references.Add(id);
            }

            references = references.OrderBy(t => t.Name).ToList();

            if (includeRedemption)
            {
                var redemptionComponent = GetRedemptionComponent();

                references.Add(redemptionComponent);
            }

            return references;
        }

        /// <summary>
        /// Reports the DLL at the path FileLocationHelper supplies, with its file name and product
        /// version, or a placeholder entry when the file is missing.
        /// </summary>
        private static ComponentInfo GetRedemptionComponent()
        {
            var location = FileLocationHelper.RedemptionDll;
            if (File.Exists(location))
            {
                string version = FileVersionInfo.GetVersionInfo(location).ProductVersion;
                return new ComponentInfo()
                {
                    Name = new FileInfo(location).Name,
                    Version = version
                };
            }
            else
            {
                return new ComponentInfo()
                {
                    Name = "Redemption DLL",
                    Version = "Missing!"
                };
            }
        }

        /// <summary>
        /// Merges detected configuration into sharedSite and returns the same object. The service
        /// URL is copied only for the Web client, and username and password only when a username
        /// was detected. Ticket and refresh token are copied only when non-empty, so blank
        /// detection results never clear stored values. Both arguments are required.
        /// </summary>
        private SiteInfo GenerateSiteInfoFromServiceConfiguration(ServiceConfiguration config, SiteInfo sharedSite)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            if (sharedSite == null)
            {
                throw new ArgumentNullException("sharedSite");
            }

            // The client type is always taken from the detected configuration.
            sharedSite.UseClient = config.Client;

            if (config.Client == ClientType.Web)
            {
                sharedSite.ServiceUrl = config.ServiceUrl;
            }

            // Password only exists if the site has been configured
            // permanent,
            // eg. the client have used login (MLDialogs.doLogin) once.
            if (!string.IsNullOrEmpty(config.SoUsername))
            {
                sharedSite.SoUsername = config.SoUsername;
                sharedSite.SoPassword = config.SoPassword;
            }

            // Only influencing local preferences. A ticket gotton from
            // detection limits
            // the detector on what it cant do. (eg. not be able to
            // authenticate.)
            if (!string.IsNullOrEmpty(config.Ticket))
            {
                sharedSite.Ticket = config.Ticket;
            }

            if(!string.IsNullOrEmpty(config.RefreshToken))
            {
                sharedSite.RefreshToken = config.RefreshToken;
            }

            return sharedSite;
        }

        /// <summary>
        /// Handler for the settings view's DoTest; it checks the entered URL and username without
        /// touching the stored site. It detects the web configuration on a separate SiteInfo,
        /// builds a separate factory on it, and calls Hello and GetServerInfo. It then writes the
        /// detected URL, the password and the server username back into the view model. Every
        /// caught exception type ends in the same error dialog with its message.
        /// </summary>
        private void TestConnection(object sender, SettingsViewModel vm)
        {
            bool hasFailed = false;
            string failureMessage = "";

            try
            {
                var site = new SiteInfo(vm.WebServiceUrl);
                // Marked transparent because this site exists only for the test.
                site.IsTransparent = true;
                site.SoUsername = vm.UserName;
                // Starts with an empty password, so any password shown afterwards is the one
                // factory.Site holds after Hello.
                site.SoPassword = string.Empty;
                site.UseClient = ClientType.Web;

                if (string.IsNullOrEmpty(site.ServiceUrl))
                {
                    DialogHelper.ShowErrorDialog(ResourceStrings.ML_MISSING_SERVICEURL, false);
                    return;
                }

                Log.Trace("Attempting to test connection " + site.UseClient);
                // Detection fills the service URL and credentials into site before the factory
                // uses it.
                if (!this.DetectWebConfiguration(vm.WebServiceUrl, site))
                {
                    hasFailed = true;
                    failureMessage = ResourceStrings.ML_DETECT_CLIENT_FAILED_WEB;
                    return;
                }

                vm.WebServiceUrl = site.ServiceUrl;
                // A separate factory keeps the test from replacing the service this object uses.
                var factory = new MailLinkFactory()
                {
                    Site = site
                };

                _factory.MailClientName = this.MailClient;
                _factory.MailClientVersion = this.MailClientVersion;

                var linkService = factory.GetMailLinkService();

                // Hello is the first real call and is where connection or login failures surface.
                linkService.Hello();
                vm.Password = factory.Site.SoPassword;

                // The username is taken from the server answer, so the view shows the account the
                // server actually used.
                var serverInfo = linkService.GetServerInfo();
                if (serverInfo != null)
                {
                    vm.UserName = serverInfo.Username;
                }

                DialogHelper.ShowConnectionResult(serverInfo);
            }
            catch (MLCriticalErrorException ex) {
                hasFailed = true;
                failureMessage = ex.Message;
            }
            catch (ClientNotDetectedException ex) {
                hasFailed = true;
                failureMessage = ex.Message;
            }
            catch (SoServerUnavailableException ex)
            {
                hasFailed = true;
                failureMessage = ex.Message;
            }
            catch (Exception ex) {
                hasFailed = true;
                failureMessage = ex.Message;
            }

            if (hasFailed)
            {
                Log.Trace("Failed testing connection " + failureMessage);                
                DialogHelper.ShowErrorDialog(failureMessage, false);
            }
        }


        /// <summary>
        /// Forces the Web client, then runs WebServiceDetector for the URL and username; a non-null
        /// configuration is merged into siteInfo. Returns false for an empty URL or when nothing
        /// was detected.
        /// </summary>
        private bool DetectWebConfiguration(string url, SiteInfo siteInfo)
        {
            siteInfo.UseClient = ClientType.Web;

            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            var webServiceDetector = new WebServiceDetector();

            var parameters = new DetectorParameters()
            {
                ServiceUrl = url,
                SoUsername = siteInfo.SoUsername,
            };

            var config = webServiceDetector.DetectConfiguration(parameters, true);

            if (config != null)
            {
                this.GenerateSiteInfoFromServiceConfiguration(config, siteInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the logging switch, then replaces the account only when needed. With no site yet,
        /// or when the account fields changed, the site is wiped, re-detected, saved and installed
        /// in the factory. A new service is then created, which raises ServiceUpdated and rebuilds
        /// Preferences. Server-side preferences are written through Preferences and saved. Returns
        /// whether the account was replaced.
        /// </summary>
        private bool StoreSettingsFromSettingsModel(SettingsViewModel vm)
        {
            // The logging switch is saved first and independently of the account.
            Log.Settings.EnableDebug = vm.EnableLogging;
            Log.Settings.Save();
            bool isUpdated = false;
            var site = this.Factory.Site;
            // A missing site always counts as a change, since there is nothing to keep.
            if (site == null)
            {
                site = new SiteInfo(vm.WebServiceUrl);
                site.SoUsername = vm.UserName;
                isUpdated = true;
            }

            if (vm.AccountInfoHasChanged)
            {
                isUpdated = true;
            }
            // Store the site if we have changed anything
            if (isUpdated)
            {
                // Wipe old settings
                site.Zap();

                site.UseClient = ClientType.Web;
                this.DetectWebConfiguration(vm.WebServiceUrl, site);

                // Store the authentication-site
                site.Save();

                // Recreate the service (forces resetting every reference)
                this.Factory.Site = site;
                // Assigning through the setter raises ServiceUpdated, so listeners and Preferences
                // move to the new service.
                this.Service = this.Factory.GetMailLinkService();
            }

            // Store preferences
            this.Preferences.ArchiveMailSentFromZenreTix = vm.ArchiveWhenCreatedFromZenreTixCRM;
            // These writes go through Preferences, which after an account change is bound to the
            // new service.
            this.Preferences.ArchiveMailToAssociates = vm.ArchiveWhenWrittenToAssociates;
            this.Preferences.ArchiveRepliesFromZenreTix = vm.ArchiveWhenReplyingToEmailsFromCRM;
            this.Preferences.ArchiveMailSentFromMailClient = vm.ArchiveWhenCreatedFromEmailClient;
            this.Preferences.ArchiveForwardsFromZenreTix = vm.ArchiveWhenForwardingEmailsFromCRM;
            this.Preferences.ArchiveAppointmentsFromZenreTix = vm.ArchiveWhenSendingAppointmentsFromCRM;
            this.Preferences.ArchiveDocumentsFromZenreTix = vm.ArchiveWhenSendingDocumentsFromCRM;
            // While the synchronizer is active, the appointment option keeps its stored value.
            if (!vm.IsSynchronizerEnabled)
            {
                this.Preferences.CreateUpdateAppointmentsInSO = vm.CreateUpdateAppointmentsInSO;
            }

            // A cleared selection stores 0, which PopulateSettingsView reads as no preference and
            // replaces with the MAILINC.MSG or MAIL.MSG type.
            if (vm.DefaultIncomingEmailType != null)
            {
                this.Preferences.DefaultIncomingEmailTypeID = Convert.ToInt32(vm.DefaultIncomingEmailType.Id);
            }
            else
            {
                this.Preferences.DefaultIncomingEmailTypeID = 0;
            }

            if (vm.DefaultOutgoingEmailType != null)
            {
                this.Preferences.DefaultOutgoingEmailTypeID = Convert.ToInt32(vm.DefaultOutgoingEmailType.Id);
            }
            else
            {
                this.Preferences.DefaultOutgoingEmailTypeID = 0;
            }

            this.Preferences.ShowAllTemplates = vm.ShowAllTemplates;
            this.Preferences.DeleteAfterArchive = vm.DeleteEmailAfterArchive;
            this.Preferences.CloseAfterArchive = vm.CloseEmailAfterArchive;
            this.Preferences.UseSoMailBody = vm.UseEmailBodyFromZenreTix;
            this.Preferences.WarnAboutLargeAttachments = vm.WarningUseAttachmentSize;
            this.Preferences.LargeAttachmentWarningTreshold = vm.WarningAttachmentSize;

            // A single save covers all values written above.
            this.Preferences.Save();

            return isUpdated;
        }

        /// <summary>
        /// Loads the settings view. Server-backed fields are filled only when a site exists, and
        /// any exception in that block is swallowed, leaving the remaining fields at their
        /// defaults. Logging, account and experimental fields are filled in every case.
        /// AccountInfoHasChanged is cleared last, after all assignments.
        /// </summary>
        private void PopulateSettingsView(SettingsViewModel vm)
        {
            try
            {
                // Without a site there is no service to ask, so all server-backed fields are
                // skipped.
                if (this.Factory.Site != null)
                {
                    vm.ArchiveWhenCreatedFromZenreTixCRM = this.Preferences.ArchiveMailSentFromZenreTix;
                    vm.ArchiveWhenWrittenToAssociates = this.Preferences.ArchiveMailToAssociates;
                    vm.ArchiveWhenCreatedFromEmailClient = this.Preferences.ArchiveMailSentFromMailClient;
                    vm.ArchiveWhenReplyingToEmailsFromCRM = this.Preferences.ArchiveRepliesFromZenreTix;
                    vm.ArchiveWhenForwardingEmailsFromCRM = this.Preferences.ArchiveForwardsFromZenreTix;
                    vm.ArchiveWhenSendingAppointmentsFromCRM = this.Preferences.ArchiveAppointmentsFromZenreTix;
                    vm.ArchiveWhenSendingDocumentsFromCRM = this.Preferences.ArchiveDocumentsFromZenreTix;
                    // Each feature check here is its own server call.
                    vm.IsInvitationsEnabled = this.SupportsAppointmentUpdates;
                    vm.ServerFeatures = GetMailLinkServerFeatures().ToString();

                    ICollection<Match> emailTypes = null;
                    try
                    {
                        emailTypes = Service.GetItems(ItemType.FirstClassObject); // Get all s_firstcls
                        emailTypes = emailTypes.ToLocale();
                    }
                    catch (Exception)
                    {
                        // If the list cannot be fetched, a single default entry with Id "-1" is
                        // offered and the account section is requested.
                        emailTypes = new List<Match>();
                        emailTypes.Add(new Match()
                        {
                            Id = "-1",
                            Text = ResourceStrings.SR_DD_DEFAULT,
                            DisplayValue = ResourceStrings.SR_DD_DEFAULT
                        });
                        vm.AskForAccountInformation = true;
                    }

                    // Both pickers share the same list instance.
                    vm.IncomingEmailTypes = emailTypes;
                    vm.OutgoingEmailTypes = emailTypes;

                    var incomingId = this.Preferences.DefaultIncomingEmailTypeID.ToString();
                    var outgoingId = this.Preferences.DefaultOutgoingEmailTypeID.ToString();
                    // A stored id of 0 means no choice; then the type whose DisplayValue is
                    // MAILINC.MSG (incoming) or MAIL.MSG (outgoing), ignoring case, is
                    // preselected. A stored id no longer in the list gives null.
                    if (incomingId != "0")
                    {
                        vm.DefaultIncomingEmailType = emailTypes.Where(t => t.Id == incomingId).FirstOrDefault();
                    }
                    else
                    {
                        vm.DefaultIncomingEmailType = emailTypes.Where(t => string.Compare(t.DisplayValue, "MAILINC.MSG", true) == 0).FirstOrDefault();
                    }

                    if (outgoingId != "0")
                    {
                        vm.DefaultOutgoingEmailType = emailTypes.Where(t => t.Id == outgoingId).FirstOrDefault();
                    }
                    else
                    {
                        vm.DefaultOutgoingEmailType = emailTypes.Where(t => string.Compare(t.DisplayValue, "MAIL.MSG", true) == 0).FirstOrDefault();
                    }

                    vm.ShowAllTemplates = this.Preferences.ShowAllTemplates;
                    // Notes disables deleting after archive and the size warning.
                    var isNotes = this.EmailClient == EmailClient.Notes;
                    vm.DeleteEmailAfterArchive = !isNotes && this.Preferences.DeleteAfterArchive;
                    vm.DeleteEmailAfterArchiveEnabled = !isNotes;
                    vm.CloseEmailAfterArchive = this.Preferences.CloseAfterArchive;
                    vm.UseEmailBodyFromZenreTix = this.Preferences.UseSoMailBody;
                    vm.UseEmailBodyFromClient = !this.Preferences.UseSoMailBody;
                    vm.EnableWarningAttachmentSizeUI = !isNotes;
                    vm.WarningUseAttachmentSize = this.Preferences.WarnAboutLargeAttachments;
                    vm.WarningAttachmentSize = this.Preferences.LargeAttachmentWarningTreshold;
                    vm.IsSynchronizerEnabled = this.Preferences.IsUsingSynchronizer;
                    // An active synchronizer forces the appointment option off.
                    vm.CreateUpdateAppointmentsInSO = !vm.IsSynchronizerEnabled && this.Preferences.CreateUpdateAppointmentsInSO;
                }
            }
            catch (Exception)
            {
            }

            // Filled outside the try block, so these fields are set even when the server part
            // failed.
            vm.EnableLogging = Log.Settings.EnableDebug;
            vm.ViewLogCommand = new DelegateCommand(this.ViewLogFile);

            // Account fields come from the stored site, not from the server.
            var site = this.Factory.Site;
            if (site != null)
            {
                vm.WebServiceUrl = site.ServiceUrl;
                // Uses the stored CS URL when present, otherwise asks the server and ignores
                // failures.
                if (string.IsNullOrEmpty(site.CsURL))
                {
                    try
                    {
                        vm.CsTicketUrl = this.Service.GetConfiguration("CSSoapTicketUrl");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    vm.CsTicketUrl = site.CsURL;
                }

                vm.UserName = site.SoUsername;
                vm.Password = site.SoPassword;
            }

            // The experimental fields mirror what ShowPreferenceDialog writes back after OK.
            vm.ShowExperimentalSettings = LocalPreferences.Instance.ExperimentalFeaturesEnabled;
            vm.ArchiveStrategy = LocalPreferences.Instance.ExperimentalArchiveStrategy;
            vm.ArchiveStrategies = this.ExportStrategies;
            vm.AutoArchiveEmails = LocalPreferences.Instance.ExperimentalAutoArchiveEmails;
            vm.EnableMailExport = LocalPreferences.Instance.ExportEnabled;
            vm.EnableFixEmailButton = LocalPreferences.Instance.ExperimentalFixEmailButtonEnabled;
            vm.EnableAutoFixEmail = LocalPreferences.Instance.ExperimentalFixEmailAutomatically;
            vm.EnableContexualSaleAndProjectHints = LocalPreferences.Instance.EnableContexualSaleAndProjectHints;
            vm.EnableCOMEmailImport = LocalPreferences.Instance.ExperimentalEnableCOMEmailImport;
            vm.EnableSoMailparserInExternalProcess = LocalPreferences.Instance.EnableSoMailparserInExternalProcess;
            // Cleared after every field is assigned, so its value at save time reflects only
            // changes made after this method.
            vm.AccountInfoHasChanged = false;
        }

        /// <summary>
        /// Opens the log file in Notepad from the Windows folder; if that fails, a message box
        /// gives the file path.
        /// </summary>
        private void ViewLogFile(object sender)
        {
            var notepadPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "notepad.exe");

            try
            {
                Process.Start(notepadPath, Log.Settings.LogFile);
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(string.Format("Unable to start Notepad to show the log. The log file is located in {0}", Log.Settings.LogFile));
            }
        }

        /// <summary>
        /// Finds the sender in the CRM and opens the match through SoProtocol. With no matches, it
        /// either shows a not-recognised message and returns false or, with addUnknownAddress,
        /// starts registration with no dialog state to update. Several matches open the chooser. A
        /// missing site throws SoNotConfiguredException, which is reported as Failed and then
        /// handled by SafeServiceExecute's not-configured dialog.
        /// </summary>
        public bool LookupSender(String senderEmail, String senderName, bool addUnknownAddress)
        {
            return SafeServiceExecute(() =>
            {
                ReportUsageData("lookup", UsageResult.Clicked);

                try
                {
                    // Checked before calling the server so an unconfigured client gets the
                    // configuration prompt instead of a connection error.
                    if (this.Factory.Site == null)
                    {
                        // Not configured - no settings to find.
                        throw new SoNotConfiguredException();
                    }

                    // Null and empty results are both treated as not found.
                    var matchItems = this.Service.LookupPerson(senderEmail, senderName);

                    if (matchItems == null || matchItems.Count == 0)
                    {
                        // Not found in ZenreTix CRM!
                        if (!addUnknownAddress)
                        {
                            MessageBox.Show(ResourceStrings.ML_EMAIL_NOT_RECOGNISED, ResourceStrings.ML_PRODUCT_NAME);
                            return false;
                        }
                        else
                        {
                            var archiveInfo = new ArchiveInfo() { Address = senderEmail, Name = senderName };
                            return SaveEmailToZenreTix(archiveInfo, null);
                        }
                    }

                    // A null target, e.g. when no single match could be chosen, ends in false.
                    var soUrl = this.GetSoProtocolTargetFor(senderEmail, matchItems);
                    if (soUrl != null)
                    {
                        this.StartSoProtocol(soUrl);
                        return true;
                    }

                    return false;
                }
                catch (Exception)
                {
                    ReportUsageData("lookup", UsageResult.Failed);
                    throw;
                }
            }, true);
        }

        /// <summary>
        /// One match is used directly; any other count opens the chooser.
        /// </summary>
        private SoProtocolTarget GetSoProtocolTargetFor(string senderEmail, ICollection<Match> possibleMatches)
        {
            if (possibleMatches.Count == 1)
            {
                return SoProtocolTarget.GetFor(possibleMatches.FirstOrDefault());
            }

            return this.ShowMultipleEmailAddresses(senderEmail, possibleMatches);
        }

        /// <summary>
        /// Builds the SoProtocol start string from the target, the personize feature flag and the
        /// web site URL, then launches it; a null target does nothing.
        /// </summary>
        public void StartSoProtocol(SoProtocolTarget target)
        {
            if (target == null)
            {
                return;
            }

            // Null for non-web sites or a blank SiteUrl.
            var siteUrl = GetSiteUrl();

            string start = SoProtocol.GetFor(target, this.GetMailLinkServerFeatures().SupportsPersonize, siteUrl);

            this.LaunchUrl(start);
        }

        private String GetSiteUrl()
        {
            SiteInfo site = this.Factory.Site;

            // All three conditions must hold; otherwise the protocol string is built without a
            // site URL.
            if (site != null && site.UseClient == ClientType.Web && !string.IsNullOrWhiteSpace(site.SiteUrl))
            {
                return site.SiteUrl;
            }

            return null;
        }

        /// <summary>
        /// Dialog-enabled wrapper; returns null on failure.
        /// </summary>
        public string GetSoMailBody(SubstitutionVariables variables)
        {
            var showDialog = true;
            string defaultValue = null;

            return this.SafeServiceExecute(() =>
            {
                return this.Service.GetSoMailBody(variables);
            }, defaultValue, showDialog);
        }

        /// <summary>
        /// Quiet check: no dialogs, and false at once if the user has cancelled a login before.
        /// </summary>
        public bool IsAssociate(string email)
        {
            var showDialog = false;
            var falseValue = false;

            return this.SafeServiceExecute(() =>
            {
                return Service.IsAssociate(email);
            }, falseValue, showDialog);
        }

        /// <summary>
        /// Null (window closed without result) and false both count as cancel.
        /// </summary>
        private static bool WasCancelled(bool? value)
        {
            return !value.HasValue || !value.Value;
        }

        /// <summary>
        /// The returned match carries this pair of sentinel ids when the call hit a permission
        /// problem; callers then show the insufficient-rights dialog.
        /// </summary>
        private static bool IsPersmissionProblem(Match result)
        {
            return result.ParentId == "-100001" && result.Id == "-100002";
        }

        /// <summary>
        /// Dialog-enabled wrapper; returns null on failure.
        /// </summary>
        public string GetTaskInfo(string TaskId)
        {
            bool showDialog = true;
            string defaultValue = null;

            return SafeServiceExecute(() =>
            {
                return this.Service.GetTaskInfo(TaskId);
            }, defaultValue, showDialog);
        }

        /// <summary>
        /// Dialog-enabled; the executer returns true only so it fits the bool wrapper, and the
        /// result is dropped.
        /// </summary>
        public void DeleteTaskInfo(string TaskId)
        {
            bool showDialog = true;

            SafeServiceExecute(() =>
            {
                this.Service.DeleteTaskInfo(TaskId);
                return true;
            }, showDialog);
        }

        /// <summary>
        /// Quiet lookup that returns null on failure; each call also reports Clicked for the
        /// emailtemplate area.
        /// </summary>
        public DocumentTemplateInfo[] GetDocumentTemplates(params string[] extension)
        {
            ReportUsageData("emailtemplate", UsageResult.Clicked);

            bool showDialog = false;
            DocumentTemplateInfo[] defaultValue = null;

            return SafeServiceExecute(() =>
            {
                return this.Service.GetDocumentTemplates(extension);
            }, defaultValue, showDialog);
        }

        /// <summary>
        /// Dedicated-template variant: predefined document-template matches with empty filters;
        /// null on failure.
        /// </summary>
        public Match[] GetDocumentTemplates()
        {
            ReportUsageData("emailtemplate", UsageResult.Clicked);

            bool showDialog = false;
            Match[] defaultValue = null;

            return SafeServiceExecute(() =>
            {
                return this.Service.GetMatchesByType(MatchType.DocTemplatePredefined, String.Empty, String.Empty).ToArray();
            }, defaultValue, showDialog);
        }
        /// <summary>
        /// With dedicated email templates, the server matches are returned as they are. Otherwise
        /// .somail document templates are mapped to matches: Id from DocumentTemplateId, Text from
        /// Name, ParentText from FileName, and ParentId set to "True". If the quiet lookup fails
        /// and returns null, Select throws.
        /// </summary>
        public Match[] GetEmailTemplates()
        {
            if (SupportsDedicatedEmailTemplates)
            {
                return GetDocumentTemplates();
            }
            return GetDocumentTemplates(".somail").Select(c => new Match { Id = c.DocumentTemplateId.ToString(), ParentText = c.FileName, Text = c.Name, ParentId = bool.TrueString }).ToArray();
        }

        /// <summary>
        /// Fetches a merged document for contact, person and template. data is set only when the
        /// call succeeds and stays null otherwise; tmpData exists because the lambda cannot assign
        /// the out parameter.
        /// </summary>
        public bool GetMergedDocument(int contactId, int personId, int documentId, out byte[] data)
        {
            // this iterface is used from the dll when replying, forwarding and creating mails out of sopro. Also crmTasks
            byte[] tmpData = null;
            data = null;

            bool result = SafeServiceExecute(() =>
            {
                return this.Service.GetMergedDocument(contactId, personId, documentId, out tmpData);
            }, true);

            if (result == true)
            {
                data = tmpData;
            }

            return result;
        }

        /// <summary>
        /// Shows the new-email dialog for a template and, on create, merges the document on the
        /// server. Returns true after a positive close and then sets docInfo to the created
        /// document; on cancel or failure docInfo stays null.
        /// </summary>
        public bool CreateEmailFromTemplate(int templateId, string templateName, out DocumentInfo docInfo)
        {
            // this is second iterface used from the dll when replying, forwarding and creating mails out of sopro. Also crmTasks

            DocumentInfo documentInfo = null;
            docInfo = null;
            bool result = SafeServiceExecute(() =>
            {
                var vm = new NewDocumentViewModel();
                // The state supplies document types, visibility options and the preselected person
                // for this template.
                var documentState = this.Service.GetNewDocumentDialogState(templateId);

                vm.DocumentTypes = documentState.DocumentTypes;

                ICollection<Match> templates = null;
                // Template lookup problems fall back to a single default entry with Id "-1", so
                // the dialog still opens.
                try
                {
                    templates = GetEmailTemplates();
                    templates = templates.ToLocale();
                }
                catch (Exception)
                {
                    templates = new List<Match>();
                    templates.Add(new Match()
                    {
                        Id = "-1",
                        Text = ResourceStrings.SR_DD_DEFAULT,
                        DisplayValue = ResourceStrings.SR_DD_DEFAULT
                    });
                }

                // Overwrites the state's document types set above with the template list.
                vm.DocumentTypes = templates;

                // A template id preselects that entry; 0 selects the entry whose DisplayValue is
                // MAIL.MSG, ignoring case.
                if (templateId != 0)
                {
                    vm.SelectedDocumentType = templates.Where(t => t.Id == templateId.ToString()).FirstOrDefault();
                }
                else
                {
                    vm.SelectedDocumentType = templates.Where(t => string.Compare(t.DisplayValue, "MAIL.MSG", true) == 0).FirstOrDefault();
                }

                vm.VisibleForOptions = documentState.VisibleFor;
                vm.DateCreatedValue = DateTime.Now;


                // Dedicated templates load the languages of the chosen template whenever it
                // changes. An empty list becomes one default entry with Id "0", and a placeholder
                // text on the first entry is replaced by the localised default. Without dedicated
                // templates, only that default language is offered.
                if (SupportsDedicatedEmailTemplates)
                {
                    vm.IsLanguageEnabled = true;
                    vm.TemplateUpdatedCommand = new DelegateCommand(_ =>
                    {
                        if (vm.SelectedTemplate != null)
                        {
                            // Languages are fetched per template id from the server on each
                            // change.
                            var langs = this.Service.GetMatchesByType(MatchType.DocTemplateLanguage, vm.SelectedTemplate.Id, "");

                            if (langs.Count == 0)
                            {
                                langs = new List<Match>();
                                langs.Add(new Match()
                                {
                                    Id = "0",
                                    Text = ResourceStrings.SR_DD_DEFAULT,
                                    DisplayValue = ResourceStrings.SR_DD_DEFAULT
                                });
                            }
                            else
                            {
                                var match = langs.First();
                                if (match.Text == "[SR_DD_DEFAULT]")
                                {
                                    match.Text = ResourceStrings.SR_DD_DEFAULT;
                                    match.DisplayValue = ResourceStrings.SR_DD_DEFAULT;
                                }
                            }

                            vm.AvailableLanguages = langs;
                        }
                    });
                }
                else
                {
                    vm.AvailableLanguages = new Match[] {
                        new Match() {
                            Id = "0",
                            Text = ResourceStrings.SR_DD_DEFAULT,
                            DisplayValue = ResourceStrings.SR_DD_DEFAULT
                        }
                    };
                }

                // The template id is passed to the view model as a bare Match that carries only
                // the id.
                vm.SelectedTemplate = new Match
                {
                    Id = templateId.ToString()
                };





                // An empty name gives the plain new-email title.
                if (templateName != "")
                {
                    vm.WindowTitle = ResourceStrings.ML_NEW_EMAIL + " - " + templateName;
                }
                else
                {
                    vm.WindowTitle = ResourceStrings.ML_NEW_EMAIL;
                }

                // Same "-1" relabelling as the archive dialogs; First throws if the entry is
                // missing.
                if (vm.VisibleForOptions.Count > 0)
                {
                    vm.VisibleForOptions = vm.VisibleForOptions.ToList();

                    var allItem = vm.VisibleForOptions.Where(el => el.Id == "-1").First();
                    allItem.Text = ResourceStrings.SR_ALL_ITEM;
                    vm.SelectedVisibleFor = allItem;
                }

                vm.SelectedPerson = documentState.Person;

                vm.DoCreate += () =>
                {
                    // GetInt turns missing selections into -1: reading Id on a null selection
                    // throws inside the lambda and is caught.
                    var contactId = GetInt(() => vm.SelectedContact.Id);
                    var personId = GetInt(() => vm.SelectedPerson.Id);
                    var saleId = GetInt(() => vm.SelectedSale.Id);
                    var projectId = GetInt(() => vm.SelectedProject.Id);
                    var selectedTemplateId = GetInt(() => vm.SelectedTemplate.Id);

                    var ok = false;
                    byte[] data;

                    // Dedicated templates use the streamed merge, with subject and language taken
                    // from SelectedLanguage.ParentText; otherwise the single call below merges
                    // directly.
                    if (SupportsDedicatedEmailTemplates)
                    {
                        ok = this.CreateEmailFromTemplate(
                            new DocumentMergeSettings()
                            {
                                ContactId = contactId,
                                PersonId = personId,
                                ProjectId = projectId,
                                SaleId = saleId,
                                TemplateId = selectedTemplateId,
                                Subject = vm.Subject,
                                Language = vm.SelectedLanguage.ParentText
                            }
                            , out data
                        );
                    }
                    else
                    {
                        ok = this.Service.CreateMergedDocument(vm.Subject, contactId, personId, selectedTemplateId, projectId, saleId, out data);
                    }

                    if (ok)
                    {
                        vm.DialogResult = true;

                        // documentInfo is captured from the outer method and copied to docInfo
                        // only if the dialog returns true.
                        documentInfo = new DocumentInfo();
                        documentInfo.ContactId = contactId;
                        documentInfo.PersonId = personId;
                        documentInfo.SaleId = saleId;
                        documentInfo.ProjectId = projectId;
                        documentInfo.Title = vm.Subject;
                        documentInfo.TemplateId = selectedTemplateId;
                        // Wraps the merged bytes; the memory stream is disposed when the using
                        // block ends, right after DocumentStream is constructed from it.
                        using (var ms = new MemoryStream(data))
                        {
                            documentInfo.BinaryStream = new DocumentStream(ms);
                        }

                        ReportUsageData("emailtemplate", UsageResult.Completed);
                    }
                    else
                    {
                        // A failed merge closes the dialog with false and reports Failed.
                        vm.DialogResult = false;
                        ReportUsageData("emailtemplate", UsageResult.Failed);
                        DialogHelper.ShowErrorDialog(ResourceStrings.ML_FAILED_CREATE_EMAIL, false);
                    }
                };

                var window = new NewDocumentWindow(this.Service, vm);

                var prefs = LocalPreferences.Instance.NewDocument;
                prefs.ApplyTo(vm, window);

                if (WasCancelled(DialogHelper.ShowAsModalChild(window, prefs)))
                {
                    return false; // User cancelled the dialog
                }

                prefs.GetFrom(vm, window);

                return true;
            }, true);

            if (result)
            {
                docInfo = documentInfo;
            }

            return result;
        }

        /// <summary>
        /// Streams a merged document: begin on the server, download fileSize bytes by stream id,
        /// then end. A failure in begin or transfer throws SoException after a best-effort end.
        /// Unlike GetDocumentStreamImpl, this returns the end call's result, so a failed close
        /// makes the whole create report false even though the data was read.
        /// </summary>
        private bool CreateEmailFromTemplate(DocumentMergeSettings documentMergeSettings, out byte[] data)
        {
            string streamId;
            long fileSize;
            // The server merges using the settings and reports the stream id and size to download.
            if (!Service.BeginCreateMergedDocumentEx(documentMergeSettings, out streamId, out fileSize))
            {
                Log.TraceError("Error initiating reading of document with ID " + documentMergeSettings.TemplateId);
                throw new SoException("Error initiating document download.");
            }


            // The download reads exactly fileSize bytes through the stream id.
            if (!FileDownloadHelper.DownloadDocumentWithStreamId(Service, streamId, fileSize, out data))
            {
                Log.TraceError("Error reading document with ID " + documentMergeSettings.TemplateId);

                // Try to cleanup session on server
                try
                {
                    Service.EndReadDocumentStream(streamId);
                }
                catch
                {
                }

                throw new SoException("Error transferring document!");
            }

            var succeded = Service.EndReadDocumentStream(streamId);

            if (!succeded)
            {
                Log.TraceError("Error cleaning up after reading document with ID " + documentMergeSettings.TemplateId + ". Attachment has already been downloaded. This is a server-issue, not a client issue. Ignoring.");
            }

            return succeded;
        }

        /// <summary>
        /// Creates an email from a template without any dialog. Dedicated templates merge with only
        /// the template id. Otherwise the company and person from the dialog state are parsed, and
        /// missing ones are sent as 0. The returned document has zero link ids and an empty title.
        /// Failures show the create-email error and return false, and docInfo is set only on
        /// success.
        /// </summary>
        public bool CreateEmailFromTemplateWithoutDialog(out DocumentInfo docInfo, int templateId)
        {
            DocumentInfo documentInfo = null;
            docInfo = null;
            bool response = SafeServiceExecute(() =>
            {
                // Used only for the company and person; the dedicated path ignores them.
                var documentState = this.Service.GetNewDocumentDialogState(templateId);

                var person = documentState.Person;
                var contact = documentState.Company;

                // this is tird iterface used from the dll when replying, forwarding and creating mails out of sopro. Also crmTasks
                bool ok;
                byte[] data;

                if (SupportsDedicatedEmailTemplates)
                {
                    ok = this.CreateEmailFromTemplate(new DocumentMergeSettings { TemplateId = templateId }, out data);
                }
                else
                {
                    // int.Parse throws on a non-numeric id; the wrapper then returns false.
                    ok = this.Service.CreateMergedDocument(string.Empty, int.Parse(contact == null ? "0" : contact.Id), int.Parse(person == null ? "0" : person.Id),
                        templateId, 0, 0, out data);
                }

                if (ok)
                {
                    documentInfo = new DocumentInfo();
                    documentInfo.ContactId = 0;
                    documentInfo.PersonId = 0;
                    documentInfo.SaleId = 0;
                    documentInfo.ProjectId = 0;
                    documentInfo.Title = "";
                    documentInfo.TemplateId = templateId;
                    using (var ms = new MemoryStream(data))
                    {
                        documentInfo.BinaryStream = new DocumentStream(ms);
                    }

                    ReportUsageData("emailtemplate", UsageResult.Completed);

                }
                else
                {
                    ReportUsageData("emailtemplate", UsageResult.Failed);
                    DialogHelper.ShowErrorDialog(ResourceStrings.ML_FAILED_CREATE_EMAIL, false);
                    return false;
                }


                return true;

            }, true);

            if (response)
            {
                docInfo = documentInfo;
            }

            return response;
        }

        /// <summary>
        /// Runs execute and parses its result as an int; any exception, including a null reference
        /// or a non-numeric string, yields defaultValue. "12" gives 12, and a null selection gives
        /// -1.
        /// </summary>
        private int GetInt(Func<string> execute, int defaultValue = -1)
        {
            var result = defaultValue;

            try
            {
                result = int.Parse(execute());
            }
            catch (Exception)
            {
                // silent, is only used to combine nullcheck and string to int
            }

            return result;
        }


        /// <summary>
        /// Probes the service with Hello outside SafeServiceExecute, so no dialogs appear; any
        /// exception, including one from service creation, returns false.
        /// </summary>
        public bool Authenticate()
        {
            try
            {
                Service.Hello();
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Bool shortcut in which false is the fallback value.
        /// </summary>
        public bool SafeServiceExecute(Func<bool> executer, bool allowRelogin = true)
        {
            return SafeServiceExecute(executer, false, allowRelogin);
        }

        /// <summary>
        /// Runs executer under the service error policy and returns its result or falseValue,
        /// clearing UserHasCancelledLogin on success. Login cancellations, authentication failures
        /// and hard errors set that flag, after which calls with allowRelogin false return
        /// falseValue at once. Not-configured, deactivated-server and timeout errors can show a
        /// retry dialog and loop again when it returns true. ThreadAbortException, direct or
        /// wrapped, is rethrown; any other exception is logged, shown when allowRelogin is true,
        /// and yields falseValue.
        /// </summary>
        public T SafeServiceExecute<T>(Func<T> executer, T falseValue, bool allowRelogin = true)
        {
            bool done = true;

            // Quiet calls give up immediately after an earlier cancelled login.
            if (!allowRelogin && UserHasCancelledLogin)
            {
                return falseValue;
            }

            var result = falseValue;

            // done is true on the first pass and later holds the retry answer from the looping
            // catch blocks. For quiet calls the loop also stops once a login has been cancelled.
            while (done && (!UserHasCancelledLogin || allowRelogin))
            {
                try
                {
                    // A frozen service blocks dialog-enabled calls; quiet calls still run.
                    if (_serviceIsFrozen && allowRelogin)
                    {
                        DialogHelper.ShowFrozenDialog();
                        return falseValue;
                    }

                    result = executer();
                    // Any success clears the flag, so quiet calls work again after a good call.
                    UserHasCancelledLogin = false;

                    return result;
                }
                catch (MLCriticalErrorException ex)
                {
                    Log.TraceError("Failed to communicate with ZenreTix - Underlying issue: ", ex);

                    if (allowRelogin)
                    {
                        DialogHelper.ShowErrorDialog(ResourceStrings.ML_COMM_FAILURE, false);
                    }

                    // Critical errors always set the cancelled flag; the message appears only on
                    // dialog-enabled calls.
                    UserHasCancelledLogin = true;

                    return falseValue;
                }
                catch (SoCSNotConfiguredException ex)
                {
                    Log.TraceError("Failed to execute CustomerService", ex);
                    DialogHelper.ShowErrorDialog(ResourceStrings.ML_CS_POSSIBLE_ERRORS_8, false);
                    return falseValue;
                }
                catch (SoNotConfiguredException)
                {
                    // Implies that the linking of email-clients has been started
                    done = false;

                    // Quiet calls do not prompt: done stays false, the loop ends, and result still
                    // holds falseValue.
                    if (allowRelogin)
                    {
                        // The dialog's answer decides whether executer runs again; declining marks
                        // the login cancelled.
                        done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_NOT_CONFIGURED, true);

                        if (!done)
                        {
                            UserHasCancelledLogin = true;
                        }
                    }
                    continue;
                }
                catch (SoServerDeactivatedException)
                {
                    // Tenant has been deleted
                    done = false;

                    if (allowRelogin)
                    {
                        done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_TENANT_DELETED, true);

                        if (!done)
                        {
                            UserHasCancelledLogin = true;
                        }
                    }
                    continue;
                }
                catch (SoLoginCancelException)
                {
                    // A cancelled login returns at once without any dialog.
                    UserHasCancelledLogin = true;
                    return falseValue;
                }
                catch (SoTimeOutException ex)
                {
                    Log.TraceError("Operation timeout at server level", ex);

                    // Timeouts prompt even on quiet calls, and a true answer runs executer again.
                    done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_SERVER_TIMEOUT, true);
                    continue;
                }
                catch (SoAuthFailedException)
                {
                    // Authentication failures, from either exception type, return quietly and mark
                    // the login cancelled.
                    UserHasCancelledLogin = true;
                    return falseValue;
                }
                catch (MLAuthenticationFailedException)
                {
                    UserHasCancelledLogin = true;
                    return falseValue;
                }
                catch (SoNotSupportedException)
                {
                    // A not-supported error prompts but never retries; the answer only decides the
                    // cancelled flag.
                    done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_NOT_SUPPORTED, true);

                    if (!done)
                    {
                        UserHasCancelledLogin = true;
                    }
                    return falseValue;
                }
                catch (SoServerUnavailableException ex)
                {
                    Log.TraceError("Unable to detect server on " + ex.ToString());

                    // Quiet calls mark the login cancelled without a prompt; dialog calls ask
                    // first.
                    done = false;

                    if (allowRelogin)
                    {
                        done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_COMM_FAILURE, true);
                    }

                    if (!done)
                    {
                        UserHasCancelledLogin = true;
                    }
                    return falseValue;
                }
                catch (SoServerErrorException ec)
                {
                    Log.TraceError("Server error in SafeServiceExecute: ", ec);

                    // Server errors prompt even on quiet calls, yet always return falseValue
                    // instead of retrying.
                    done = DialogHelper.ShowErrorDialog(ResourceStrings.ML_COMM_FAILURE, true);

                    if (!done)
                    {
                        UserHasCancelledLogin = true;
                    }
                    return falseValue;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw; //Neat trick to let running of thread stop when sopro resets
                }
                catch (Exception ec)
                {
                    // ThreadAbortException can arrive wrapped; rethrowing keeps thread aborts from
                    // being turned into error dialogs.
                    var threadException = ec.InnerException as System.Threading.ThreadAbortException;
                    if (threadException != null)
                    {
                        throw;
                    }

                    Log.TraceError("Exception in SafeServiceExecute: ", ec);
                    // Any unclassified failure also makes later quiet calls skip the server until
                    // something succeeds.
                    UserHasCancelledLogin = true;
                    if (allowRelogin)
                    {
                        // Service-call failures get the generic communication message instead of
                        // the raw exception text.
                        if (ec.Message.Contains("Service call failed"))
                        {
                            DialogHelper.ShowErrorDialog(ResourceStrings.ML_COMM_FAILURE, false);
                        }
                        else
                        {
                            DialogHelper.ShowErrorDialog(ec.Message, false);
                        }
                    }

                    return falseValue;
                }
            }
            // Reached only when the loop stops without a return, after a declined retry or a quiet
            // not-configured error; result then still holds falseValue.
            return result;
        }

        /// <summary>
        /// Quiet wrapper; 0 on failure.
        /// </summary>
        public int UpdateDocument(int documentId, DocumentUpdateInfo update)
        {
            return SafeServiceExecute(() =>
            {
                return this.Service.UpdateDocument(documentId, update);
            }, 0, false);
        }

        /// <summary>
        /// Quiet wrapper; null on failure.
        /// </summary>
        public ContactInfo GetContact(int contactId)
        {
            return SafeServiceExecute(() =>
            {
                return this.Service.GetContact(contactId);
            }, null, false);
        }

        /// <summary>
        /// Quiet wrapper; null on failure.
        /// </summary>
        public string SubstituteTemplateVariables(TemplateVariablesInfo templateVariables)
        {
            return SafeServiceExecute(() =>
            {
                return this.Service.SubstituteTemplateVariables(templateVariables);
            }, null, false);
        }

        /// <summary>
        /// Best-effort usage reporting: every failure is swallowed so callers are never
        /// interrupted. Reading Service can create the service if none exists yet.
        /// </summary>
        public void ReportUsageData(string usageArea, UsageResult usageResult)
        {
            try
            {

                // The report is built locally from the area and result before the single service
                // call.
                var usageReport = UsageStatReportHelper.CreateUsageStatReport(usageArea, usageResult);

                this.Service.ReportUsageData(usageReport);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
