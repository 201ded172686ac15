/*
 * Window that loads its XAML and then makes the given ConnectionSucceededViewModel its data
 * context; it adds no other behavior.
 */
using System.Windows;

using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for ConnectionSucceededWindow.xaml
    /// </summary>
    public partial class ConnectionSucceededWindow : Window
    {
        public ConnectionSucceededWindow(ConnectionSucceededViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }
    }
}
