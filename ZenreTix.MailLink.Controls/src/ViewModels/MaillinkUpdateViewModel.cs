/*
 * View model for a dialog that reports an available update. It holds the local and server version
 * strings, two text paragraphs, an optional-update flag, a do-not-remind flag and a notification
 * item that starts disabled. Download closes the dialog with DialogResult true and Ignore with
 * false. Nothing here acts on UpdateIsOptional or DoNotRemindMe, so any consequences come from
 * whoever reads them after the dialog closes.
 */
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class MaillinkUpdateViewModel : CommonViewModel
{
    private string _yourVersion;
    private string _serverVersion;
    private bool _updateIsOptional;
    private NotificationItem _notificationText;
    private string _paragraph1;
    private string _paragraph2;

    private bool _doNotRemindMe;
    private DelegateCommand _downloadCommand;
    private DelegateCommand _ignoreCommand;

    public MaillinkUpdateViewModel()
    {
        // The notification starts disabled so nothing is shown until a caller enables or replaces
        // it.
        _notificationText = new NotificationItem();
        _notificationText.Enabled = false;
    }

    public string YourVersion
    {
        get { return _yourVersion; }
        set
        {
            _yourVersion = value;
            OnPropertyChanged("YourVersion");
        }
    }

    public string ServerVersion
    {
        get { return _serverVersion; }
        set
        {
            _serverVersion = value;
            OnPropertyChanged("ServerVersion");
        }
    }

    /// <summary>
    /// This is only stored and notified here; the commands below do not consult it.
    /// </summary>
    public bool UpdateIsOptional
    {
        get { return _updateIsOptional; }
        set
        {
            _updateIsOptional = value;
            OnPropertyChanged("UpdateIsOptional");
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

    public string Paragraph1
    {
        get { return _paragraph1; }
        set
        {
            _paragraph1 = value;
            OnPropertyChanged("Paragraph1");
        }
    }

    public string Paragraph2
    {
        get { return _paragraph2; }
        set
        {
            _paragraph2 = value;
            OnPropertyChanged("Paragraph2");
        }
    }

    /// <summary>
    /// This only records the checkbox state for the caller; it does not affect either command.
    /// </summary>
    public bool DoNotRemindMe
    {
        get { return _doNotRemindMe; }
        set
        {
            _doNotRemindMe = value;
            OnPropertyChanged("DoNotRemindMe");
        }
    }



    public DelegateCommand DownloadCommand
    {
        get
        {
            // Download and Ignore differ only in the DialogResult they set, which is how the
            // caller tells them apart.
            _downloadCommand = _downloadCommand ?? new DelegateCommand(o => DialogResult = true);
            return _downloadCommand;
        }
        // The Download setter raises no change notification.
        set { _downloadCommand = value; }
    }

    public DelegateCommand IgnoreCommand
    {
        get
        {
            _ignoreCommand = _ignoreCommand ?? new DelegateCommand(o => DialogResult = false);
            return _ignoreCommand;
        }
        // Like Download, the Ignore setter raises no change notification.
        set { _ignoreCommand = value; }
    }
}
