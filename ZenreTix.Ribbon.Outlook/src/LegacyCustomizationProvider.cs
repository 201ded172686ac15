/*
 * Builds Office CommandBar toolbar and menu controls inside one Outlook explorer and routes their
 * clicks to the OutlookMailLinkAdapter. Install creates the toolbar before the menus.
 * UpdateTemplates fills in the File > New templates once, but only after the MailLink service
 * reports ready. UpdateToolbarState then enables or disables the buttons from a RibbonUIState, and
 * each click handler applies one adapter action to the selected mails. Dispose tears down toolbars
 * and menus once and forces a collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using stdole;

namespace ZenreTix.Ribbon.Outlook
{
    /// <summary>
    /// Adds support for the standard Outlook 2003-style
    /// customization of toolbars and menus.
    /// </summary>
    public partial class LegacyCustomizationProvider : IDisposable
    {
        const string COMMANDBAR_NAME = "ZenreTix CommandBar";

        /// <summary>
        /// Shared by all instances; each using block around a call to it brackets one named section
        /// of work for the log.
        /// </summary>
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("CommandBarProvider");

        OutlookMailLinkAdapter _mailLink;

        bool _isDisposed = false;

        Explorer _explorer;

        //Toolbar elements
        CommandBar _commandBar;
        CommandBarButton _archiveAsDoc;
        CommandBarPopup _archiveAsDocMenu;
        CommandBarButton _archiveAsDocPopup;
        CommandBarButton _archiveAsTaskPopup;
        CommandBarButton _archiveAttachmentsPopup;
        CommandBarButton _archiveAsRequestPopup;
        CommandBarButton _lookupSender;

        List<_CommandBarButtonEvents_Event> _menuItems = new List<_CommandBarButtonEvents_Event>();

        //Menu bar elements
        CommandBarControls _menuBar;

        //File menu
        CommandBarPopup _fileMenu;
        CommandBarPopup _fileNewMenu;

        //File > New menus
        bool _templatesLoaded;


        //Tools > ZenreTix menu
        CommandBarPopup _toolsMenu;
        CommandBarButton _preferenceMenuItem;

        public LegacyCustomizationProvider(Explorer explorer, OutlookMailLinkAdapter mailLink)
        {
            _mailLink = mailLink;
            _explorer = explorer;
        }

        /// <summary>
        /// True only when the first two characters of Application.Version are "12"; a version
        /// string shorter than two characters makes Substring throw.
        /// </summary>
        public static bool VerifyLegacyCustomizationRequired(Explorer explorer)
        {
            string version = explorer.Application.Version;

            return version.Substring(0, 2) == "12";
        }

        /// <summary>
        /// Installs the ribbonUI structure for Outlook 2003/2007
        /// </summary>
        public void Install()
        {
            using (Logblock("InstallToolbar"))
                InstallImpl();
        }

        public void UpdateTemplates()
        {
            using (Logblock("UpdateTemplates"))
            {
                // The flag is set before UpdateTemplatesImpl runs, so templates load at most once
                // even if that call fails; while the service is not ready nothing happens and a
                // later call tries again.
                if (!_templatesLoaded && ((ZenreTix.MailLink.Core.IMailLinkService)_mailLink.Service).IsReady())
                {
                    _templatesLoaded = true;
                    UpdateTemplatesImpl();
                }
            }
        }

        protected void InstallImpl()
        {
            InstallToolbarImpl();
            InstallMenuImpl();
        }

        public void UpdateToolbarState(RibbonUIState state)
        {
            using (Logblock("UpdateToolbarState"))
            {
                // Any exception while setting states is caught and discarded, so a failure on one
                // button leaves the buttons after it unchanged.
                try
                {
                    // Calls made before the toolbar exists are ignored.
                    if (_commandBar != null)
                    {
                        bool archiveMail = state.EnableArchiveAsEmailAndTask;
                        bool archiveRequest = state.EnableArchiveAsRequest;
                        // Attachment archiving needs both flags: EnableArchiveAsEmailAndTask true
                        // with EnableArchiveAttachments false leaves that item disabled.
                        bool archiveAttachments = state.EnableArchiveAsEmailAndTask && state.EnableArchiveAttachments;
                        bool lookupSender = state.EnableSearchForSender;

                        SetButtonState(_archiveAsDoc, archiveMail);
                        // The document and task popup items follow the same archive-mail flag as
                        // the toolbar button.
                        SetButtonState(_archiveAsDocPopup, archiveMail);
                        SetButtonState(_archiveAsTaskPopup, archiveMail);
                        SetButtonState(_archiveAsRequestPopup, archiveRequest);
                        SetButtonState(_archiveAttachmentsPopup, archiveAttachments);
                        SetButtonState(_lookupSender, lookupSender);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets all command bars from the menu bar.
        /// Used to find e.g. the existing Tools menu from Outlook.
        /// </summary>
        /// <param name="menuBar">Root controls collection.</param>
        /// <returns>Array of the command bar controls in the supplied collection.</returns>
        CommandBarControl[] GetCommandBars(CommandBarControls menuBar)
        {
            // Enumerates the COM collection once into an array, keeping its order.
            List<CommandBarControl> menus = new List<CommandBarControl>();

            foreach (CommandBarControl control in menuBar)
                menus.Add(control);

            return menus.ToArray();
        }

        protected void ArchiveAsDoc_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Each archive handler applies one adapter action to every selected mail through
            // ForEachMail.
            _mailLink.ForEachMail((item) => _mailLink.ArchiveMail(item), false);
        }

        protected void ArchiveAsTask_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            _mailLink.ForEachMail((item) => _mailLink.ArchiveAsTask(item), false);
        }

        protected void ArchiveAsRequest_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            _mailLink.ForEachMail((item) => _mailLink.ArchiveRequest(item), false);
        }

        protected void ArchiveAttachments_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            _mailLink.ForEachMail((item) => _mailLink.ArchiveAttachments(item), false);
        }

        protected void LookupSender_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            using (SoMailItemCollection items = _mailLink.GetSelectedMailItems(false, true))
            {
                // Only the first selected item is looked up; an empty selection does nothing, and
                // the collection is disposed either way.
                if (items.Length > 0)
                {
                    ISoMailItem item = items[0];
                    _mailLink.LookupSender(item);
                }
            }
        }

        protected void PreferenceMenuItem_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            _mailLink.ShowPreferenceDialog();
        }

        protected void FileNew_MenuItem_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The template id travels in the button's Tag. int.Parse throws if the Tag is empty or
            // not numeric, and empty is what CreateMenuItem stores when no tag is given.
            int templateId = int.Parse(Ctrl.Tag);
            _mailLink.CreateEmailFromTemplate(templateId, "");
        }

        protected void SetButtonState(CommandBarButton button, bool enabled)
        {
            try { button.Enabled = enabled; }
            catch (System.Runtime.InteropServices.COMException uex)
            {
                // This one COM error code is ignored and the button keeps its previous state;
                // every other COMException is rethrown.
                if (uex.ErrorCode == -2146827864)
                    return;

                throw;
            }
        }

        /// <summary>
        /// Creates a CommandBar button in the specified parent collection.
        /// </summary>
        /// <param name="icon">The icon to use when displaying the button.</param>
        /// <param name="caption">Button caption.</param>
        /// <param name="tooltip">Button tooltip.</param>
        /// <param name="style">Button style, for showing icon, text or both.</param>
        /// <param name="parent">Parent collection to add the button to.</param>
        /// <returns>The created CommandBarButton object.</returns>
        protected CommandBarButton CreateButton(
            Icon icon,
            string caption = null,
            string tooltip = null,
            MsoButtonStyle style = MsoButtonStyle.msoButtonIcon,
            string tag = null,
            CommandBarControls parent = null
            )
        {
            using (Logblock("CreateButton - ", caption ?? "(no caption)"))
            {
                // Without a parent the toolbar's own controls are used, so _commandBar must
                // already exist.
                if (parent == null)
                    parent = _commandBar.Controls;

                // Setting Before to Count + 1 appends after the last control; Temporary controls
                // are not kept once Outlook closes.
                CommandBarButton ctrl = (CommandBarButton)parent.Add(
                    Type: MsoControlType.msoControlButton,
                    Id: 1,
                    Temporary: true,
                    Before: parent.Count + 1
                );

                ctrl.Caption = caption ?? string.Empty;
                ctrl.TooltipText = tooltip ?? string.Empty;
                ctrl.Tag = tag ?? string.Empty;
                // ToPictureDisp swallows conversion errors and returns null when they occur.
                ctrl.Picture = ToPictureDisp(icon);
                ctrl.Style = style;

                return ctrl;
            }
        }

        /// <summary>
        /// Creates a CommandBar popup in the specified parent collection.
        /// </summary>
        /// <param name="caption">Popup caption.</param>
        /// <param name="tooltip">Popup tooltip.</param>
        /// <param name="parent">Parent collection to add the popup to.</param>
        /// <param name="index">Position to insert the popup at, or -1 to append it.</param>
        /// <returns>The created CommandBarPopup object.</returns>
        protected CommandBarPopup CreatePopup(
            string caption = null,
            string tooltip = null,
            CommandBarControls parent = null,
            int index = -1
            )
        {
            using (Logblock("CreateButton - ", caption ?? "(no caption)"))
            {
                if (parent == null)
                    parent = _commandBar.Controls;

                // An index of -1 means append: with 4 controls the popup is inserted at position
                // 5, and any other value is passed through as the Before position.
                index = (index == -1) ? (parent.Count + 1) : index;

                CommandBarPopup ctrl = (CommandBarPopup)parent.Add(
                    Type: MsoControlType.msoControlPopup,
                    Id: 1,
                    Temporary: true,
                    Before: index
                );

                ctrl.Caption = caption ?? string.Empty;
                ctrl.TooltipText = tooltip ?? string.Empty;

                return ctrl;
            }
        }

        protected CommandBarButton CreateMenuItem(CommandBarPopup parent, string caption, string tag = null, MsoControlType type = MsoControlType.msoControlButton, Icon icon = null)
        {
            // No Before argument is given, so the item goes at the end. The result is cast to
            // CommandBarButton, so the type must produce a control of that kind or the cast
            // throws.
            CommandBarButton menuItem = (CommandBarButton)parent.Controls.Add(Type: type, Id: 1, Temporary: true);
            menuItem.Caption = caption;
            menuItem.Tag = tag ?? "";

            if (icon != null)
            {
                menuItem.Picture = ToPictureDisp(icon);
            }

            return menuItem;
        }

        /// <summary>
        /// Converts the specified icon to a picture object (IPictureDisp)
        /// that can be used by CommandBarButtons etc.
        /// </summary>
        /// <param name="icon">The icon to convert.</param>
        /// <returns>A converted picture object.</returns>
        protected IPictureDisp ToPictureDisp(Icon icon)
        {
            Image image = null;
            IPictureDisp pictureDisp = null;

            // Any failure lands in the empty catch and returns null.
            try
            {
                // The icon passes through an ImageList to get an Image that ConvertImage accepts,
                // and the list is disposed once the image has been taken.
                ImageList imageList = new ImageList();
                imageList.Images.Add(icon);
                image = imageList.Images[0];
                imageList.Dispose();

                pictureDisp = ConvertImage.Convert(image);
            }
            catch
            {
            }

            return pictureDisp;
        }

        public void Dispose()
        {
            using (Logblock("Dispose"))
            {
                // The flag makes repeated Dispose calls do nothing. Toolbars are torn down before
                // menus, references are dropped, and a collection is forced through GarbageHelper,
                // which applies the finalizer preference first.
                if (!_isDisposed)
                {
                    DisposeToolbars();
                    DisposeMenus();

                    _explorer = null;
                    _mailLink = null;

                    GarbageHelper.ForceGC();

                    _isDisposed = true;
                }
            }
        }
    }
}
