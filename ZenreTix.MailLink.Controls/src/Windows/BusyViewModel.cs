/*
 * Adds no members of its own; all behavior comes from CommonViewModel.
 */
using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    public class BusyViewModel : CommonViewModel
    {

    }
}
