/*
 * Contract for view models holding a selected contact and a selected person.
 */
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public interface IPersonContact
    {
        Match SelectedContact { get; set; }
        Match SelectedPerson { get; set; }
    }
}
