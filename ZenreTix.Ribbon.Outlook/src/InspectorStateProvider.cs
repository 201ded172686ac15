using System;
using System.Threading;

using Microsoft.Office.Interop.Outlook;

using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Outlook;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook {
  /// <summary>
  /// context provider supplies currently selected inspector
  /// 
  /// stateProvider retrieves state of UI related to this inspector
  /// 
  /// Deferred.* manages background threading off outlook process and callback of UI updates when ready.
  /// </summary>
  public class InspectorStateProvider : DeferredStateProvider<Inspector, RibbonUIState>, IDisposable {
    private Application _outlook;
    private MailLinkRibbon _ribbon;
    private OutlookMailLinkAdapter _mailLink;

    public InspectorStateProvider(Application outlook, MailLinkRibbon ribbon, OutlookMailLinkAdapter maillink)
      : base(RibbonUIState.Disabled) {
      _outlook = outlook;
      _ribbon = ribbon;
      _mailLink = maillink;

      _completionCallback = UpdateUI;
      _contextProvider = GetContext;
      _stateProvider = GetState;
    }

    // retrieves the currently active Inspector item
    protected Inspector GetContext() {
      if (MailLink.Client.MailLink.CurrentMailLink.IsUpdatingPreferences)
        return null;

      return _outlook.ActiveInspector();
    }

    /// <summary>Retrieves status about current inspector item, or a default state.</summary>
    /// <remarks>
    /// 
    /// RibbonUIState is an object representing the state of certain UI elements
    /// that altered user interaction. In this case it is restricted to buttons that
    /// depend on MailLink retrieving and updating activity reports.
    /// 
    /// Note that MailLink may be null or not fully initialized yet, which means
    /// a default state is returned.
    /// </remarks>
    protected RibbonUIState GetState(Inspector window) {
      try {
        if (OutlookUtil.IsNewEmailWindow(window))
          return RibbonUIState.GetForNewEmail(_mailLink, window);

        if (_ribbon.MailLinkServiceInitialized)
          return RibbonUIState.GetFromMailLink(_mailLink, window);

        return new RibbonUIState();
      }
      catch (ThreadAbortException) {
        // Outlook doesn't like us, and it's probably trying to recover from an exception by aborting. ignore.
        throw;
      }
      catch {
      }
      return new RibbonUIState();
    }

    protected void UpdateUI(RibbonUIState ignored) {
      // since this notifies the GUI, it is a shared state
      _ribbon.InvalidateInspector();
    }

    public override void Dispose() {
      _outlook = null;
      _ribbon = null;
      _mailLink = null;
      base.Dispose();
    }
  }
}
