using System.Windows;
using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Context
{
    /// <summary>
    /// The view model a window or control is bound to.
    /// </summary>
    public static class ViewModelContext
    {
        public static CommonViewModel GetViewModel(FrameworkElement element)
        {
            return element == null ? null : element.DataContext as CommonViewModel;
        }
    }
}
