using System.Windows;
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// The sender is unknown: the user picks a suggested company or person, searches for one, or
    /// asks to create a new one. The view model has no commands, so the choice is written here
    /// before the dialog closes with true.
    /// </summary>
    public partial class AddEmailSuggestionsWindow : MailLinkWindowBase
    {
        private readonly AddEmailSuggestionsViewModel _viewModel;

        public AddEmailSuggestionsWindow(IMailLinkService4 service, AddEmailSuggestionsViewModel vm)
        {
            InitializeComponent();

            _viewModel = vm;
            DataContext = vm;

            searchBox.Source = new CompanyAndPersonAutoCompleter(service);
        }

        private void Search_SelectionUpdated(object sender)
        {
            // A search result wins over a highlighted suggestion.
            if (searchBox.SelectedMatch is CompanyAndPersonMatch)
            {
                candidateList.SelectedItem = null;
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            var candidate = candidateList.SelectedItem as ViewMatch;
            var found = searchBox.SelectedMatch as CompanyAndPersonMatch;

            if (candidate != null)
            {
                _viewModel.SelectedExistingCompanyOrPerson = CompanyAndPersonMatch.FromViewMatch(candidate);
            }
            else if (found != null)
            {
                _viewModel.SelectedExistingCompanyOrPerson = found;
            }
            else
            {
                return;
            }

            _viewModel.DialogResult = true;
        }

        private void CreateNew_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.CreateNewClicked = true;
            _viewModel.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.DialogResult = false;
        }
    }
}
