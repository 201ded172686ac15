using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    /// <summary>
    /// A line of text shown in a dialog while Enabled is true. Clicking it (ClickCommand in the
    /// XAML) raises Click, where the caller hangs its action.
    /// </summary>
    public class NotificationItem : INotifyPropertyChanged
    {
        private string _text;
        private bool _enabled;
        private DelegateCommand _clickCommand;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public event EventHandler Click;

        public ICommand ClickCommand
        {
            get { return _clickCommand ?? (_clickCommand = new DelegateCommand(o => OnClick())); }
        }

        public void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
