using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// The options dialog: general, account, archive, experimental and about pages. Showing the
    /// about page sets IsAboutShown, which has the caller fill in the about details once.
    /// </summary>
    public partial class SettingsWindow : MailLinkWindowBase
    {
        public SettingsWindow(SettingsViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }
    }
}
