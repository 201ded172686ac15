/*
 * Holds the enabled flags, the archive-on-send flag and the split-menu tooltip and image that
 * decide how MailLink ribbon buttons appear for a window or selection. Instances come from the
 * constructor defaults, from the Enabled and Disabled presets, or from two factory methods. These
 * methods read the selected mail items through an OutlookMailLinkAdapter and dispose the selection
 * before they return.
 */
using System.Linq;

using ZenreTix.Mail;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.MailLink.Client;

namespace ZenreTix.Ribbon.Outlook {
  public class RibbonUIState {
    public ControlState SplitMenuRead { get; set; }
    public bool EnableArchiveAsEmailAndTask { get; set; }
    public bool EnableArchiveAttachments { get; set; }
    public bool EnableArchiveAsRequest { get; set; }
    public bool EnableSearchForSender { get; set; }
    public bool ArchiveEmailOnSend { get; set; }
    /// <summary>
    /// A process-wide setting that the constructor copies into each new instance.
    /// </summary>
    public static bool DefaultEnableArchiveAsEmailAndTask { get; set; }

    /// <summary>
    /// Archive-as-email and search-for-sender both start from the shared default. Attachments,
    /// request and archive-on-send start false.
    /// </summary>
    public RibbonUIState() {
      SplitMenuRead = new ControlState { SuperTip = "", ImageName = "OutlookMailLink2007Archive" };
      EnableArchiveAsEmailAndTask = DefaultEnableArchiveAsEmailAndTask;
      EnableSearchForSender = DefaultEnableArchiveAsEmailAndTask;
    }
    /// <summary>
    /// Retrieve state from mailLink object.
    /// 
    /// The SoMailItemCollection of selected items with a cache of the data we touch so 
    /// we don't cause requests to the outlook process while we are trying to read.
    /// </summary>
    public static RibbonUIState GetFromMailLink(OutlookMailLinkAdapter mailLink, object source) {
      RibbonUIState state;
      // The selection is disposed when this block ends, so every value needed later is read inside
      // it.
      using (var selected = mailLink.GetSelectedMailItemsWithRetry(source)) {
        var superTip = string.Empty;
        // A failure while reading the archived status is swallowed. It leaves the supertip empty,
        // which selects the not-archived image.
        try {
          superTip = mailLink.GetArchivedStatus(selected);
        }
        catch {
        }

        var imgName = (!string.IsNullOrEmpty(superTip)) ? "OutlookMailLink2007Archived" : "OutlookMailLink2007Archive";
        var enableActions = mailLink.GetCanArchiveInZenreTix(selected);
        // Attachments can only be enabled when archiving actions are. If enableActions is false
        // the result is false, and GetCanArchiveAttachments is never called.
        var enableAttachments = enableActions && mailLink.GetCanArchiveAttachments(selected);

        var enableRequest = mailLink.GetCanArchiveInCS(selected);
        var enableLookups = mailLink.GetCanLookupSender(selected);
        
        state = new RibbonUIState {
          SplitMenuRead = new ControlState() {
            SuperTip = superTip,
            ImageName = imgName,
          },
          EnableArchiveAsEmailAndTask = enableActions,
          EnableArchiveAttachments = enableAttachments,
          EnableArchiveAsRequest = enableRequest,
          EnableSearchForSender = enableLookups,
        };
      }

      // Runs only after the selection has been disposed.
      GarbageHelper.ForceGC();

      return state;
    }

    // In new email state, we're interested in archive-on-send status
    public static RibbonUIState GetForNewEmail(OutlookMailLinkAdapter mailLink, object source) {
      // Only the first selected item is checked, and an empty selection gives ArchiveEmailOnSend
      // false. All other flags keep their constructor defaults.
      using (var selected = mailLink.GetSelectedMailItemsWithRetry(source)) {
        var item = selected.FirstOrDefault();
        var autoArchive = item != null && item.HasAutoArchiveFlag;
        
        return new RibbonUIState() {
          ArchiveEmailOnSend = autoArchive,
        };
      }
    }

    // Enable all UI
    public static RibbonUIState Enabled {
      // Each read builds a new instance, so a caller can change the result without affecting
      // anyone else.
      get {
        return new RibbonUIState() {
          EnableArchiveAsEmailAndTask = true,
          EnableArchiveAttachments = true,
          EnableSearchForSender = true,
          EnableArchiveAsRequest = true,
          SplitMenuRead = new ControlState {
            ImageName = "OutlookMailLink2007Archive",
            SuperTip = "",
          }
        };
      }
    }

    // Disable all UI
    public static RibbonUIState Disabled {
      get {
        return new RibbonUIState() {
          EnableArchiveAsEmailAndTask = false,
          EnableArchiveAttachments = false,
          EnableSearchForSender = false,
          EnableArchiveAsRequest = false,
          SplitMenuRead = new ControlState {
            ImageName = "OutlookMailLink2007Archive",
            SuperTip = "",
          }
        };
      }
    }
  }

  /// <summary>
  /// Tooltip text and image resource name for a single ribbon control.
  /// </summary>
  public class ControlState {
    public string SuperTip { get; set; }
    public string ImageName { get; set; }
  }
}
