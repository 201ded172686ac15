/*
 * Builds the command bar interface on the explorer: a temporary toolbar of archive and lookup
 * buttons, a submenu under Tools, and e-mail template items under File > New. Every button is
 * hooked up through OnClick, which records each event object with its handler. The install and
 * update methods fill the shared fields, and DisposeToolbars and DisposeMenus unhook the handlers
 * and empty those fields again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using ZenreTix.Mail;
using Icons = ZenreTix.Mail.Properties.Resources;

namespace ZenreTix.Ribbon.Outlook
{
    public partial class LegacyCustomizationProvider
    {
        /// <summary>
        /// Each pair holds an event object and the delegate added to it, so that same delegate can
        /// be removed from it later.
        /// </summary>
        readonly List<KeyValuePair<_CommandBarButtonEvents_Event, _CommandBarButtonEvents_ClickEventHandler>> _clickHandlers =
            new List<KeyValuePair<_CommandBarButtonEvents_Event, _CommandBarButtonEvents_ClickEventHandler>>();

        /// <summary>
        /// Every button and menu item goes through here, whichever method creates it. So
        /// _clickHandlers holds all of them, and DisposeToolbars also unhooks the Tools and
        /// template items.
        /// </summary>
        void OnClick(CommandBarButton button, _CommandBarButtonEvents_ClickEventHandler handler)
        {
            _CommandBarButtonEvents_Event events = button;
            events.Click += handler;
            _menuItems.Add(events);
            _clickHandlers.Add(new KeyValuePair<_CommandBarButtonEvents_Event, _CommandBarButtonEvents_ClickEventHandler>(events, handler));
        }

        static CommandBarPopup FindPopup(CommandBarControl[] controls, string caption)
        {
            // Captions mark the access key with &, so "&File" compares as "File", and a null
            // caption counts as empty. The match is exact and case-sensitive; no match gives null.
            return controls.OfType<CommandBarPopup>().FirstOrDefault(c => (c.Caption ?? "").Replace("&", "") == caption);
        }

        /// <summary>
        /// The ZenreTix toolbar: archive button, archive menu (e-mail, appointment, attachments, request) and sender lookup.
        /// </summary>
        protected void InstallToolbarImpl()
        {
            var res = Resources.Instance;

            // The bar is added as a temporary bar that is not a menu bar, so Office drops it when
            // Outlook closes; its position is left to Office.
            _commandBar = _explorer.CommandBars.Add(COMMANDBAR_NAME, Type.Missing, false, true);
            _commandBar.Visible = true;

            _archiveAsDoc = CreateButton(Icons.LegacyArchive, res.GetLabelForControl("SplitMenuRead"), res.GetLabelForControl("SplitMenuRead"));
            OnClick(_archiveAsDoc, ArchiveAsDoc_Click);

            // The popup repeats the toolbar's archive button as its first item, with the same
            // click handler.
            _archiveAsDocMenu = CreatePopup(res.GetLabel("SR_ZenreTix"), res.GetLabel("SR_ZenreTix"));
            _archiveAsDocPopup = CreateMenuItem(_archiveAsDocMenu, res.GetLabelForControl("ArchiveOnCompany"), icon: Icons.LegacyArchive);
            OnClick(_archiveAsDocPopup, ArchiveAsDoc_Click);
            _archiveAsTaskPopup = CreateMenuItem(_archiveAsDocMenu, res.GetLabelForControl("ArchiveAsTask"), icon: Icons.LegacyTask);
            OnClick(_archiveAsTaskPopup, ArchiveAsTask_Click);
            _archiveAttachmentsPopup = CreateMenuItem(_archiveAsDocMenu, res.GetLabelForControl("ArchiveAttachments"), icon: Icons.LegacyArchive);
            OnClick(_archiveAttachmentsPopup, ArchiveAttachments_Click);
            _archiveAsRequestPopup = CreateMenuItem(_archiveAsDocMenu, res.GetLabelForControl("ArchiveOnRequest"), icon: Icons.LegacyRequest);
            OnClick(_archiveAsRequestPopup, ArchiveAsRequest_Click);

            _lookupSender = CreateButton(Icons.LegacyPerson, res.GetLabelForControl("LookupButtonRead"), res.GetScreentip("LookupButtonRead"));
            OnClick(_lookupSender, LookupSender_Click);
        }

        /// <summary>
        /// Tools > ZenreTix > preferences, and finds File > New for the templates.
        /// </summary>
        protected void InstallMenuImpl()
        {
            var res = Resources.Instance;

            _menuBar = _explorer.CommandBars.ActiveMenuBar.Controls;
            var menus = GetCommandBars(_menuBar);

            // If File or New is not found, _fileNewMenu stays null and UpdateTemplatesImpl adds
            // nothing.
            _fileMenu = FindPopup(menus, "File");
            if (_fileMenu != null)
                _fileNewMenu = FindPopup(GetCommandBars(_fileMenu.Controls), "New");

            var tools = FindPopup(menus, "Tools");
            if (tools != null)
            {
                // The submenu is created inside Outlook's own Tools menu, and DisposeMenus deletes
                // only this submenu.
                _toolsMenu = CreatePopup(res.GetLabel("SR_ZenreTix"), parent: tools.Controls);
                _preferenceMenuItem = CreateMenuItem(_toolsMenu, res.GetLabelForControl("OpenPreferences"));
                OnClick(_preferenceMenuItem, PreferenceMenuItem_Click);
            }
        }

        /// <summary>
        /// File > New: one menu item per CRM e-mail template (Tag = template id).
        /// </summary>
        protected void UpdateTemplatesImpl()
        {
            if (_fileNewMenu == null)
                return;

            // A null template list is treated as empty. The tag holds the template id as a decimal
            // string, so 42 becomes "42".
            foreach (var template in _mailLink.GetEmailTemplates() ?? new ZenreTix.MailLink.Core.DocumentTemplateInfo[0])
            {
                var item = CreateMenuItem(_fileNewMenu, template.Name, template.DocumentTemplateId.ToString(), icon: Icons.LegacyArchive);
                OnClick(item, FileNew_MenuItem_Click);
            }
        }

        /// <summary>
        /// Handlers are unhooked before the bar is deleted, and every field is then nulled, so a
        /// second call finds nothing to do.
        /// </summary>
        protected void DisposeToolbars()
        {
            foreach (var pair in _clickHandlers)
                pair.Key.Click -= pair.Value;
            _clickHandlers.Clear();
            _menuItems.Clear();

            if (_commandBar != null)
                _commandBar.Delete();

            _commandBar = null;
            _archiveAsDoc = null;
            _archiveAsDocMenu = null;
            _archiveAsDocPopup = null;
            _archiveAsTaskPopup = null;
            _archiveAttachmentsPopup = null;
            _archiveAsRequestPopup = null;
            _lookupSender = null;
        }

        /// <summary>
        /// File and New belong to Outlook, so their references are only dropped here, not deleted.
        /// A missing Tools menu leaves _toolsMenu null and skips the delete.
        /// </summary>
        protected void DisposeMenus()
        {
            if (_toolsMenu != null)
                _toolsMenu.Delete(Type.Missing);

            _toolsMenu = null;
            _preferenceMenuItem = null;
            _fileNewMenu = null;
            _fileMenu = null;
            _menuBar = null;
        }
    }
}
