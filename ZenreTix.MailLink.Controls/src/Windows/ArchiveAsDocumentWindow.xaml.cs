using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Controls.Validation;
using ZenreTix.MailLink.Controls.Autocomplete;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// A window used to add a newly created ad-hoc document to an ZenreTix archive.
    /// </summary>
    public partial class ArchiveAsDocumentWindow : MailLinkWindowBase
    {
        private ArchiveAsDocumentViewModel _viewModel;

        /// <summary>
        /// A view model for this window.
        /// </summary>
        public ArchiveAsDocumentViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; DataContext = _viewModel; }
        }

        /// <summary>
        /// A connection to MailLink Service.
        /// </summary>
        public IMailLinkService Service { get; set; }

        /// <summary>
        /// Creates a new instance of the Archive Document window.
        /// </summary>
        /// <param name="service">The ZenreTix MailLink service</param>
        /// <param name="viewModel">The View Model for the archive document window</param>
        public ArchiveAsDocumentWindow(IMailLinkService service, ArchiveAsDocumentViewModel viewModel)
        {
            InitializeComponent();

            Service = service;
            ViewModel = viewModel;

            // Add in the autocompleters
            contactBox.Source = new ContactAutocompleter(service);
            personBox.Source = new PersonAutocompleter(service);
            saleBox.Source = new SaleAutocompleter(service);
            projectBox.Source = new ProjectAutocompleter(service);

            if (ViewModel.AttemptAutoArchive)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    if (ViewModel.CanArchive(null))
                    {
                        ViewModel.Archive(null);
                    }
                }));
            }
        }

        /// <summary>
        /// React to contact selection changes.
        /// Called when contact selection updates.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        public void Contact_SelectionUpdated(object sender)
        {
            OnSelectedContactUpdated(contactBox, personBox);
        }

        internal static void OnSelectedContactUpdated(AutocompleteBox contactBox, AutocompleteBox personBox)
        {
            // If a contact change has been detected, update the Person field as well.
            Match selected = contactBox.SelectedMatch;
            if (selected != null)
            {
                if (selected.ParentId != null)
                {
                    //Contact is a person.

                    // Show person within the person field
                    personBox.SelectedMatch = new Core.Match()
                    {
                        Text = selected.Text,
                        Id = selected.ParentId,
                        ParentId = selected.Id
                    };

                    // Show company within the contact field
                    contactBox.SelectedMatch = new Core.Match()
                    {
                        Text = selected.ParentText,
                        Id = selected.Id
                    };
                }

                // Doing nothing on contacts is not an error.
            }
        }

        /// <summary>
        /// React to person selection changes.
        /// Called when person selection updates.
        /// </summary>
        /// <param name="sender">The sending object.</param>        
        public void Person_SelectionUpdated(object sender)
        {
            OnSelectedPersonUpdated(contactBox, personBox);
        }

        internal static void OnSelectedPersonUpdated(AutocompleteBox contactBox, AutocompleteBox personBox)
        {
            Match selected = personBox.SelectedMatch;
            if (selected == null)
            {
                return;
            }

            if (selected.ParentId == "0")
            {
                contactBox.SelectedMatch = null;
            }
            else
            {
                Match c = contactBox.SelectedMatch;

                // Only update contact if not already matched the person.
                if (c == null || c.Id != selected.ParentId)
                {
                    contactBox.SelectedMatch = new Core.Match()
                    {
                        Text = selected.ParentText,
                        Id = selected.ParentId
                    };
                }
            }
        }

        private void Archive_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            return;
        }
    }
}
