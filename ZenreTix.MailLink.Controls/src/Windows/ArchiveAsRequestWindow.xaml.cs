/*
 * Builds the request-archiving window and makes the given view model its data context, so the
 * window's bindings read from it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for ArchiveAsRequestWindow.xaml
    /// </summary>
    public partial class ArchiveAsRequestWindow : MailLinkWindowBase
    {
        public ArchiveAsRequestWindow(ViewModels.ArchiveAsRequestViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
