/*
 * View model for a dialog that asks the user to pick one of several matches for an email address.
 * Changing SelectedItem re-checks the select command, which is enabled whenever something is
 * selected. Validation through IDataErrorInfo reports an error when no item is selected or the
 * selected item has an empty Id. Select closes with DialogResult true and Cancel with false, and
 * the caller reads SelectedItem afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ZenreTix.Mail;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.ViewModels;

public class MultipleEmailAddressesViewModel : CommonViewModel, IDataErrorInfo
{
    private DelegateCommand _selectCustomer;
    private ICommand _cancelCommand;
    private ViewMatch _selectedItem;

    public MultipleEmailAddressesViewModel()
    {
        _helpPage = HelpPage.MultipleEmailAddressesDialog;
    }

    public ICollection<ViewMatch> Items { get; set; }

    public ViewMatch SelectedItem
    {
        get { return _selectedItem; }
        set
        {
            _selectedItem = value;
            OnPropertyChanged("SelectedItem");
            // The re-check is skipped until SelectCustomerCommand has been read, because the
            // command does not exist before that.
            if (_selectCustomer != null)
            {
                _selectCustomer.RaiseCanExecuteChanged();
            }
        }
    }

    public string Email { get; set; }
    public bool ShowOther { get; set; }

    public ICommand SelectCustomerCommand
    {
        get
        {
            if (_selectCustomer == null)
            {
                // Can-execute only requires a selection. The Id check lives in
                // validateSelectedItem and only produces the error text.
                _selectCustomer = new DelegateCommand(SelectCustomer, obj => SelectedItem != null);
            }

            return _selectCustomer;
        }
        // Assigning an ICommand that is not a DelegateCommand stores null, and the getter then
        // recreates the default command.
        set { _selectCustomer = value as DelegateCommand; }
    }

    public ICommand CancelCommand
    {
        get
        {
            _cancelCommand = _cancelCommand ?? new DelegateCommand(Cancel);
            return _cancelCommand;
        }
        // The same cast applies here: a non-DelegateCommand becomes null and is replaced by a new
        // default Cancel command on the next read.
        set { _cancelCommand = value as DelegateCommand; }
    }

    private void SelectCustomer(object o)
    {
        DialogResult = true;
    }

    private void Cancel(object o)
    {
        DialogResult = false;
    }

    #region Validations

    string IDataErrorInfo.Error
    {
        // Returning null means no object-level error is reported; only the SelectedItem column is
        // validated.
        get { return null; }
    }

    string IDataErrorInfo.this[string columnName]
    {
        get
        {
            string result = null;
            if (columnName == "SelectedItem")
            {
                result = validateSelectedItem();
            }

            // This runs on every validation query for any column, prompting WPF to re-query
            // commands that listen to RequerySuggested.
            CommandManager.InvalidateRequerySuggested();
            return result;
        }
    }

    private string validateSelectedItem()
    {
        if (SelectedItem == null || string.IsNullOrEmpty(SelectedItem.Id))
        {
            // The message is a fixed English string rather than a resource string.
            return "Customer must be selected";
        }

        return null;
    }

    #endregion
}
