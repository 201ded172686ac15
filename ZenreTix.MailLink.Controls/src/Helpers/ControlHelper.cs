/*
 * Attached properties that give WPF controls extra behavior from XAML. They can set a window's
 * dialog result, show placeholder text in an empty text box, turn '&' mnemonics into WPF
 * access-key underscores for buttons and check boxes, strip colons from data grid column headers,
 * mirror a PasswordBox's password into a bindable property, run a command on double-click in a
 * selector, and copy a ListBox's selection changes into a bound list. Each public property is
 * registered with a change callback that either acts on the control at once or hooks the control's
 * events. Those handlers later read the attached values back from the control. State the handlers
 * share per control, such as whether the placeholder is showing or a password update is under way,
 * is kept in further attached properties on the control itself rather than in static fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Controls.Helpers
{
    /// <summary>
    /// Handy static methods for common actions in controls
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>
        /// Setting this on a Window assigns its DialogResult, which closes a window shown with
        /// ShowDialog; on any other element the value is stored but has no effect.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?),
                                                typeof(ControlHelper),
                                                new UIPropertyMetadata(OnUpdateDialogResult));

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }

        private static void OnUpdateDialogResult(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var targetWindow = o as Window;

            if (targetWindow != null)
            {
                try
                {
                    // WPF throws when DialogResult is set on a window that was not opened with
                    // ShowDialog; here that error is logged and swallowed instead of reaching
                    // whoever set the property.
                    targetWindow.DialogResult = (bool?)args.NewValue;
                }
                catch (Exception exception)
                {
                    Log.TraceError("Failed setting dialog result", exception);
                }
            }
        }

        /// <summary>
        /// Defaults to an empty string, which leaves a TextBox without placeholder handlers; any
        /// non-empty value hooks them.
        /// </summary>
        public static readonly DependencyProperty PlaceholderTextProperty =
                           DependencyProperty.RegisterAttached("PlaceholderText", typeof(String),
                                                               typeof(ControlHelper),
                                                               new UIPropertyMetadata(String.Empty, OnPlaceholderTextChanged));

        public static String GetPlaceholderText(DependencyObject obj)
        {
            return (string)obj.GetValue(PlaceholderTextProperty);
        }

        public static void SetPlaceholderText(DependencyObject obj, String value)
        {
            obj.SetValue(PlaceholderTextProperty, value);
        }

        /// <summary>
        /// True while the TextBox's Text holds the placeholder string itself rather than user
        /// input, so anything reading Text sees the hint; the focus and text handlers read this
        /// flag to tell the two apart.
        /// </summary>
        public static readonly DependencyProperty ShowingPlaceholderProperty =
                                      DependencyProperty.RegisterAttached("ShowingPlaceholder", typeof(bool),
                                                                          typeof(ControlHelper),
                                                                          new UIPropertyMetadata(false));


        /// <summary>
        /// Handlers are removed when the placeholder becomes empty or null and added otherwise;
        /// ShowPlaceholder runs at once so an empty box shows the hint immediately instead of after
        /// its first focus change.
        /// </summary>
        public static void OnPlaceholderTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var container = obj as TextBox;
            if (container != null)
            {
                var placeHolderText = args.NewValue as String;
                if (String.IsNullOrEmpty(placeHolderText))
                {
                    container.GotFocus -= OnPlaceholder_ContainerGotFocus;
                    container.LostFocus -= OnPlaceholder_ContainerLostFocus;
                    container.TextChanged -= OnPlaceholder_ContainerTextChanged;
                    return;
                }
                container.GotFocus += OnPlaceholder_ContainerGotFocus;
                container.LostFocus += OnPlaceholder_ContainerLostFocus;
                container.TextChanged += OnPlaceholder_ContainerTextChanged;
                ShowPlaceholder(container);
            }
        }

        /// <summary>
        /// Puts the hint back if the text is emptied while the flag is still set, e.g. a binding
        /// writes an empty string into a box that is showing its placeholder.
        /// </summary>
        static void OnPlaceholder_ContainerTextChanged(object sender, TextChangedEventArgs args)
        {
            var container = sender as TextBox;
            if (container != null && GetShowingPlaceholder(container) && string.IsNullOrEmpty(container.Text))
                container.Text = GetPlaceholderText(container);
        }

        /// <summary>
        /// Focus entering the box removes the hint, so the user starts typing into an empty field.
        /// </summary>
        static void OnPlaceholder_ContainerGotFocus(object sender, RoutedEventArgs args)
        {
            TextBox container = sender as TextBox;
            if (container != null)
            {
                HidePlaceholder(container);
            }
        }

        /// <summary>
        /// Leaving the box shows the hint again only if it was left empty; ShowPlaceholder makes
        /// that check.
        /// </summary>
        static void OnPlaceholder_ContainerLostFocus(object sender, RoutedEventArgs args)
        {
            TextBox container = sender as TextBox;
            if (container != null)
            {
                ShowPlaceholder(container);
            }
        }

        static void HidePlaceholder(TextBox sender)
        {
            if (GetShowingPlaceholder(sender))
            {
                // The flag is cleared before the text, because clearing the text raises
                // TextChanged, and with the flag still true that handler would see empty text and
                // put the placeholder straight back.
                SetShowingPlaceholder(sender, false);
                sender.Text = String.Empty;
            }
        }

        static void ShowPlaceholder(TextBox sender)
        {
            if (!GetShowingPlaceholder(sender) && String.IsNullOrEmpty(sender.Text))
            {
                // The flag is set before writing the text, so the TextChanged raised by this write
                // already sees the box as showing its placeholder; that handler then finds
                // non-empty text and does nothing.
                SetShowingPlaceholder(sender, true);
                sender.Text = GetPlaceholderText(sender);
            }
        }

        public static bool GetShowingPlaceholder(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowingPlaceholderProperty);
        }

        public static void SetShowingPlaceholder(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowingPlaceholderProperty, value);
        }

        /// <summary>
        /// Sets a Button's Content from a string that may mark its access key with a leading
        /// '&amp;'.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
                     DependencyProperty.RegisterAttached("ButtonText", typeof(string),
                                                         typeof(ControlHelper),
                                                         new UIPropertyMetadata(OnUpdateButtonText));

        public static string GetButtonText(DependencyObject obj)
        {
            return (string)obj.GetValue(ButtonTextProperty);
        }

        public static void SetButtonText(DependencyObject obj, string value)
        {
            obj.SetValue(ButtonTextProperty, value);
        }

        private static void OnUpdateButtonText(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var targetButton = o as Button;
            var text = args.NewValue as string;
            // Null or empty text leaves the button's existing Content untouched.
            if (!string.IsNullOrEmpty(text))
            {
                // Only a '&' in the first position is converted, e.g. "&Save" becomes "_Save",
                // which WPF shows with S as the access key; a '&' elsewhere is left as typed.
                if (text[0] == '&')
                {
                    text = "_" + text.Substring(1, text.Length - 1);
                }
                targetButton.Content = text;
            }
        }

        public static readonly DependencyProperty CheckboxTextProperty =
                     DependencyProperty.RegisterAttached("CheckboxText", typeof(string),
                                                         typeof(ControlHelper),
                                                         new UIPropertyMetadata(OnUpdateCheckboxText));

        public static string GetCheckboxText(DependencyObject obj)
        {
            return (string)obj.GetValue(CheckboxTextProperty);
        }

        public static void SetCheckboxText(DependencyObject obj, string value)
        {
            obj.SetValue(CheckboxTextProperty, value);
        }

        /// <summary>
        /// Unlike the button variant, the first '&amp;' anywhere in the string becomes '_', and
        /// Content is assigned even when the text is null or empty.
        /// </summary>
        private static void OnUpdateCheckboxText(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var targetCheckbox = o as CheckBox;
            var text = args.NewValue as string;
            if (!string.IsNullOrEmpty(text))
            {
                var pos = text.IndexOf('&');
                if (pos >= 0)
                {
                    if (pos == 0)
                    {
                        text = "_" + text.Substring(1, text.Length - 1);
                    }
                    else
                    {
                        // Splices '_' in place of the '&' at pos, e.g. "Show &all" (pos 5) becomes
                        // "Show _all"; any later '&' characters stay as they are.
                        text = text.Substring(0, pos) + "_" + text.Substring(pos + 1, (text.Length - 1 - pos));
                    }
                }
            }
            targetCheckbox.Content = text;
        }

        public static readonly DependencyProperty DataGridHeaderTextProperty =
                           DependencyProperty.RegisterAttached("DataGridHeaderText", typeof(string),
                                                               typeof(ControlHelper),
                                                               new UIPropertyMetadata(OnUpdateHelperText));

        public static string GetDataGridHeaderText(DependencyObject obj)
        {
            return (string)obj.GetValue(DataGridHeaderTextProperty);
        }

        public static void SetDataGridHeaderText(DependencyObject obj, string value)
        {
            obj.SetValue(DataGridHeaderTextProperty, value);
        }
        /// <summary>
        /// Removes every colon from the header text, e.g. "Subject:" becomes "Subject"; null or
        /// empty text leaves the header unchanged.
        /// </summary>
        private static void OnUpdateHelperText(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var targetColumn = sender as DataGridColumn;
            var text = args.NewValue as string;
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace(":", "");
                targetColumn.Header = text;

            }
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so this attached
        /// property carries the value both ways: writes to it are copied into the box, and typing
        /// in the box is copied back into it.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
                           DependencyProperty.RegisterAttached("Password", typeof(string), typeof(ControlHelper),
                                                               new UIPropertyMetadata(OnPasswordChange));

        /// <summary>
        /// True only while UpdatePassword is copying the box's password into the attached property,
        /// so OnPasswordChange can tell that change apart from one coming from outside.
        /// </summary>
        public static readonly DependencyProperty PasswordUpdatingProperty =
                            DependencyProperty.RegisterAttached("PasswordUpdating", typeof(bool),
                                                                typeof(ControlHelper),
                                                                new UIPropertyMetadata(false));

        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// The PasswordChanged handler is removed and re-added on every change, so it is attached
        /// once and is detached while the box's Password is being written, keeping that write from
        /// bouncing into UpdatePassword. Box edits are mirrored only after this callback has run at
        /// least once, because that is when the handler is first attached.
        /// </summary>
        private static void OnPasswordChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var dependencyObject = obj as PasswordBox;
            if (dependencyObject != null)
            {
                dependencyObject.PasswordChanged -= UpdatePassword;
                // Skips writing back a value that came from the box itself, since it is already
                // the box's current password.
                if (!GetPasswordUpdating(obj))
                {
                    dependencyObject.Password = (string)args.NewValue;
                }
                dependencyObject.PasswordChanged += UpdatePassword;
            }
        }

        private static void UpdatePassword(object sender, EventArgs args)
        {
            // Set, write, clear: the SetPassword call raises OnPasswordChange synchronously, and
            // the flag set here makes that callback leave the box alone.
            SetPasswordUpdating(sender as DependencyObject, true);
            SetPassword(sender as DependencyObject, (sender as PasswordBox).Password);
            SetPasswordUpdating(sender as DependencyObject, false);
        }

        public static bool GetPasswordUpdating(DependencyObject obj)
        {
            return (bool)obj.GetValue(PasswordUpdatingProperty);
        }

        public static void SetPasswordUpdating(DependencyObject obj, bool value)
        {
            obj.SetValue(PasswordUpdatingProperty, value);
        }

        /// <summary>
        /// Holds an ICommand that runs when a Selector, such as a ListBox or DataGrid, is
        /// double-clicked while it has a selected item.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty =
                           DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand),
                           typeof(ControlHelper),
                                                               new UIPropertyMetadata(null, OnDoubleClickCommandChanged));

        public static ICommand GetDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DoubleClickCommandProperty);
        }

        public static void SetDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DoubleClickCommandProperty, value);
        }

        static void OnDoubleClickCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Removing before adding keeps a single subscription across repeated changes; the
            // command is read at click time, so a new value takes effect without rehooking.
            var target = obj as Selector;
            target.MouseDoubleClick -= DoubleClicked;
            target.MouseDoubleClick += DoubleClicked;
        }

        static void DoubleClicked(object o, MouseButtonEventArgs args)
        {
            var target = o as Selector;
            // Double-clicks with no selected item are ignored; both CanExecute and Execute are
            // called with a null parameter.
            if (target.SelectedItem != null)
            {
                var comm = GetDoubleClickCommand(target);
                if (comm != null && comm.CanExecute(null))
                {
                    comm.Execute(null);
                }
            }
        }

        /// <summary>
        /// An IList that receives a ListBox's selection changes, giving a view model a bindable
        /// multi-selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
                           DependencyProperty.RegisterAttached("SelectedItems", typeof(System.Collections.IList), 
                           typeof(ControlHelper),
                                                               new UIPropertyMetadata(null, OnUpdateSelectedItems));

        public static System.Collections.IList GetSelectedItems(DependencyObject obj)
        {
            return (System.Collections.IList)obj.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject obj, System.Collections.IList value)
        {
            obj.SetValue(SelectedItemsProperty, value);
        }

        private static void OnUpdateSelectedItems(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var targetListBox = o as ListBox;

            if (targetListBox != null)
            {
                // Removing before adding keeps a single SelectionChanged subscription when the
                // bound list is replaced.
                targetListBox.SelectionChanged -= selectedItems_SelectionChanged;
                targetListBox.SelectionChanged += selectedItems_SelectionChanged;
            }
        }

        private static void selectedItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var targetListBox = sender as ListBox;

            if (targetListBox != null)
            {
                // Only changes are mirrored: items selected before the list was attached, or
                // already present in it, are not reconciled, so the list must start in step with
                // the selection.
                var boundList = GetSelectedItems(targetListBox);

                // Removals run before additions, so an item reported as both removed and added
                // ends up in the list.
                foreach (object item in e.RemovedItems)
                {
                    boundList.Remove(item);
                }

                foreach (object item in e.AddedItems)
                {
                    boundList.Add(item);
                }
            }
        }
    }
}
