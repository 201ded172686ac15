/*
 * Window based on MailLinkWindowBase that loads its XAML and binds it to the given
 * CreateCompanyViewModel.
 */
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    public partial class CreateCompanyWindow : MailLinkWindowBase
    {
        public CreateCompanyWindow(CreateCompanyViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }
    }
}
