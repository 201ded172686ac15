/*
 * State for a federated login dialog: a site URL, an in-progress flag and a cancelled flag, all
 * raising change notification. The login, cancel and retry commands have no defaults, so the
 * caller must supply them. The caller also holds the login thread and its CancellationTokenSource
 * in the two auto-properties, which raise no notification. Whenever InProgress changes, the
 * override of OnPropertyChanged also queues a can-execute re-check of LoginCommand.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class FederatedLoginViewModel : CommonViewModel
{
    private bool _isCancelled;
    private string _siteUrl;
    private bool _inProgress;
    private DelegateCommand _loginCommand;
    private ICommand _cancelCommand;
    private ICommand _retryCommand;

    public bool IsCancelled
    {
        get { return _isCancelled; }
        set
        {
            _isCancelled = value;
            OnPropertyChanged("IsCancelled");
        }
    }

    public string SiteUrl
    {
        get { return _siteUrl; }
        set
        {
            _siteUrl = value;
            OnPropertyChanged("SiteUrl");
        }
    }

    /// <summary>
    /// These are plain storage; nothing in this class starts, stops or cancels them.
    /// </summary>
    public Thread FederatedLoginThread { get; set; }
    public CancellationTokenSource FederatedCancellationTokenSource { get; set; }

    public DelegateCommand LoginCommand
    {
        get { return _loginCommand; }
        set
        {
            _loginCommand = value;
            OnPropertyChanged("LoginCommand");
        }
    }

    public ICommand CancelCommand
    {
        get { return _cancelCommand; }
        set
        {
            _cancelCommand = value;
            OnPropertyChanged("CancelCommand");
        }
    }

    public ICommand RetryCommand
    {
        get { return _retryCommand; }
        set
        {
            _retryCommand = value;
            OnPropertyChanged("RetryCommand");
        }
    }

    public bool InProgress
    {
        get { return _inProgress; }
        set
        {
            _inProgress = value;
            OnPropertyChanged("InProgress");
        }
    }

    protected override void OnPropertyChanged(string propName)
    {
        if (propName == "InProgress")
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the thread that raised the change.
            // The re-check is queued asynchronously there, so it runs after the current call
            // returns, once that dispatcher processes its queue.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { LoginCommand?.RaiseCanExecuteChanged(); }));
        }

        // The base notification is raised synchronously, after the re-check has been queued.
        base.OnPropertyChanged(propName);
    }
}
