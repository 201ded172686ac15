/*
 * Window that only loads its XAML and uses the given BusyViewModel as its data context.
 */
using System.Windows;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for BusyDialog.xaml
    /// </summary>
    public partial class BusyDialog : Window
    {
        public BusyDialog(BusyViewModel vm)
        {
            InitializeComponent();
            
            DataContext = vm;
        }
    }
}
