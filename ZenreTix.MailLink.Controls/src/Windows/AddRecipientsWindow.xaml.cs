using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.Context;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Picks e-mail addresses of a company, project, sale, selection, associate or person and adds
    /// them to To, Cc or Bcc. The caller assigns the double-click commands after the window is
    /// made, without raising a change, so they are looked up when a list is double-clicked.
    /// </summary>
    public partial class AddRecipientsWindow : MailLinkWindowBase
    {
        public AddRecipientsWindow(AddRecipientsViewModel vm, IMailLinkService5 service)
        {
            InitializeComponent();

            DataContext = vm;

            companyBox.Source = new ContactAutocompleter(service);
            projectBox.Source = new ProjectAutocompleter(service);
            saleBox.Source = new SaleAutocompleter(service);
            selectionBox.Source = new SelectionAutocompleter(service);
            associateBox.Source = new UserAutocompleter(service);
            contactSearch.Source = new PersonEmailAutoCompleter(service);

            // Also set after construction: persons are offered only where the server finds them.
            Loaded += (s, e) => contactOption.Visibility = vm.IsPersonEmailAndDocumentSearchSupported ? Visibility.Visible : Visibility.Collapsed;
        }

        private AddRecipientsViewModel ViewModel
        {
            get { return ViewModelContext.GetViewModel(this) as AddRecipientsViewModel; }
        }

        private void ContactSearch_ItemsChanged(object sender)
        {
            ViewModel.ContactEmails = contactSearch.Items;
        }

        private void Source_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Run(ViewModel.DoubleClickCommand, sender);
        }

        private void Recipients_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = ViewModel;
            Run(sender == toList ? vm.ToRecipientsDblClicked : sender == ccList ? vm.CcRecipientsDblClicked : vm.BccRecipientsDblClicked, sender);
        }

        private static void Run(ICommand command, object list)
        {
            if (command != null && ((ListBox)list).SelectedItem != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
