/*
 * Window that loads its XAML and binds it to the given ErrorDialogViewModel, with no behavior of
 * its own.
 */
using System.Windows;

using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for ErrorDialogWindow.xaml
    /// </summary>
    public partial class ErrorDialogWindow : Window
    {
        public ErrorDialogWindow(ErrorDialogViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }

    }
}
