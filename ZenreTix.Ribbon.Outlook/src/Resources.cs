/*
 * Looks up localized strings and bitmaps for ribbon controls through two ResourceManager instances
 * held by one lazily created shared object. Callers pass a ribbon control id, which is mapped to a
 * string resource key and read through GetLabel. Labels and screentips are then flattened with
 * RemoveLineBreaks. Ids that are not listed give an empty string instead of an exception.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text.RegularExpressions;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook {
  public class Resources {
    ResourceManager _icons;
    ResourceManager _labels;

    static Resources _instance;
    /// <summary>
    /// The object is created on first access, and every later read returns that same object.
    /// </summary>
    public static Resources Instance {
      get {
        _instance = _instance ?? (new Resources());
        return _instance;
      }
    }

    private Resources() {
      _labels = ResourceStrings.ResourceManager;
      _icons = ZenreTix.Mail.Properties.Resources.ResourceManager;
    }

    public string GetLabel(string symbol) {
      return _labels.GetString(symbol);
    }

    /// <summary>
    /// A name that is not found makes GetObject return null, which is returned unchanged. A
    /// resource that is not a Bitmap makes the cast throw; the error is logged and null is
    /// returned.
    /// </summary>
    public Bitmap GetImage(string iconName) {
      try {
        var resourceObj = _icons.GetObject(iconName);
        return (Bitmap)resourceObj;
      }
      catch (Exception e) {
        Log.TraceError("Error encountered trying to obtain resources. ", e);
      }
      return null;
    }

    /// <summary>
    /// Ids ending in "Item" or "Inline" share the label of their base control. An unknown id is
    /// logged and yields "", because RemoveLineBreaks turns the initial "" or a null into "".
    /// </summary>
    public string GetLabelForControl(string controlId) {
      var label = "";

      switch (controlId) {
        case "ZenreTixGroup":
        case "ZenreTixGroupInline":
          label = GetLabel("SR_ZenreTix");
          break;
        case "GroupMailNewOverride":
          label = GetLabel("SR_NEW");
          break;
        case "ZenreTixEmailTemplates":
          label = GetLabel("ML_NEW_SOMESSAGE_CAPTION");
          break;
        case "SplitMenuRead":
        case "SplitMenuReadItem":
          label = GetLabel("SR_Archive_Email");
          break;
        case "ArchiveOnCompany":
        case "ArchiveOnCompanyItem":
          label = GetLabel("ML_ARCHIVE_EMAIL") + "...";
          break;
        case "ArchiveAsTask":
        case "ArchiveAsTaskItem":
          label = GetLabel("ML_ARCHIVE_AS_APPOINTMENT") + "...";
          break;
        case "ArchiveAttachments":
        case "ArchiveAttachmentsItem":
          label = GetLabel("ML_ARCHIVE_ATTACHMENTS_DOTS");
          break;
        case "ArchiveOnRequest":
        case "ArchiveOnRequestItem":
          label = GetLabel("ML_ARCHIVE_AS_REQUEST_DOTS");
          break;
        case "LookupButtonRead":
        case "LookupButtonReadItem":
          label = GetLabel("ML_LOOKUP_SENDER");
          break;
        case "AddRecipientButton":
          label = GetLabel("ML_ADD_RECIPIENT");
          break;
        case "AttachDocument":
        case "AttachDocumentInline":
          label = GetLabel("ML_ATTACH_DOCUMENT");
          break;
        case "OpenPreferences":
          // The trailing dots are stripped from the caption, so "Options..." would become
          // "Options".
          label = GetLabel("ML_OPTIONS_CAPTION").Replace("...", "");
          break;
        default:
          Log.TraceError("Resources.GetLabel Unknown symbol " + controlId);
          break;
      }

      label = RemoveLineBreaks(label);

      return label;
    }

    /// <summary>
    /// Maps a period index from 0 to 6 to its criteria label. Any other index, including a negative
    /// one, returns "???".
    /// </summary>
    public string GetPeriodText(int periodindex) {
      switch (periodindex) {
        case 0:
          return GetLabel("SR_CRITERIA_LASTWEEK"); // last week
        case 1:
          return GetLabel("SR_CRITERIA_LASTMONTH"); // last month
        case 2:
          return GetLabel("SR_CRITERIA_THISMONTH"); // this month
        case 3:
          return GetLabel("SR_CRITERIA_NEXTMONTH"); // next month
        case 4:
          return GetLabel("SR_CRITERIA_LAST_YEAR"); //last year
        case 5:
          return GetLabel("SR_REPORTER_15"); // custom
        case 6:
          return GetLabel("SR_REPORTER_4069"); //now
        default:
          return "???";
      }
    }

    /// <summary>
    /// Returns an empty string for every control id and only writes a trace entry.
    /// </summary>
    public string GetSupertip(string controlId) {
      Log.Trace("GetSupertip called, but nothing to return.");
      return string.Empty;
    }

    /// <summary>
    /// Only the four archive commands and their "Item" variants have a description; any other id
    /// returns "". Unlike labels and screentips, this text is returned without line-break removal.
    /// </summary>
    public string GetDescription(string controlId) {
      string desc = "";
      switch (controlId) {
        case "ArchiveOnRequest":
        case "ArchiveOnRequestItem":
          desc = GetLabel("ML_MOVE_INTO_CS_AS_REQUEST");
          break;
        case "ArchiveOnCompany":
        case "ArchiveOnCompanyItem":
          desc = GetLabel("ML_ARCHIVE_EMAIL_IN_ZENRETIX_ON_SENDERS_CONTACT");
          break;
        case "ArchiveAsTask":
        case "ArchiveAsTaskItem":
          desc = GetLabel("ML_ARCHIVE_APPOINTMENT_IN_ZENRETIX");
          break;
        case "ArchiveAttachments":
        case "ArchiveAttachmentsItem":
          desc = GetLabel("ML_ARCHIVE_ATTACHMENTS_IN_ZENRETIX");
          break;

      }

      return desc;
    }

    /// <summary>
    /// Only the sender lookup button and its item variant have a screentip; other ids return "".
    /// </summary>
    public string GetScreentip(string controlId) {
      string screentip = "";
      if (controlId == "LookupButtonRead" || controlId == "LookupButtonReadItem") {
        screentip = GetLabel("ML_LOOKUP_SENDER_SCREENTIP");
      }

      screentip = RemoveLineBreaks(screentip);
      return screentip;
    }

    /// <summary>
    /// A null input is treated as "". The regex first collapses runs of CRLF followed by one
    /// whitespace character into a single space, so "Line\r\n\tNext" becomes "Line Next". Each
    /// remaining CRLF, CR or LF is then replaced by one space.
    /// </summary>
    static public string RemoveLineBreaks(string text) {
      text = text ?? "";
      text = Regex.Replace(text, @"(\r\n)+\s", " ");
      text = text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
      return text;
    }
  }
}
