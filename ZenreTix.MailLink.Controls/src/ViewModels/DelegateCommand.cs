/*
 * Implements ICommand over an execute delegate and an optional predicate. With no predicate,
 * CanExecute always returns true. CanExecuteChanged fires only when RaiseCanExecuteChanged is
 * called, so owners must call it whenever the predicate's inputs change, as the view models'
 * setters do.
 */
using System;
using System.Windows.Input;

namespace ZenreTix.MailLink.Controls.ViewModels
{

    public class DelegateCommand : ICommand
    {
        #region private and protected members

        private Predicate<Object> _canExecute;
        private Action<Object> _execute;

        #endregion

        #region Constructors

        /// <summary>
        /// Either delegate may be null: a null action makes Execute a no-op, and a null predicate
        /// means always executable.
        /// </summary>
        public DelegateCommand(Action<object> action, Predicate<Object> predicate)
        {
            _canExecute = predicate;
            _execute = action;
        }

        public DelegateCommand(Action<object> action)
            : this(action, null)
        {
        }

        #endregion

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Doesn't check CanExecute itself; callers such as WPF buttons ask it first.
        /// </summary>
        public void Execute(object parameter)
        {
            if (_execute != null) _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
