/*
 * Builds, in code, one read-only grid per document source plus a grid of chosen attachments, all
 * bound by path to the view model. Loading restores the column widths and fetches the documents
 * once. Closing writes the first grid's widths back and disposes the synchronizers. Later source,
 * entity, template or range events queue a new fetch through the dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using ZenreTix.Mail;
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Windows
{
    /// <summary>
    /// Lists the CRM documents of a company, person, project, sale, selection, associate or
    /// template within a date range, and collects the ones to attach. Each source has its own list
    /// (one grid each), all with the same columns, whose widths are kept in step and stored in
    /// DataGridColumnWidths. Changing the source, the entity or the range asks the caller for the
    /// documents again through UpdateAvailableTemplatesCommand.
    /// </summary>
    public partial class AddAttachmentWindow : MailLinkWindowBase
    {
        private readonly AddAttachmentViewModel _viewModel;
        private readonly DataGrid[] _grids;
        /// <summary>
        /// Null until Loaded; Closing treats null as none.
        /// </summary>
        private DataGridColumnSynchronizer[] _synchronizers;

        public AddAttachmentWindow(IMailLinkService5 service, AddAttachmentViewModel vm)
        {
            InitializeComponent();

            _viewModel = vm;
            DataContext = vm;

            companyBox.Source = new ContactAutocompleter(service);
            personBox.Source = new PersonAutocompleter(service);
            projectBox.Source = new ProjectAutocompleter(service);
            saleBox.Source = new SaleAutocompleter(service);
            selectionBox.Source = new SelectionAutocompleter(service);
            associateBox.Source = new UserAutocompleter(service);

            // Order matters: index 0 is the company grid, whose widths are saved on closing. The
            // last grid lists the chosen attachments, has no visibility binding and removes on
            // double-click, while the seven source grids add.
            _grids = new[]
            {
                AddGrid(sourceGrids, "CompanyAttachments", "SelectedCompanyItem", "SelectFromCompany", "AddCommand"),
                AddGrid(sourceGrids, "ContactAttachments", "SelectedContactItem", "SelectFromPerson", "AddCommand"),
                AddGrid(sourceGrids, "ProjectAttachments", "SelectedProjectItem", "SelectFromProject", "AddCommand"),
                AddGrid(sourceGrids, "SaleAttachments", "SelectedSaleItem", "SelectFromSale", "AddCommand"),
                AddGrid(sourceGrids, "SelectionAttachments", "SelectedSelectionItem", "SelectFromSelection", "AddCommand"),
                AddGrid(sourceGrids, "UserAttachments", "SelectedUserItem", "SelectFromAssociate", "AddCommand"),
                AddGrid(sourceGrids, "TemplateAttachments", "SelectedTemplateItem", "SelectFromTemplate", "AddCommand"),
                AddGrid(selectedGrid, "SelectedAttachments", "SelectedTargetItem", null, "RemoveCommand")
            };

            Loaded += (s, e) =>
            {
                // A null width text becomes an empty string, so Split still gives one element,
                // [""].
                _synchronizers = DataGridColumnSynchronizer.SetupFor(_grids, (_viewModel.DataGridColumnWidths ?? string.Empty).Split(';'));
                UpdateAvailableTemplates();
            };

            Closing += (s, e) =>
            {
                // One grid's widths stand for all, as the synchronizers keep them equal; its four
                // columns give four parts joined by ';'.
                _viewModel.DataGridColumnWidths = string.Join(";", _grids[0].Columns.Select(c => c.Width.ToString()).ToArray());
                // Closing before Loaded leaves _synchronizers null, hence the empty array.
                foreach (var synchronizer in _synchronizers ?? new DataGridColumnSynchronizer[0])
                {
                    synchronizer.Dispose();
                }
            };
        }

        /// <summary>
        /// The binding paths name view-model properties and resolve against the window's
        /// DataContext once the grid sits in the panel. A null visibleWhen leaves the grid always
        /// visible.
        /// </summary>
        private static DataGrid AddGrid(Panel panel, string items, string selected, string visibleWhen, string doubleClickCommand)
        {
            var grid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                SelectionMode = DataGridSelectionMode.Single,
                HeadersVisibility = DataGridHeadersVisibility.Column
            };

            grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(items));
            grid.SetBinding(Selector.SelectedItemProperty, new Binding(selected));
            grid.SetBinding(ControlHelper.DoubleClickCommandProperty, new Binding(doubleClickCommand));
            if (visibleWhen != null)
            {
                // False maps to Collapsed, so a source grid is hidden while its SelectFrom
                // property is false.
                grid.SetBinding(VisibilityProperty, new Binding(visibleWhen) { Converter = new BooleanToVisibilityConverter() });
            }

            // Each grid gets its own column objects: the same four columns in the same order,
            // which the stored width parts rely on.
            grid.Columns.Add(new DataGridTextColumn { Header = ResourceStrings.SR_LABEL_DATE, Binding = new Binding("DisplayDate") });
            grid.Columns.Add(new DataGridTextColumn { Header = ResourceStrings.SR_LABEL_DESCRIPTION, Binding = new Binding("Description") });
            grid.Columns.Add(new DataGridTextColumn { Header = ResourceStrings.ML_TEMPLATE, Binding = new Binding("TemplateName") });
            grid.Columns.Add(new DataGridTextColumn { Header = ResourceStrings.ML_DOCUMENT_AUTHOR, Binding = new Binding("Author") });

            panel.Children.Add(grid);
            return grid;
        }

        /// <summary>
        /// Runs after the current input is handled, when the bindings have passed the new source,
        /// entity or range on to the view model.
        /// </summary>
        private void UpdateAvailableTemplates()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // Each queued call reads the command anew, so quick changes each run one fetch
                // with the state current at that moment.
                var command = _viewModel.UpdateAvailableTemplatesCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }));
        }

        private void Source_Checked(object sender, RoutedEventArgs e)
        {
            // Events raised while InitializeComponent sets initial values are ignored; the Loaded
            // handler makes the first fetch instead.
            if (IsLoaded)
            {
                UpdateAvailableTemplates();
            }
        }

        private void Entity_SelectionUpdated(object sender)
        {
            if (IsLoaded)
            {
                UpdateAvailableTemplates();
            }
        }

        private void Template_SelectedItemChanged(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                UpdateAvailableTemplates();
            }
        }

        private void DateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                UpdateAvailableTemplates();
            }
        }
    }
}
