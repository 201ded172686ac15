/*
 * View model for a credential dialog: username, password, domain and a remember-me flag, each
 * raising change notification. It also holds a notification item that starts disabled. OK and
 * Cancel only set DialogResult to true or false, so the caller reads the entered values after the
 * dialog closes.
 */
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class LoginViewModel : CommonViewModel
{
    private string _username;
    private string _password;
    private string _domain;
    private NotificationItem _notificationText;
    private bool _rememberMe;
    private DelegateCommand _okCommand;
    private DelegateCommand _cancelCommand;

    public LoginViewModel()
    {
        // The notification is created disabled, so the view has an item to bind to but shows
        // nothing until a caller enables or replaces it.
        _notificationText = new NotificationItem();
        _notificationText.Enabled = false;
    }

    public string Username
    {
        get { return _username; }
        set
        {
            _username = value;
            OnPropertyChanged("Username");
        }
    }

    public string Password
    {
        get { return _password; }
        set
        {
            _password = value;
            OnPropertyChanged("Password");
        }
    }

    public string Domain
    {
        get { return _domain; }
        set
        {
            _domain = value;
            OnPropertyChanged("Domain");
        }
    }

    public NotificationItem NotificationText
    {
        get { return _notificationText; }
        set
        {
            _notificationText = value;
            OnPropertyChanged("NotificationText");
        }
    }

    public bool RememberMe
    {
        get { return _rememberMe; }
        set
        {
            _rememberMe = value;
            OnPropertyChanged("RememberMe");
        }
    }

    public DelegateCommand OkCommand
    {
        get
        {
            // The OK and Cancel commands are created lazily and have no can-execute delegate.
            _okCommand = _okCommand ?? new DelegateCommand(o => DialogResult = true);
            return _okCommand;
        }
        // The OK and Cancel setters raise no change notification, so a replacement made after
        // binding may not reach the view.
        set { _okCommand = value; }
    }

    public DelegateCommand CancelCommand
    {
        get
        {
            _cancelCommand = _cancelCommand ?? new DelegateCommand(o => DialogResult = false);
            return _cancelCommand;
        }
        set { _cancelCommand = value; }
    }
}
