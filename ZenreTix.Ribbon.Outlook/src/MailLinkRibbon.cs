/*
 * Serves the ribbon XML for the Outlook explorer, the mail read window and the compose window, and
 * answers the callbacks that XML names. Outlook calls GetCustomUI for each window type and OnLoad
 * for each ribbon it builds; those ribbons are kept so that Invalidate can make Outlook call the
 * get-callbacks again. The get-callbacks read a RibbonUIState from the explorer or inspector
 * provider, chosen by the control's window. The action callbacks forward to the
 * OutlookMailLinkAdapter in MailLink, and UpdateLegacyToolbar passes a state on to the legacy
 * command bar provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;

namespace ZenreTix.Ribbon.Outlook
{
    /// <summary>
    /// The add-in's ribbon: gives Outlook the ribbon XML of the explorer, the read and the compose window,
    /// and answers its callbacks from the state providers' RibbonUIState and OutlookMailLinkAdapter.
    /// </summary>
    [ComVisible(true)]
    public class MailLinkRibbon : IRibbonExtensibility
    {
        /// <summary>
        /// The 2009/07 customUI schema, which Office 2010 and later understand; the template menu
        /// content uses it too.
        /// </summary>
        const string NS = "http://schemas.microsoft.com/office/2009/07/customui";

        /// <summary>
        /// Every onLoad, onAction and get attribute names a public method of this class, so
        /// renaming a method breaks its binding. The dynamicMenu has no fixed items; Outlook asks
        /// GetTemplatesContent for them.
        /// </summary>
        const string ExplorerXml =
            "<customUI xmlns='" + NS + "' onLoad='OnLoad'><ribbon><tabs><tab idMso='TabMail'>" +
            "<group id='GroupMailNewOverride' getLabel='GetLabel'>" +
            "<dynamicMenu id='ZenreTixEmailTemplates' getLabel='GetLabel' getImage='GetImage' size='large' getContent='GetTemplatesContent'/>" +
            "</group>" +
            "<group id='ZenreTixGroup' getLabel='GetLabel'>" +
            "<splitButton id='SplitMenuReadSplit' size='large' getEnabled='GetEnabled'>" +
            "<button id='SplitMenuRead' getLabel='GetLabel' getImage='GetImage' getSupertip='GetSupertip' getEnabled='GetEnabled' onAction='OnArchiveMail'/>" +
            "<menu id='SplitMenuReadMenu' itemSize='large'>" +
            "<button id='ArchiveOnCompany' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveMail'/>" +
            "<button id='ArchiveAsTask' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveAsTask'/>" +
            "<button id='ArchiveAttachments' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveAttachments'/>" +
            "<button id='ArchiveOnRequest' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveRequest'/>" +
            "</menu></splitButton>" +
            "<button id='LookupButtonRead' size='large' getLabel='GetLabel' getScreentip='GetScreentip' getImage='GetImage' getEnabled='GetEnabled' onAction='OnLookupSender'/>" +
            "<button id='OpenPreferences' getLabel='GetLabel' imageMso='AddInManager' onAction='OnOpenPreferences'/>" +
            "</group></tab></tabs>" +
            "<contextualTabs><tabSet idMso='TabComposeTools'><tab idMso='TabMessage'>" +
            "<group id='ZenreTixGroupInline' getLabel='GetLabel'>" +
            "<button id='AttachDocumentInline' size='large' getLabel='GetLabel' getImage='GetImage' onAction='OnAttachDocument'/>" +
            "</group></tab></tabSet></contextualTabs></ribbon></customUI>";

        /// <summary>
        /// The read window reuses the explorer's ids with Item inserted, as in
        /// ArchiveOnCompanyItem. GetImage and GetEnabled strip "Item", so both ids share one case,
        /// while GetLabel and GetDescription pass the id unchanged.
        /// </summary>
        const string ReadXml =
            "<customUI xmlns='" + NS + "' onLoad='OnLoad'><ribbon><tabs><tab idMso='TabReadMessage'>" +
            "<group id='ZenreTixGroup' getLabel='GetLabel'>" +
            "<splitButton id='SplitMenuReadItemSplit' size='large' getEnabled='GetEnabled'>" +
            "<button id='SplitMenuReadItem' getLabel='GetLabel' getImage='GetImage' getSupertip='GetSupertip' getEnabled='GetEnabled' onAction='OnArchiveMail'/>" +
            "<menu id='SplitMenuReadItemMenu' itemSize='large'>" +
            "<button id='ArchiveOnCompanyItem' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveMail'/>" +
            "<button id='ArchiveAsTaskItem' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveAsTask'/>" +
            "<button id='ArchiveAttachmentsItem' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveAttachments'/>" +
            "<button id='ArchiveOnRequestItem' getLabel='GetLabel' getDescription='GetDescription' getImage='GetImage' getEnabled='GetEnabled' onAction='OnArchiveRequest'/>" +
            "</menu></splitButton>" +
            "<button id='LookupButtonReadItem' size='large' getLabel='GetLabel' getScreentip='GetScreentip' getImage='GetImage' getEnabled='GetEnabled' onAction='OnLookupSender'/>" +
            "</group></tab></tabs></ribbon></customUI>";

        /// <summary>
        /// The compose window's buttons have no getEnabled, so they are always enabled.
        /// </summary>
        const string ComposeXml =
            "<customUI xmlns='" + NS + "' onLoad='OnLoad'><ribbon><tabs><tab idMso='TabNewMailMessage'>" +
            "<group id='ZenreTixGroup' getLabel='GetLabel'>" +
            "<button id='AddRecipientButton' size='large' getLabel='GetLabel' getImage='GetImage' onAction='OnAddRecipients'/>" +
            "<button id='AttachDocument' size='large' getLabel='GetLabel' getImage='GetImage' onAction='OnAttachDocument'/>" +
            "</group></tab></tabs></ribbon></customUI>";

        /// <summary>
        /// Holds one IRibbonUI for each ribbon Outlook has loaded. The lock keeps OnLoad's adds and
        /// Invalidate's loop from overlapping.
        /// </summary>
        readonly List<IRibbonUI> _ribbons = new List<IRibbonUI>();

        public MailLinkRibbon()
        {
            // ExplorerState starts non-null, so GetState reads it without a check; InspectorState
            // starts null and is checked.
            ExplorerState = new NullExplorerStateProvider();
        }

        public bool ExplorerActivated { get; set; }
        public bool MailLinkServiceInitialized { get; set; }

        internal OutlookMailLinkAdapter MailLink { get; set; }
        internal ExplorerStateProvider ExplorerState { get; set; }
        internal InspectorStateProvider InspectorState { get; set; }
        internal LegacyCustomizationProvider LegacyProvider { get; set; }

        /// <summary>
        /// Ids other than the three mail windows get null, which means no customization for those
        /// windows.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Explorer":
                    return ExplorerXml;
                case "Microsoft.Outlook.Mail.Read":
                    return ReadXml;
                case "Microsoft.Outlook.Mail.Compose":
                    return ComposeXml;
            }
            return null;
        }

        public void OnLoad(IRibbonUI ribbonUI)
        {
            lock (_ribbons)
                _ribbons.Add(ribbonUI);
        }

        /// <summary>
        /// Both methods invalidate every loaded ribbon, not only the ribbons of one window type.
        /// </summary>
        public void InvalidateExplorer()
        {
            Invalidate();
        }

        public void InvalidateInspector()
        {
            Invalidate();
        }

        /// <summary>
        /// Does nothing until a legacy provider is set. Otherwise it applies the state first and
        /// then refills the template items.
        /// </summary>
        public void UpdateLegacyToolbar(RibbonUIState state)
        {
            var legacy = LegacyProvider;
            if (legacy == null)
                return;
            legacy.UpdateToolbarState(state);
            legacy.UpdateTemplates();
        }

        void Invalidate()
        {
            lock (_ribbons)
                foreach (var ribbon in _ribbons)
                    ribbon.Invalidate();
        }

        RibbonUIState GetState(IRibbonControl control)
        {
            // Inspector windows pass the Inspector as Context, and anything else uses the explorer
            // state. The Disabled fallback means callbacks never dereference a null state.
            var state = control.Context is Inspector ? (InspectorState != null ? InspectorState.State : null) : ExplorerState.State;
            return state ?? RibbonUIState.Disabled; // no window has a state yet
        }

        #region Get-callbacks

        public string GetLabel(IRibbonControl control)
        {
            // Labels are looked up by the control's exact id, so explorer and read-window buttons
            // use separate resource keys.
            return Resources.Instance.GetLabelForControl(control.Id);
        }

        public string GetDescription(IRibbonControl control)
        {
            return Resources.Instance.GetDescription(control.Id);
        }

        public string GetScreentip(IRibbonControl control)
        {
            return Resources.Instance.GetScreentip(control.Id);
        }

        public string GetSupertip(IRibbonControl control)
        {
            // StartsWith matches both SplitMenuRead and SplitMenuReadItem, whose supertip follows
            // the state; other ids use fixed resource text.
            if (control.Id.StartsWith("SplitMenuRead"))
                return GetState(control).SplitMenuRead.SuperTip;
            return Resources.Instance.GetSupertip(control.Id);
        }

        public stdole.IPictureDisp GetImage(IRibbonControl control)
        {
            string name;
            // Removing "Item" maps read-window ids onto explorer ids, so SplitMenuReadItem reaches
            // the SplitMenuRead case. The default case covers ArchiveAttachments, AttachDocument
            // and AttachDocumentInline, which all show the attach image.
            switch (control.Id.Replace("Item", ""))
            {
                case "SplitMenuRead":
                    name = GetState(control).SplitMenuRead.ImageName;
                    break;
                case "ArchiveOnCompany":
                    name = "OutlookMailLink2007Archive";
                    break;
                case "ArchiveAsTask":
                    name = "OutlookMailLink2007Task";
                    break;
                case "ArchiveOnRequest":
                    name = "OutlookMailLink2007Request";
                    break;
                case "LookupButtonRead":
                case "AddRecipientButton":
                    name = "OutlookMailLink2007Person";
                    break;
                case "ZenreTixEmailTemplates":
                    name = "OutlookMailLink2007EmailTemplate";
                    break;
                default:
                    name = "OutlookMailLink2007Attach";
                    break;
            }
            var image = Resources.Instance.GetImage(name);
            // A missing image returns null to Outlook instead of a converted picture.
            return image == null ? null : ConvertImage.Convert(image);
        }

        public bool GetEnabled(IRibbonControl control)
        {
            var state = GetState(control);
            // Ids not listed are enabled. ArchiveAttachments needs both flags: with
            // EnableArchiveAsEmailAndTask false it is disabled even when EnableArchiveAttachments
            // is true.
            switch (control.Id.Replace("Item", ""))
            {
                case "SplitMenuReadSplit":
                case "SplitMenuRead":
                case "ArchiveOnCompany":
                case "ArchiveAsTask":
                    return state.EnableArchiveAsEmailAndTask;
                case "ArchiveAttachments":
                    return state.EnableArchiveAsEmailAndTask && state.EnableArchiveAttachments;
                case "ArchiveOnRequest":
                    return state.EnableArchiveAsRequest;
                case "LookupButtonRead":
                    return state.EnableSearchForSender;
            }
            return true;
        }

        public string GetTemplatesContent(IRibbonControl control)
        {
            // Until MailLink is set and the service is initialized, the menu comes back empty.
            // Labels go through SecurityElement.Escape because they sit inside single-quoted
            // attributes, so Q&A's becomes Q&amp;A&apos;s.
            var menu = new System.Text.StringBuilder("<menu xmlns='" + NS + "'>");
            if (MailLink != null && MailLinkServiceInitialized)
            {
                // With dedicated e-mail templates each button calls OnSoMailTemplate, and
                // otherwise OnTemplate. The two id prefixes keep the id sets apart, and the tag
                // carries the id that the action parses back.
                if (MailLink.MailLink.SupportsDedicatedEmailTemplates)
                {
                    foreach (var template in MailLink.GetSoMailEmailTemplates() ?? new ZenreTix.MailLink.Core.Match[0])
                        menu.Append("<button id='SoMailTemplate" + template.Id + "' tag='" + template.Id + "' label='" + SecurityElement.Escape(template.Text) + "' onAction='OnSoMailTemplate'/>");
                }
                else
                {
                    foreach (var template in MailLink.GetEmailTemplates() ?? new ZenreTix.MailLink.Core.DocumentTemplateInfo[0])
                        menu.Append("<button id='Template" + template.DocumentTemplateId + "' tag='" + template.DocumentTemplateId + "' label='" + SecurityElement.Escape(template.Name) + "' onAction='OnTemplate'/>");
                }
            }
            return menu.Append("</menu>").ToString();
        }

        #endregion

        #region Actions

        public void OnArchiveMail(IRibbonControl control)
        {
            // The lambda runs once for each mail that ForEachMail yields; the four archive actions
            // differ only in the adapter method they call.
            MailLink.ForEachMail(item => MailLink.ArchiveMail(item));
        }

        public void OnArchiveAsTask(IRibbonControl control)
        {
            MailLink.ForEachMail(item => MailLink.ArchiveAsTask(item));
        }

        public void OnArchiveAttachments(IRibbonControl control)
        {
            MailLink.ForEachMail(item => MailLink.ArchiveAttachments(item));
        }

        public void OnArchiveRequest(IRibbonControl control)
        {
            MailLink.ForEachMail(item => MailLink.ArchiveRequest(item));
        }

        public void OnLookupSender(IRibbonControl control)
        {
            // Lookup runs only when exactly one item is selected. The using block disposes the
            // returned set whether or not the lookup runs.
            using (var items = MailLink.GetSelectedMailItems(control.Context, false, true))
            {
                if (items.Length == 1)
                    MailLink.LookupSender(items[0]);
            }
        }

        public void OnAddRecipients(IRibbonControl control)
        {
            using (var items = MailLink.GetSelectedMailItems(control.Context, false, true))
            {
                // Adding recipients and attaching documents act on the first item whenever there
                // is at least one.
                if (items.Length > 0)
                    MailLink.AddRecipients(items[0]);
            }
        }

        public void OnAttachDocument(IRibbonControl control)
        {
            using (var items = MailLink.GetSelectedMailItems(control.Context, false, true))
            {
                if (items.Length > 0)
                    MailLink.AddAttachments(items[0]);
            }
        }

        public void OnOpenPreferences(IRibbonControl control)
        {
            MailLink.ShowPreferenceDialog();
        }

        public void OnTemplate(IRibbonControl control)
        {
            // The tag was written by GetTemplatesContent as a template id; int.Parse throws
            // FormatException on any other text.
            MailLink.CreateEmailFromTemplate(int.Parse(control.Tag), "");
        }

        public void OnSoMailTemplate(IRibbonControl control)
        {
            // Parses the tag the same way as OnTemplate, for the dedicated-template buttons.
            MailLink.CreateEmailFromTemplateWithoutDialog(int.Parse(control.Tag));
        }

        #endregion
    }
}
