/*
 * Window that loads its XAML and binds it to the given MaillinkUpdateViewModel; it adds no other
 * behavior.
 */
using ZenreTix.MailLink.Controls.ViewModels;

using System.Windows;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for MaillinkUpdateWindow.xaml
    /// </summary>
    public partial class MaillinkUpdateWindow : Window
    {
        public MaillinkUpdateWindow(MaillinkUpdateViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }
    }
}
