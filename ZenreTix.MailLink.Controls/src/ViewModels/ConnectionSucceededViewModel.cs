/*
 * Holds the user and company data shown after a connection succeeds, and a close command that sets
 * DialogResult to true, which raises its change so the view can react.
 */
namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class ConnectionSucceededViewModel : CommonViewModel
    {
        private DelegateCommand _closeCommand;

        public string Username { get; set; }
        public string CompanyName { get; set; }
        public string Name { get; set; }
        public NotificationItem NotificationText { get; set; }

        public DelegateCommand CloseCommand
        {
            get
            {
                // Created on first read and stored, so later reads return the same instance unless
                // the setter replaces it.
                _closeCommand = _closeCommand ??
                    new DelegateCommand(o =>
                    {
                        this.DialogResult = true;
                    });


                return _closeCommand;
            }
            // Replacing the command raises a change so bindings pick up the new instance.
            set
            {
                _closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        public ConnectionSucceededViewModel()
        {
            this.NotificationText = new NotificationItem();
        }
    }
}
