using System.Windows;
using System.Windows.Data;
using ZenreTix.MailLink.Controls.Helpers;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Base of the dialogs over a CommonViewModel: the title follows WindowTitle, and a
    /// DialogResult set on the view model closes the dialog with that result (through
    /// ControlHelper.DialogResult, which also takes changes raised on other threads).
    /// </summary>
    public class MailLinkWindowBase : Window
    {
        public MailLinkWindowBase()
        {
            SetBinding(TitleProperty, new Binding("WindowTitle"));
            SetBinding(ControlHelper.DialogResultProperty, new Binding("DialogResult"));
        }
    }
}
