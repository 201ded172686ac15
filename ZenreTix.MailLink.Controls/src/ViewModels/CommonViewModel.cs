/*
 * Base for every dialog view model here: window title, help page, a notifying dialog result, and
 * INotifyPropertyChanged. Derived setters call OnPropertyChanged, which is virtual so a subclass
 * can act on every change, and SetValue skips the store and the raise when the value is unchanged.
 * WaitForUiLoad pumps the current dispatcher until work of higher priority than Background has
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace ZenreTix.MailLink.Controls.ViewModels
{
    public class CommonViewModel : INotifyPropertyChanged
    {
        protected bool? _dialogResult;
        protected HelpPage _helpPage;

        public string WindowTitle { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName supplies the name of the calling property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// The setter raises no change; subclasses usually set _helpPage in their constructor.
        /// </summary>
        public HelpPage HelpPage
        {
            get { return _helpPage; }
            set { _helpPage = value; }
        }

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default; when the values are equal, nothing is
        /// stored or raised and false comes back. Otherwise the value is stored, propertyName is
        /// raised, then each additional name in order, and true comes back. Example: storing 5 over
        /// 5 returns false; storing 6 with "Total" extra raises the property and then "Total".
        /// </summary>
        protected virtual bool SetValue<T>(ref T storedValue, T value, [CallerMemberName] string propertyName = "", params string[] additionalPropertyChanges)
        {
            if (EqualityComparer<T>.Default.Equals(storedValue, value))
            {
                return false;
            }

            storedValue = value;

            OnPropertyChanged(propertyName);

            foreach (var item in additionalPropertyChanges)
            {
                OnPropertyChanged(item);
            }

            return true;
        }

        protected void WaitForUiLoad()
        {
            // This waits until the UI is done loading before continuing
            var frame = new DispatcherFrame();
            // Queues ExitFrame at Background priority, which is below loading and rendering, so it
            // runs only after that queued work.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(this.ExitFrame), frame);
            // Runs a nested message loop on this thread that returns once ExitFrame sets Continue
            // to false.
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Ends the nested frame pushed by WaitForUiLoad; the return value is unused by the
        /// dispatcher.
        /// </summary>
        private object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }
    }
}
