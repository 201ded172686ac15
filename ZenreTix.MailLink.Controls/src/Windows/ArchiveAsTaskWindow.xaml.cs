using System.Windows;
using System.Windows.Controls;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Controls.Validation;
using ZenreTix.MailLink.Controls.Autocomplete;

namespace ZenreTix.MailLink.Controls.Windows
{
    public partial class ArchiveAsTaskWindow : MailLinkWindowBase
    {
        public ArchiveAsTaskWindow(IMailLinkService service, ArchiveAsTaskViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;

            // Add in the autocompleters
            contactBox.Source = new ContactAutocompleter(service);
            personBox.Source = new PersonAutocompleter(service);
            saleBox.Source = new SaleAutocompleter(service);
            projectBox.Source = new ProjectAutocompleter(service);
        }

        /// <summary>
        /// React to contact selection changes.
        /// Called when contact selection updates.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        public void Contact_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedContactUpdated(contactBox, personBox);
        }

        /// <summary>
        /// React to person selection changes.
        /// Called when person selection updates.
        /// </summary>
        /// <param name="sender">The sending object.</param>        
        public void Person_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedPersonUpdated(contactBox, personBox);
        }

    }
}
