/*
 * Binds the archive-as-task view model and window to the persistence base without extra settings.
 */
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    public class ArchiveAsTaskSettings : WindowPropertiesPersistenceSettingsBase<ArchiveAsTaskViewModel, ArchiveAsTaskWindow>
    {
        
    }
}
