/*
 * Window bound to a LoginViewModel that puts keyboard focus on the field the user most likely
 * needs next.
 */
using System.Windows;

using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow(LoginViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            // A null or empty Username focuses userName; otherwise the name is already known and
            // passwordBox gets focus.
            if(string.IsNullOrEmpty(vm.Username))
            {
                this.userName.Focus();
            }
            else
            {
                this.passwordBox.Focus();
            }
        }
    }
}
