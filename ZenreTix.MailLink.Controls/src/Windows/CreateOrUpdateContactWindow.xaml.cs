/*
 * Window that binds a CreateOrUpdateContactViewModel and wires autocomplete sources to its contact
 * and person boxes using the given IMailLinkService. Selection changes in the existing-contact and
 * existing-person boxes are handed to static helpers on ArchiveAsDocumentWindow, which receive
 * both boxes.
 */
using ZenreTix.MailLink.Controls.Autocomplete;
using System.Windows;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for CreateOrUpdateContactWindow.xaml
    /// </summary>
    public partial class CreateOrUpdateContactWindow : MailLinkWindowBase
    {
        CreateOrUpdateContactViewModel _viewModel;
        /// <summary>
        /// Setting ViewModel also replaces DataContext, so the two stay in step.
        /// </summary>
        public CreateOrUpdateContactViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;
            }
        }
        
        public IMailLinkService Service { get; set; }

        public CreateOrUpdateContactWindow(IMailLinkService service, CreateOrUpdateContactViewModel viewModel)
        {
            InitializeComponent();

            // Service must be set before the autocompleters below, which copy its current value;
            // assigning Service later does not reach them.
            Service = service;
            ViewModel = viewModel;

            {
                // One ContactAutocompleter instance serves both contactBox and existingContactBox.
                var contactBoxSource = new ContactAutocompleter();
                contactBoxSource.Service = Service;

                this.contactBox.Source = contactBoxSource;
                this.existingContactBox.Source = contactBoxSource;
            }

            {
                var personBoxSource = new PersonAutocompleter();
                personBoxSource.Service = Service;

                this.existingPersonBox.Source = personBoxSource;
            }
        }

        /// <summary>
        /// The sender argument is ignored; both boxes are passed along whichever one changed.
        /// </summary>
        public void Contact_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedContactUpdated(this.existingContactBox, this.existingPersonBox);
        }

        public void Person_SelectionUpdated(object sender)
        {
            ArchiveAsDocumentWindow.OnSelectedPersonUpdated(this.existingContactBox, this.existingPersonBox);
        }
    }
}
