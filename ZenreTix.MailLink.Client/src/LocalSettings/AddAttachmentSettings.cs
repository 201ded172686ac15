/*
 * Saves the add-attachment dialog's state between sessions: which source list is searched, the
 * last item picked in each list, the date range and the grid column widths. GetFrom copies the
 * view model's current state into these properties, and ApplyTo later pushes them back onto a new
 * view model, so the two methods must stay mirror images of each other. Each method calls the base
 * class first, so its part is done before the dialog-specific fields are touched.
 */
using System;
using System.ComponentModel;

using ZenreTix.MailLink.Controls.Helpers;
using DateTypes = ZenreTix.MailLink.Controls.Helpers.DatePeriods;
using ZenreTix.MailLink.Controls.Mdo;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    public class AddAttachmentSettings : WindowPropertiesPersistenceSettingsBase<AddAttachmentViewModel, AddAttachmentWindow>
    {
        /// <summary>
        /// Stored as a word rather than a flag; ApplyTo compares it case-insensitively, so
        /// "Company" and "company" both pick the company list.
        /// </summary>
        [DefaultValue("Company")]
        public string DefaultSearch { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastCompany { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastContact { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastProject { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastSale { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastSelection { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastAssociate { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastTemplate { get; set; }

        /// <summary>
        /// A semicolon-separated list with four entries by default; it is passed to and from the
        /// view model unchanged and is never parsed here.
        /// </summary>
        [DefaultValue("3*;8*;8*;1*")]
        public string DataGridColumnWidths { get; set; }

        /// <summary>
        /// Holds the integer value of the date period type; ApplyTo casts it back to DatePeriods,
        /// so renumbering that enum would change which saved range is restored.
        /// </summary>
        [DefaultValue(2)]
        public int LastDateRangeID { get; set; }

        public override void ApplyTo(AddAttachmentViewModel model)
        {
            base.ApplyTo(model);

            // The comparison ignores case, so the "Associates" written by GetFrom matches
            // "associates" here; a null DefaultSearch matches none of the words.
            Func<string, bool> IsDefaultSearch = txt => string.Compare(txt, this.DefaultSearch, StringComparison.InvariantCultureIgnoreCase) == 0;
            model.SelectFromCompany = IsDefaultSearch("company");
            model.SelectFromPerson = IsDefaultSearch("contact");
            model.SelectFromProject = IsDefaultSearch("project");
            model.SelectFromSale = IsDefaultSearch("sale");
            model.SelectFromSelection = IsDefaultSearch("selection");
            model.SelectFromAssociate = IsDefaultSearch("associates");
            model.SelectFromTemplate = IsDefaultSearch("template");
            // Company is selected whenever no other flag matched, so an unrecognised or null
            // DefaultSearch such as "Foo" falls back to the company list rather than leaving
            // nothing selected.
            model.SelectFromCompany = !(
                model.SelectFromPerson || 
                model.SelectFromProject || 
                model.SelectFromSale || 
                model.SelectFromSelection || 
                model.SelectFromAssociate || 
                model.SelectFromTemplate);

            model.SelectedCompany = IdValuePair.ToMatch(this.LastCompany);
            model.SelectedContact = IdValuePair.ToMatch(this.LastContact);
            model.SelectedProject = IdValuePair.ToMatch(this.LastProject);
            model.SelectedSale = IdValuePair.ToMatch(this.LastSale);
            model.SelectedSelection = IdValuePair.ToMatch(this.LastSelection);
            model.SelectedUser = IdValuePair.ToMatch(this.LastAssociate);
            // The saved pair is first rebuilt as a match and then converted into the template item
            // type the view model expects; GetFrom does the reverse conversion.
            model.SelectedTemplate = Converter.ToMdoItem(IdValuePair.ToMatch(this.LastTemplate));
            model.DateRange = DatePeriod.GetFor((DateTypes)this.LastDateRangeID);
            model.DataGridColumnWidths = this.DataGridColumnWidths;
        }

        public override void GetFrom(AddAttachmentViewModel model)
        {
            base.GetFrom(model);

            // Preset so Company is stored when no flag is set; if several flags are set, the first
            // one in this chain wins.
            this.DefaultSearch = "Company";
            if (model.SelectFromCompany)
                this.DefaultSearch = "Company";

            else if (model.SelectFromPerson)
                this.DefaultSearch = "Contact";

            else if (model.SelectFromProject)
                this.DefaultSearch = "Project";

            else if (model.SelectFromSale)
                this.DefaultSearch = "Sale";

            else if (model.SelectFromSelection)
                this.DefaultSearch = "Selection";

            else if (model.SelectFromAssociate)
                this.DefaultSearch = "Associates";

            else if (model.SelectFromTemplate)
                this.DefaultSearch = "Template";

            this.LastCompany = IdValuePair.FromMatch(model.SelectedCompany);
            this.LastContact = IdValuePair.FromMatch(model.SelectedContact);
            this.LastProject = IdValuePair.FromMatch(model.SelectedProject);
            this.LastSale = IdValuePair.FromMatch(model.SelectedSale);
            this.LastSelection = IdValuePair.FromMatch(model.SelectedSelection);
            this.LastAssociate = IdValuePair.FromMatch(model.SelectedUser);
            this.LastTemplate = IdValuePair.FromMatch(Converter.ToMatch(model.SelectedTemplate));
            this.LastDateRangeID = (int)model.DateRange.Type;
            this.DataGridColumnWidths = model.DataGridColumnWidths;
        }
    }
}
