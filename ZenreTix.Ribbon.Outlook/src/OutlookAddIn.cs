/*
 * Connects the add-in to Outlook when it starts. It builds the ribbon, the mail link adapter and
 * the explorer and inspector state providers, and hands the ribbon references back to them. It
 * then routes the event handler's explorer, inspector and mail events into those providers. A send
 * and sent pair carries an archive flag across the send, and a background thread marks the ribbon
 * ready once the service answers. Shutdown disposes what Startup created.
 */
using System;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using ZenreTix.MailLink.Outlook;

namespace ZenreTix.Ribbon.Outlook
{
    public sealed partial class OutlookAddIn
    {
        /// <summary>
        /// Shared by every member here; only CreateRibbonExtensibilityObject assigns it, so all
        /// callers see one instance.
        /// </summary>
        private MailLinkRibbon _ribbon;
        private OutlookMailLinkAdapter _mailLink;
        private OutlookEventHandler _eventHandler;
        private SentItemsFolderHandler _sentItemsFolderHandler;
        private ExplorerTracker _explorerTracker;
        private ContextualExplorerStateProvider _explorerState;
        private InspectorStateProvider _inspectorState;
        private LegacyCustomizationProvider _legacyProvider;

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            // The ?? makes the first caller create the ribbon, whether that is the runtime or
            // Startup; later calls return the same object.
            return _ribbon ?? (_ribbon = new MailLinkRibbon());
        }

        private void OutlookAddIn_Startup(object sender, EventArgs e)
        {
            // Runs first, before the ribbon object is created here.
            LanguageOverrideHelper.DetectAndSetLanguageOverride();
            // Makes sure _ribbon is non-null before the providers below receive it; the return
            // value is not needed because the field keeps it.
            CreateRibbonExtensibilityObject();

            _mailLink = new OutlookMailLinkAdapter(Application);
            _mailLink.MailClient = "Microsoft Outlook";
            _mailLink.MailClientVersion = Application.Version;

            _explorerTracker = new ExplorerTracker();
            // Both providers get the same ribbon and adapter, and the ribbon gets the providers
            // back just below, so each side holds the other.
            _explorerState = new ContextualExplorerStateProvider(Application, _ribbon, _mailLink);
            _inspectorState = new InspectorStateProvider(Application, _ribbon, _mailLink);
            _ribbon.MailLink = _mailLink;
            _ribbon.ExplorerState = _explorerState;
            _ribbon.InspectorState = _inspectorState;

            _eventHandler = new OutlookEventHandler(Application);
            // Order inside the handler: ribbon flag set, tracker pointed at the current active
            // explorer, then state recomputed.
            _eventHandler.ExplorerActivated += () =>
            {
                _ribbon.ExplorerActivated = true;
                _explorerTracker.SetActive(Application.ActiveExplorer());
                _explorerState.Update();
            };
            _eventHandler.ExplorerSelectionChanged += () => _explorerState.Update();
            // Closed explorers and inspectors are removed from their state providers; opened or
            // activated ones trigger an Update.
            _eventHandler.ExplorerClose += explorer => _explorerState.Unregister(explorer);
            _eventHandler.InlineResponseOpen += mail => _explorerState.Update();
            _eventHandler.InlineResponseClose += mail => _explorerState.Update();
            _eventHandler.InspectorNew += inspector => _inspectorState.Update(inspector);
            _eventHandler.InspectorActivated += () => _inspectorState.Update();
            _eventHandler.InspectorClose += inspector => _inspectorState.Unregister(inspector);
            _eventHandler.MailSend += OnMailSend;
            _eventHandler.MailSent += OnMailSent;
            // Called only after every handler above is attached.
            _eventHandler.RegisterEvents();

            _sentItemsFolderHandler = new SentItemsFolderHandler(Application);
            // Subscribed before Publish, so any folder reported during Publish already reaches the
            // event handler's RegisterSentItemsFolder.
            _sentItemsFolderHandler.SentItemsRegistered += _eventHandler.RegisterSentItemsFolder;
            _sentItemsFolderHandler.Publish();

            var explorer = Application.ActiveExplorer();
            // The && skips the check when there is no active explorer; when no legacy
            // customization is needed, _legacyProvider stays null and Shutdown checks for that.
            if (explorer != null && LegacyCustomizationProvider.VerifyLegacyCustomizationRequired(explorer))
            {
                _legacyProvider = new LegacyCustomizationProvider(explorer, _mailLink);
                _legacyProvider.Install();
                _ribbon.LegacyProvider = _legacyProvider;
            }

            // The CRM service (sign-in included) is set up off Outlook's thread; the ribbon follows once it is ready.
            var thread = new Thread(() =>
            {
                // An exception escaping a thread's delegate would end the process, so every
                // failure here is logged instead.
                try
                {
                    // When IsReady returns false, nothing else happens and
                    // MailLinkServiceInitialized stays unset.
                    if (((ZenreTix.MailLink.Core.IMailLinkService)_mailLink.Service).IsReady())
                    {
                        _ribbon.MailLinkServiceInitialized = true;
                        _explorerState.Update();
                    }
                }
                catch (System.Exception ex)
                {
                    Log.TraceError("The MailLink service could not be initialized.", ex);
                }
            });
            // The apartment state has to be set before Start. IsBackground keeps the thread from
            // holding the process open when Outlook exits.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        // A mail written in Outlook whose archive flag was never set takes the user's preference; the
        // flag is persisted on send, as IMAP keeps it outside the item.
        private void OnMailSend(MailItem mailItem, ref bool cancel)
        {
            // An explicitly set flag is kept; only an unset one takes the preference, through
            // SetWhenTrue.
            if (!ArchiveFlagHelper.HasValueSet(mailItem))
                ArchiveFlagHelper.SetWhenTrue(mailItem, _mailLink.MailLink.Preferences.ArchiveMailSentFromMailClient);
            // Runs for every mail sent, whether or not the flag was changed just above.
            ArchiveFlagHelper.PersistFlagsFor(mailItem);
        }

        // A flagged mail that reaches a sent items folder is archived, once.
        private void OnMailSent(object item)
        {
            // SentItems_ItemAdd raises MailSent only for MailItem objects, so this cast holds.
            var mailItem = (MailItem)item;
            if (!ArchiveFlagHelper.GetPersistedFlagsFor(mailItem))
                return;
            // The flag is cleared before archiving, so it is already gone even if ArchiveDocument
            // throws.
            ArchiveFlagHelper.ClearPersistedFlagsFor(mailItem);
            _mailLink.MailLink.ArchiveDocument(SoMailItemProvider.GetFor(mailItem));
        }

        private void OutlookAddIn_Shutdown(object sender, EventArgs e)
        {
            // Each field is null-checked because Startup may not have reached it, and
            // _legacyProvider exists only when legacy customization was installed.
            if (_eventHandler != null)
                _eventHandler.Dispose();
            if (_explorerState != null)
                _explorerState.Dispose();
            if (_inspectorState != null)
                _inspectorState.Dispose();
            if (_legacyProvider != null)
                _legacyProvider.Dispose();

            _ribbon.LegacyProvider = null;
            _eventHandler = null;
            _explorerState = null;
            _inspectorState = null;
            _legacyProvider = null;

            // Static cleanup that runs whatever state the fields are in.
            OutlookMailLinkAdapter.CleanTempFiles();
        }
    }
}
