/*
 * View model for an error dialog: it holds the error text, a header notification and an optional
 * preferences button. OK closes the dialog with DialogResult true, while the preferences command
 * has to be supplied from outside.
 */
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class ErrorDialogViewModel : CommonViewModel
{
    public bool ShowPreferencesButton { get; set; }
    public string ErrorText { get; set; }

    private DelegateCommand _showPreferencesDialog;

    public DelegateCommand ShowPreferenceDialogCommand
    {
        // There is no default command, so this stays null until a caller assigns one.
        get { return _showPreferencesDialog; }

        set
        {
            _showPreferencesDialog = value;
            OnPropertyChanged("ShowPreferenceDialogCommand");
        }
    }

    public NotificationItem TopHeader { get; set; }

    private DelegateCommand _okCommand;

    public DelegateCommand OkCommand
    {
        get
        {
            _okCommand = _okCommand ?? new DelegateCommand(o => DialogResult = true);
            return _okCommand;
        }
        // Replacing the OK command raises no change notification.
        set { _okCommand = value; }
    }

    public ErrorDialogViewModel()
    {
        // TopHeader is created here so bindings to it never see null before a caller configures
        // it.
        TopHeader = new NotificationItem();
    }
}
