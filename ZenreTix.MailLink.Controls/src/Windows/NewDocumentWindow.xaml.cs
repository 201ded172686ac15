/*
 * Wires each picker of the new-document dialog to an autocompleter over the same service. It lets
 * the contact and person pickers react to each other through the archive dialog's handlers.
 */
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Creates a mail from a CRM template for a contact, person, project and sale.
    /// </summary>
    public partial class NewDocumentWindow : MailLinkWindowBase
    {
        public NewDocumentWindow(IMailLinkService5 service, NewDocumentViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            contactBox.Source = new ContactAutocompleter(service);
            personBox.Source = new PersonAutocompleter(service);
            projectBox.Source = new ProjectAutocompleter(service);
            saleBox.Source = new SaleAutocompleter(service);
            templateBox.Source = new EmailTemplateAutoCompleter(service);
        }

        /// <summary>
        /// Passes both boxes in the same order as the person handler does, so both dialogs share
        /// one response to a changed contact or person.
        /// </summary>
        public void Contact_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedContactUpdated(contactBox, personBox);
        }

        public void Person_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedPersonUpdated(contactBox, personBox);
        }
    }
}
