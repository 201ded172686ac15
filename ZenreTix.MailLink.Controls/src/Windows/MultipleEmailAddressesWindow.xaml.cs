using System.Windows;
using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Several persons share the sender's address: the user picks one, or "other", which closes
    /// the dialog with no person selected.
    /// </summary>
    public partial class MultipleEmailAddressesWindow : MailLinkWindowBase
    {
        private readonly MultipleEmailAddressesViewModel _viewModel;

        public MultipleEmailAddressesWindow(MultipleEmailAddressesViewModel vm)
        {
            InitializeComponent();

            _viewModel = vm;
            DataContext = vm;
        }

        private void Other_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.SelectedItem = null;
            _viewModel.DialogResult = true;
        }
    }
}
