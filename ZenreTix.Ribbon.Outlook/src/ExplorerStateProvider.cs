/*
 * Specialises the deferred provider to Outlook explorers and RibbonUIState.
 * NullExplorerStateProvider never yields a context, so its parameterless Update returns at once,
 * and it reports whatever state Reset last received. ContextualExplorerStateProvider takes the
 * active explorer and builds the state from the MailLink adapter. After each completed update it
 * invalidates the ribbon and refreshes the legacy toolbar on a further deferred task.
 */
using ZenreTix.Mail.Utils;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook
{
    public abstract class ExplorerStateProvider : DeferredStateProvider<Microsoft.Office.Interop.Outlook.Explorer, RibbonUIState>
    {
        protected ExplorerStateProvider(RibbonUIState defaultState) : base(defaultState) { }

        public abstract Microsoft.Office.Interop.Outlook.Explorer GetContext();
    }

    public class NullExplorerStateProvider : ExplorerStateProvider
    {
        /// <summary>
        /// Returned by GetState and kept equal to the default by Reset; starts as Disabled.
        /// </summary>
        RibbonUIState _actualState;

        public NullExplorerStateProvider() : base(RibbonUIState.Disabled)
        {
            _contextProvider = GetContext;
            _stateProvider = GetState;

            _actualState = RibbonUIState.Disabled;
        }

        public override Microsoft.Office.Interop.Outlook.Explorer GetContext()
        {
            return null;
        }

        public override void Reset(RibbonUIState state)
        {
            _actualState = state;
            base.Reset(state);
        }

        RibbonUIState GetState(Microsoft.Office.Interop.Outlook.Explorer context)
        {
            return _actualState;
        }
    }

    public class ContextualExplorerStateProvider : ExplorerStateProvider
    {
        Microsoft.Office.Interop.Outlook.Application _outlook;
        MailLinkRibbon _ribbon;
        OutlookMailLinkAdapter _mailLink;

        public ContextualExplorerStateProvider(Microsoft.Office.Interop.Outlook.Application outlook, MailLinkRibbon ribbon, OutlookMailLinkAdapter maillink) : base(RibbonUIState.Disabled)
        {
            _outlook = outlook;
            _ribbon = ribbon;
            _mailLink = maillink;

            _completionCallback = UpdateUI;
            _contextProvider = GetContext;
            _stateProvider = GetState;
            // Requests arriving within 300 ms of each other collapse into the last one.
            _updateDelay = 300;
        }

        public override Microsoft.Office.Interop.Outlook.Explorer GetContext()
        {
            Microsoft.Office.Interop.Outlook.Explorer context = null;

            // With no context, either while preferences are being updated or before an explorer
            // has been activated, Update returns without starting a thread.
            if (MailLink.Client.MailLink.CurrentMailLink.IsUpdatingPreferences)
                return null;

            if (_ribbon.ExplorerActivated)
            {
                context = _outlook.ActiveExplorer();
            }
            return context;
        }

        //Get the UI state based on the context (explorer)
        public RibbonUIState GetState(Microsoft.Office.Interop.Outlook.Explorer window)
        {
            if (_ribbon.MailLinkServiceInitialized)
            {
                return RibbonUIState.GetFromMailLink(_mailLink, window);
            }
            else
            {
                // Until the MailLink service is initialized a new RibbonUIState is returned
                // instead of one derived from the service.
                return new RibbonUIState();
            }
        }

        protected void UpdateUI(RibbonUIState state)
        {
            _ribbon.InvalidateExplorer();

            // The legacy toolbar refresh runs on its own deferred task after the ribbon has been
            // invalidated.
            Defer.Instance.Do(() =>
            {
                _ribbon.UpdateLegacyToolbar(state);
            }).Start();
        }

        public override void Dispose()
        {
            _outlook = null;
            _ribbon = null;
            _mailLink = null;

            base.Dispose();
        }
    }
}
