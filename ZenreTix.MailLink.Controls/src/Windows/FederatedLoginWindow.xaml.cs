/*
 * Window bound to a FederatedLoginViewModel with no code of its own beyond setup.
 */
using System.Windows;

using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for FederatedLoginWindow.xaml
    /// </summary>
    public partial class FederatedLoginWindow : Window
    {
        public FederatedLoginWindow(FederatedLoginViewModel viewModel)
        {
            // The data context is set before InitializeComponent, so it is already in place while
            // the XAML content is built.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
