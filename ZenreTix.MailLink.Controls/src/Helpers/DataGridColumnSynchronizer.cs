/*
 * Keeps the widths of corresponding columns across several DataGrids equal. SetupFor checks that
 * all grids have the same column count, groups the columns by index and creates one synchronizer
 * per group. It then applies any requested starting widths to the first column of each group. Each
 * synchronizer subscribes to Width changes on its columns through DependencyPropertyDescriptor and
 * copies a changed width to the rest of its group. Callers keep the returned synchronizers and
 * call Dispose to remove those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreTix.MailLink.Controls.Helpers
{
    public class DataGridColumnSynchronizer : IDisposable
    {
        /// <summary>
        /// Maps each column to the exact delegate registered for it, so Unregister can remove that
        /// same delegate; its keys are the group of columns kept in step.
        /// </summary>
        private Dictionary<DataGridColumn, EventHandler> _columnHandlers;
        /// <summary>
        /// Set while widths are being copied; writing a target's Width raises that column's own
        /// handler, which this flag turns into a no-op instead of a recursive pass.
        /// </summary>
        private bool _isSynchronizing;

        #region Public Properties

        /// <summary>
        /// String form of the width last copied across the group, or null until a width change has
        /// happened.
        /// </summary>
        public String LastWidth { get; private set; }

        #endregion

        public DataGridColumnSynchronizer(IEnumerable<DataGridColumn> columns)
        {
            _columnHandlers = new Dictionary<DataGridColumn, EventHandler>();
            foreach (var column in columns)
                Register(column);
        }

        #region Event Handlers

        private void DateColumnChanged(DataGridColumn sourceColumn)
        {
            if (_isSynchronizing)
                return;
            _isSynchronizing = true;

            // Columns that already have the width are skipped, avoiding needless property writes.
            var width = sourceColumn.Width;
            foreach (var targetColumn in _columnHandlers.Keys)
            {
                if (targetColumn != sourceColumn && targetColumn.Width != width)
                    targetColumn.Width = width;
            }
            LastWidth = width.ToString();
            _isSynchronizing = false;
        }

        #endregion

        #region Private Methods

        private void Register(DataGridColumn column)
        {
            // The closure captures the column so the shared method knows which one changed; the
            // sender argument is not used.
            EventHandler handler = (d, e) => { DateColumnChanged(column); };

            _columnHandlers[column] = handler;
            AddValueChanged(DataGridColumn.WidthProperty, column, handler);
        }

        private void Unregister(DataGridColumn column)
        {
            if (_columnHandlers.ContainsKey(column))
            {
                var handler = _columnHandlers[column];
                RemoveValueChanged(DataGridColumn.WidthProperty, column, handler);
                _columnHandlers.Remove(column);
            }
        }

        private static void AddValueChanged(DependencyProperty property, object sourceObject, EventHandler handler)
        {
            // The descriptor is looked up for the property's owner type, DataGridColumn for the
            // width property used here.
            var dpd = DependencyPropertyDescriptor.FromProperty(property, property.OwnerType);
            dpd.AddValueChanged(sourceObject, handler);
        }

        private static void RemoveValueChanged(DependencyProperty property, object sourceObject, EventHandler handler)
        {
            var dpd = DependencyPropertyDescriptor.FromProperty(property, property.OwnerType);
            dpd.RemoveValueChanged(sourceObject, handler);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            if (_columnHandlers != null)
            {
                // Keys are copied to an array first, because Unregister removes entries from the
                // dictionary being enumerated.
                foreach (var column in _columnHandlers.Keys.ToArray())
                    Unregister(column);
                _columnHandlers.Clear();
                // Nulling the map makes a second Dispose call do nothing.
                _columnHandlers = null;
            }
        }

        #endregion

        /// <summary>
        /// Links up any available DataGridColumns on the DataGrids
        /// in order to synchronize their widths.
        /// </summary>
        /// <param name="datagrids">DataGrids whos columns should be synchronized</param>
        /// <param name="widths">Widths that the datagrids columns will have after synchronization. If null, the column widths are left as they are.</param>
        /// <returns>List of column synchronizers</returns>
        public static DataGridColumnSynchronizer[] SetupFor(DataGrid[] datagrids, string[] widths = null)
        {
            // -1 marks that no grid has been seen yet; the first grid's column count becomes the
            // count every other grid must match.
            int numberOfColumns = -1;

            foreach (var dataGrid in datagrids)
            {
                int currentColumns = dataGrid.Columns.Count;
                if (numberOfColumns == -1)
                    numberOfColumns = currentColumns;
                else if (numberOfColumns != currentColumns)
                    throw new InvalidOperationException("Cannot synchronize datagrids with uneven columns!");
            }

            // Adjust for widths bigger or smaller than the amount of columns in each datagrid
            widths = widths == null ? new string[numberOfColumns] : widths;
            // E.g. with 3 columns, {"100"} becomes {"100","*","*"} and {"1","2","3","4"} loses its
            // last entry; a null array becomes all nulls, which later leave the widths as they
            // are.
            if (widths.Length > numberOfColumns)
                widths = widths.Take(numberOfColumns).ToArray();
            else if (widths.Length < numberOfColumns)
            {
                int remainingItems = numberOfColumns - widths.Length;
                widths = widths.Concat(GetStrings(remainingItems, "*")).ToArray();
            }

            // Create list with columns swizzled for sync later
            var syncColumns = new List<List<DataGridColumn>>();
            // Transposes grids by columns into column groups: group i holds column i of every
            // grid, in grid order.
            for (int columnNumber = 0; columnNumber < numberOfColumns; columnNumber++)
            {
                var cols = new List<DataGridColumn>();
                foreach (var datagrid in datagrids)
                    cols.Add(datagrid.Columns[columnNumber]);

                syncColumns.Add(cols);
            }

            var synchronizers = new List<DataGridColumnSynchronizer>();
            foreach (var collist in syncColumns)
            {
                var sync = new DataGridColumnSynchronizer(collist);
                synchronizers.Add(sync);
            }

            for (int i = 0; i < widths.Length; i++)
            {
                var width = GetDataGridLengthFor(widths[i]);
                // Only the first column of each group is set, and its already registered
                // synchronizer copies the width to the rest; empty or unparseable entries yield
                // the default length and are skipped.
                if (width != default(DataGridLength))
                    syncColumns[i].First().Width = width;
            }

            return synchronizers.ToArray();
        }

        /// <summary>
        /// Parses a column width and returns a DataGridLength that represents it.
        /// </summary>
        /// <param name="width">column width to parse</param>
        /// <returns>parsed DataGridLength</returns>
        private static DataGridLength GetDataGridLengthFor(String width)
        {
            // The default value is the "no width" result that SetupFor skips.
            DataGridLength ret = new DataGridLength();
            if (!String.IsNullOrEmpty(width))
            {
                bool hasStar = false;
                if (width.Contains("*"))
                {
                    hasStar = true;
                    width = width.Replace("*", "");
                    // A bare "*" means one star, so "*" gives 1 star, "2*" gives 2 stars and "150"
                    // gives 150 pixels.
                    if (width.Trim().Length == 0)
                        width = "1";
                }

                var units = hasStar ? DataGridLengthUnitType.Star : DataGridLengthUnitType.Pixel;

                double widthAsDouble = 0;
                bool canWork = double.TryParse(width, NumberStyles.Float, CultureInfo.CurrentCulture, out widthAsDouble);
                if (!canWork)
                {
                    // Second attempt for text whose decimal point the current culture rejects,
                    // e.g. "1.5" under a comma-decimal culture becomes "1,5"; the retry still
                    // parses with the current culture.
                    width = width.Replace(".", ",");
                    canWork = double.TryParse(width, out widthAsDouble);
                }

                if (canWork)
                    ret = new DataGridLength(widthAsDouble, units);
            }

            return ret;
        }

        private static IEnumerable<string> GetStrings(int numItems, string value)
        {
            for (int i = 0; i < numItems; i++)
                yield return value;
        }
    }
}
