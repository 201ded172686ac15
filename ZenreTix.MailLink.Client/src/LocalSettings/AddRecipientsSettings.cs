/*
 * Saves the add-recipients dialog's search source and the last company, project, sale, selection
 * and associate picked, so the dialog reopens with them restored. GetFrom records the view model's
 * state and ApplyTo writes it back onto a new view model, each after the base class has done its
 * own part.
 */
using System;
using System.ComponentModel;

using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    public class AddRecipientsSettings : WindowPropertiesPersistenceSettingsBase<AddRecipientsViewModel, AddRecipientsWindow>
    {
        /// <summary>
        /// Holds a source word; ApplyTo compares it case-insensitively, so the singular "Associate"
        /// written by GetFrom must keep matching the "associate" checked there.
        /// </summary>
        [DefaultValue("Company")]
        public string DefaultSearch { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastCompany { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastProject { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastSale { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastSelection { get; set; }

        [RecurseWithSubkey(true)]
        public IdValuePair LastAssociate { get; set; }

        public override void ApplyTo(AddRecipientsViewModel model)
        {
            base.ApplyTo(model);

            Func<string, bool> IsDefaultSearch = txt => string.Compare(txt, this.DefaultSearch, StringComparison.InvariantCultureIgnoreCase) == 0;
            model.SelectFromCompany = IsDefaultSearch("company");
            model.SelectFromProject = IsDefaultSearch("project");
            model.SelectFromSale = IsDefaultSearch("sale");
            model.SelectFromSelection = IsDefaultSearch("selection");
            model.SelectFromAssociates = IsDefaultSearch("associate");
            model.SelectFromContact = IsDefaultSearch("contact");
            // Company is selected whenever none of the other five flags matched, which covers an
            // unknown or null DefaultSearch as well as an explicit "company".
            model.SelectFromCompany = !(model.SelectFromProject || model.SelectFromSale || model.SelectFromSelection || model.SelectFromAssociates || model.SelectFromContact);

            // No contact item is stored or restored here, only the flag for searching by contact.
            model.SelectedCompany = IdValuePair.ToMatch(this.LastCompany);
            model.SelectedProject = IdValuePair.ToMatch(this.LastProject);
            model.SelectedSale = IdValuePair.ToMatch(this.LastSale);
            model.SelectedSelection = IdValuePair.ToMatch(this.LastSelection);
            model.SelectedAssociate = IdValuePair.ToMatch(this.LastAssociate);
        }

        public override void GetFrom(AddRecipientsViewModel model)
        {
            base.GetFrom(model);

            // Preset so Company is stored when no flag is set; if several flags are set, the first
            // in this order wins, e.g. Project and Contact together store Project.
            this.DefaultSearch = "Company";
            if (model.SelectFromCompany)
                this.DefaultSearch = "Company";

            else if (model.SelectFromProject)
                this.DefaultSearch = "Project";

            else if (model.SelectFromSale)
                this.DefaultSearch = "Sale";

            else if (model.SelectFromSelection)
                this.DefaultSearch = "Selection";

            else if (model.SelectFromAssociates)
                this.DefaultSearch = "Associate";

            else if (model.SelectFromContact)
                this.DefaultSearch = "Contact";

            this.LastCompany = IdValuePair.FromMatch(model.SelectedCompany);
            this.LastProject = IdValuePair.FromMatch(model.SelectedProject);
            this.LastSale = IdValuePair.FromMatch(model.SelectedSale);
            this.LastSelection = IdValuePair.FromMatch(model.SelectedSelection);
            this.LastAssociate = IdValuePair.FromMatch(model.SelectedAssociate);
        }
    }
}
