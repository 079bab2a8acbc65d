using NationalInstruments.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    internal partial class CustomDataGrid : DataGrid
    {
        #region Fields

        /// <summary>
        /// Keyed by DataType; a later strategy with the same type replaces an earlier one.
        /// </summary>
        private readonly Dictionary<Type, ICustomColumnStrategy> customColumnStrategies;
        private readonly List<string> columnHeaders;
        /// <summary>
        /// Row indexes to highlight; they are held until load, because rows have no containers
        /// before then.
        /// </summary>
        private SortedSet<int> _highlightIndexes;

        /// <summary>
        /// Set when an edit ends with Commit and cleared by the next CurrentCellChanged, the only
        /// place a pending bulk edit runs.
        /// </summary>
        private bool _editCommitted = false;

        private BulkEditArgs _bulkEditArgs = null;

        #endregion Fields

        #region Events

        public event EventHandler<DataGridItemChangedEventArgs> OnDataUpdate;

        #endregion Events

        #region Constructors

        public CustomDataGrid(params ICustomColumnStrategy[] strategies)
        {
            // Picks up the implicit DataGrid style, which a subclass does not get otherwise
            // because implicit styles are looked up by the element's own type.
            SetResourceReference(StyleProperty, typeof(DataGrid));
            customColumnStrategies = new Dictionary<Type, ICustomColumnStrategy>();
            foreach (var strategy in strategies)
                customColumnStrategies[strategy.DataType] = strategy;
            columnHeaders = new List<string>();
            AutoGeneratingColumn += AutoGeneratingColumnEventHandler;
            CellEditEnding += CellEditEndingEventHandler;
            CurrentCellChanged += CurrentCellChangedEventHandler;
            // Highlights can be set before rows exist; they are applied once the grid has loaded.
            Loaded += (sender, e) => HighlightItems();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Stores the headers for columns generated later and renames any columns that already
        /// exist, by position; null clears the stored headers but leaves current column headers
        /// unchanged.
        /// </summary>
        public void SetColumnHeaders(IList<string> newColumnHeaders)
        {
            columnHeaders.Clear();
            if (newColumnHeaders == null)
                return;
            for (int i = 0; i < newColumnHeaders.Count; ++i)
            {
                var newColumnHeader = newColumnHeaders[i];
                columnHeaders.Add(newColumnHeader);
                if (i < Columns.Count)
                    Columns[i].Header = newColumnHeader;
            }
        }

        public void SetHighlightedItems(SortedSet<int> highlightIndexes)
        {
            _highlightIndexes = highlightIndexes;
            if (IsLoaded)
                HighlightItems();
        }

        /// <summary>
        /// Removing the item and reinserting it at the same index makes the grid rebuild its row,
        /// so the cells regenerate from the updated value. An item not in the collection gives an
        /// index of -1, and RemoveAt throws.
        /// </summary>
        public void RefreshItem(object dataItem)
        {
            var observableCollection = (ObservableCollection<object>)ItemsSource;
            var itemIndex = observableCollection.IndexOf(dataItem);
            observableCollection.RemoveAt(itemIndex);
            observableCollection.Insert(itemIndex, dataItem);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Rows whose index is in the highlight set get a light background unlike the selection
        /// colour; every other row gets its default background back.
        /// </summary>
        private void HighlightItems()
        {
            for (var i = 0; i < Items.Count; ++i)
            {
                // Rows that virtualization has not realized have no container and are left
                // unchanged.
                if (!(ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow row))
                    continue;
                if (_highlightIndexes != null && _highlightIndexes.Contains(i))
                    row.Background = Brushes.LightYellow;
                else
                    row.ClearValue(BackgroundProperty);
            }
        }

        #endregion Private Methods

        #region EventHandlers

        /// <summary>
        /// The property type must match a strategy's DataType exactly. The column is not yet added
        /// during this event, so Columns.Count is its index: the third property sees a count of 2
        /// and takes columnHeaders[2].
        /// </summary>
        private void AutoGeneratingColumnEventHandler(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var propertyType = (e.PropertyDescriptor as PropertyDescriptor).PropertyType;
            if (customColumnStrategies.ContainsKey(propertyType))
                e.Column = customColumnStrategies[propertyType].CreateColumn((DataGridBoundColumn)e.Column);
            var columnIndex = this.Columns.Count;
            if (columnIndex < columnHeaders.Count)
                e.Column.Header = columnHeaders[columnIndex];
        }

        /// <summary>
        /// A missing column or a path with indexer parameters skips the bulk edit. The value is
        /// read from the item the user edited and applied to each selected item.
        /// </summary>
        private void ExecuteBulkEdit(DataGrid dataGrid, BulkEditArgs bulkEditArgs)
        {
            if (bulkEditArgs.Column == null)
                return;

            var propertyPath = ((Binding)bulkEditArgs.Column.Binding).Path;
            if (propertyPath.PathParameters.Any())
                return;

            var editedValue = GetObjectProperty(bulkEditArgs.EditedItem, propertyPath);
            foreach (var selectedItem in bulkEditArgs.SelectedItems)
            {
                var currentValue = GetObjectProperty(selectedItem, propertyPath);
                var dataType = currentValue.GetType();
                // A type with a strategy is updated in place on the existing object. Otherwise the
                // property is set, and a read-only property is left unchanged but is still
                // reported.
                if (customColumnStrategies.ContainsKey(dataType))
                {
                    customColumnStrategies[dataType].CopyValue(currentValue, editedValue);
                }
                else
                {
                    var property = selectedItem.GetType().GetProperty(propertyPath.Path);
                    if (property.CanWrite)
                        property.SetValue(selectedItem, editedValue);
                }
                OnDataUpdate?.Invoke(this, new DataGridItemChangedEventArgs(dataGrid, selectedItem));
                RefreshItem(selectedItem);
            }
        }

        /// <summary>
        /// Treats the path as one property name on the item's runtime type.
        /// </summary>
        private object GetObjectProperty(object item, PropertyPath path)
        {
            return item.GetType().GetProperty(path.Path).GetValue(item);
        }

        private void CurrentCellChangedEventHandler(object sender, EventArgs e)
        {
            // Runs at most once per committed edit: the flag is reset before the bulk edit, so
            // later cell moves do nothing until the next commit.
            if (!_editCommitted)
                return;
            _editCommitted = false;

            // if edit is committed to cell, then bulk edit may occur
            if (_bulkEditArgs != null)
                ExecuteBulkEdit((DataGrid)sender, _bulkEditArgs);
        }

        private void CellEditEndingEventHandler(object sender, DataGridCellEditEndingEventArgs e)
        {
            // CellEditEnding fires before the new value is written to the item, which is why
            // single-row reporting is queued and multi-row copying waits for CurrentCellChanged.
            _editCommitted = e.EditAction == DataGridEditAction.Commit;
            var dataGrid = (DataGrid)sender;
            // The editing element's DataContext is the row's item.
            var editedItem = e.EditingElement.DataContext;

            // A committed single-row edit is reported once the commit has written the value to
            // the item; a cancelled one is not. Multi-row edits are reported per row by
            // ExecuteBulkEdit.
            if (dataGrid.SelectedItems.Count < 2)
            {
                _bulkEditArgs = null;
                if (_editCommitted)
                    Dispatcher.InvokeAsync(() =>
                    {
                        OnDataUpdate?.Invoke(this, new DataGridItemChangedEventArgs(dataGrid, editedItem));
                        RefreshItem(editedItem);
                    });
            }
            else
            {
                // A cancelled multi-row edit is still recorded, but it never runs, because
                // _editCommitted is false. The selection is copied now because it may change
                // before the bulk edit runs.
                _bulkEditArgs = new BulkEditArgs()
                {
                    Column = e.Column as DataGridBoundColumn,
                    EditedItem = editedItem,
                    SelectedItems = dataGrid.SelectedItems.Clone().Cast<object>().ToList()
                };
            }
        }

        #endregion EventHandlers
    }
}
