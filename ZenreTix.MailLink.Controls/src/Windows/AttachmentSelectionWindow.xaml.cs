/*
 * Window that binds an AttachmentSelectionViewModel and manages which attachment rows are marked
 * selected in attachmentGrid. Toggling one row's check box while several grid rows are highlighted
 * applies the new state to every highlighted AttachmentItem. A button flips all items between
 * selected and unselected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ZenreTix.MailLink.Controls.ViewModels;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Interaction logic for AttachmentSelectionWindow.xaml
    /// </summary>
    public partial class AttachmentSelectionWindow : MailLinkWindowBase
    {
        /// <summary>
        /// Guards CheckBox_CheckedChanged against re-entry: while it sets IsSelected on other rows,
        /// any nested call raised for their check boxes returns at once.
        /// </summary>
        bool _isInEventHandler;

        public AttachmentSelectionWindow(AttachmentSelectionViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }

        void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_isInEventHandler)
                return;

            _isInEventHandler = true;
            try
            {
                // With zero or one highlighted row the check box only affects its own item; the
                // finally block still clears the flag on this early return.
                if (attachmentGrid.SelectedItems.Count <= 1)
                    return;

                var checkBox = sender as CheckBox;
                if (checkBox == null)
                    return;

                // Grid entries that are not AttachmentItem instances are dropped, so only typed
                // items are changed.
                var selectedEntities = attachmentGrid.SelectedItems.Cast<object>()
                    .Select(untypedItem => new { untypedItem, typedItem = untypedItem as AttachmentSelectionViewModel.AttachmentItem })
                    .Where(d => d.typedItem != null)
                    .Select(d => d.typedItem)
                    .ToArray();

                var checkedEntity = checkBox.DataContext as AttachmentSelectionViewModel.AttachmentItem;
                // A box clicked outside the highlighted rows collapses the highlight to that row
                // and changes nothing else.
                if (!selectedEntities.Contains(checkedEntity))
                {
                    SelectRowFor(checkedEntity);
                    return;
                }

                // An indeterminate (null) IsChecked counts as false.
                var newState = checkBox.IsChecked == true;
                foreach (var entity in selectedEntities)
                    entity.IsSelected = newState;

                e.Handled = true;   
            }
            finally
            {
                _isInEventHandler = false;
            }
        }

        void SelectRowFor(AttachmentSelectionViewModel.AttachmentItem dataItem)
        {
            var grid = attachmentGrid;
            grid.SelectedItems.Clear();
            grid.SelectedItems.Add(dataItem);
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            var selectedEntities = attachmentGrid.Items.Cast<object>()
                .Select(untypedItem => new { untypedItem, typedItem = untypedItem as AttachmentSelectionViewModel.AttachmentItem })
                .Where(d => d.typedItem != null)
                .Select(d => d.typedItem)
                .ToArray();

            // Example: with three items of which two are selected, selectAll ends false, so all
            // three become selected; with all three selected, all are cleared.
            var selectAll = true;
            foreach (var entity in selectedEntities)
                selectAll &= entity.IsSelected;

            attachmentGrid.SelectedItems.Clear();
            foreach (var entity in selectedEntities)
                entity.IsSelected = !selectAll;
        }
    }
}
