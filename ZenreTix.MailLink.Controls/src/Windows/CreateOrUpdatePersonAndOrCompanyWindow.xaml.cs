/*
 * Window that binds the given CreateOrUpdatePersonAndOrCompanyViewModel and gives companyBox a
 * CompanyOnlyAutocompleter built from the service; the service itself is not kept on the window.
 */
using ZenreTix.MailLink.Controls.ViewModels;

using ZenreTix.MailLink.Core;
using System.Windows;
using ZenreTix.MailLink.Controls.Autocomplete;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for CreateOrUpdatePersonAndOrCompanyWindow.xaml
    /// </summary>
    public partial class CreateOrUpdatePersonAndOrCompanyWindow : MailLinkWindowBase
    {
        public CreateOrUpdatePersonAndOrCompanyWindow(IMailLinkService service, CreateOrUpdatePersonAndOrCompanyViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            companyBox.Source = new CompanyOnlyAutocompleter(service);
        }
    }
}
