/*
 * Dialog that shows data items in editable CustomDataGrids, either as one grid or as one grid per
 * group inside expanders, and closes with a true result once OK passes an optional async check.
 * Handlers subscribed to DataGridItemChanged are kept in a list and attached to every current
 * grid, and each SetDataItems call reattaches them to the grids it builds, so subscribing before
 * or after the data is set both work. Every grid shares the two column strategies made in the
 * constructor. Selection is kept to one grid at a time, and wheel events on a grid are re-raised
 * on its parent so the whole view scrolls. In grouped mode, scrolling and resizing rewrite each
 * expander header with the rows in view.
 */
using NationalInstruments.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.DAQmx.SystemDesigner.SctWindow
{
    /// <summary>
    /// Interaction logic for ConfigurationWindow.xaml
    /// </summary>
    public partial class ConfigurationWindow : BaseWindow
    {
        #region Fields

        /// <summary>
        /// Null when the one-argument constructor is used, and then OK closes without any check.
        /// The callback receives this window, whose GetDataItems gives the edited rows.
        /// </summary>
        private readonly Func<ConfigurationWindow, Task<bool>> _tryApplyConfiguration;

        /// <summary>
        /// Kept so that grids created later get these handlers too, and so ClearDataGrids can
        /// detach them from grids it discards.
        /// </summary>
        private readonly IList<EventHandler<DataGridItemChangedEventArgs>> _onDataUpdateHandlers;
        /// <summary>
        /// Grids in display order; grid i pairs with group i of the grouped SetDataItems and with
        /// entry i of the highlight list.
        /// </summary>
        private IList<CustomDataGrid> _dataGrids;

        /// <summary>
        /// Maps each grouped grid to the expander holding it; created only by the grouped
        /// SetDataItems.
        /// </summary>
        private Dictionary<DataGrid, Expander> _dataGridExpanders;

        private ICustomColumnStrategy[] _customColumnStrategies;
        private IList<string> _columnHeaders;
        /// <summary>
        /// May be null or shorter than the group count; groups without an entry get an empty
        /// header.
        /// </summary>
        private IList<string> _groupHeaders;

        #endregion Fields

        #region Events

        /// <summary>
        /// The handler is stored for grids built later, and it is also added to or removed from
        /// every grid that exists now.
        /// </summary>
        public event EventHandler<DataGridItemChangedEventArgs> DataGridItemChanged
        {
            add
            {
                _onDataUpdateHandlers.Add(value);
                foreach (var dataGrid in _dataGrids)
                    dataGrid.OnDataUpdate += value;
            }
            remove
            {
                _onDataUpdateHandlers.Remove(value);
                foreach (var dataGrid in _dataGrids)
                    dataGrid.OnDataUpdate -= value;
            }
        }

        #endregion Events

        #region Constructors

        public ConfigurationWindow(string windowTitle)
        {
            InitializeComponent();
            Title = windowTitle;
            _customColumnStrategies = new ICustomColumnStrategy[]
            {
                new AnalogValueTextColumnStrategy(),
                new CustomComboBoxColumnStrategy()
            };
            _dataGrids = new List<CustomDataGrid>();
            _onDataUpdateHandlers = new List<EventHandler<DataGridItemChangedEventArgs>>();
        }

        public ConfigurationWindow(string windowTitle, Func<ConfigurationWindow, Task<bool>> tryApplyConfiguration)
            : this(windowTitle)
        {
            _tryApplyConfiguration = tryApplyConfiguration;
        }

        #endregion Constructors

        #region Public Properties

        public string MessageText
        {
            get
            {
                return MessageTextBlock.Text;
            }
            set
            {
                MessageTextBlock.Text = value;
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the button keeps its place in the layout.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                return this.CancelButton.Visibility == Visibility.Visible;
            }
            set
            {
                if (value)
                    CancelButton.Visibility = Visibility.Visible;
                else
                    CancelButton.Visibility = Visibility.Hidden;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Replaces any earlier grids with one grid that has no expander. The class constraint lets
        /// IList&lt;T&gt; pass as IEnumerable&lt;object&gt; through covariance. The collection is a
        /// copy of the list, but it holds the caller's objects, so cell edits change them.
        /// </summary>
        public void SetDataItems<T>(IList<T> dataItems, IList<string> columnHeaders = null)
            where T : class
        {
            var dataItemsConverted = new ObservableCollection<object>(dataItems);
            _columnHeaders = columnHeaders;

            this.ClearDataGrids();

            var dataGrid = this.CreateDataGrid(dataItemsConverted, _columnHeaders);
            // The stored handlers are attached here because this grid did not exist when they were
            // subscribed.
            _onDataUpdateHandlers.ForEach(handler => dataGrid.OnDataUpdate += handler);
            DataContainer.Children.Add(dataGrid);
            _dataGrids.Add(dataGrid);
        }

        /// <summary>
        /// Each group becomes one grid inside an expander that starts expanded; it is not limited
        /// to classes, so its items go through Cast&lt;object&gt;.
        /// </summary>
        public void SetDataItems<T>(IList<IList<T>> dataItemGroups, IList<string> groupHeaders = null, IList<string> columnHeaders = null)
        {
            _columnHeaders = columnHeaders;
            _groupHeaders = groupHeaders;

            this.ClearDataGrids();
            _dataGridExpanders = new Dictionary<DataGrid, Expander>();

            // Scrolling the outer viewer refreshes the visible-row range shown in each expander
            // header.
            this.DataScrollViewer.ScrollChanged += DataScrollViewer_ScrollChanged;

            for (var i = 0; i < dataItemGroups.Count; ++i)
            {
                var dataGroupItems = new ObservableCollection<object>(dataItemGroups[i].Cast<object>());
                var dataGrid = this.CreateDataGrid(dataGroupItems, _columnHeaders);
                // A grid changing size moves the grids below it, so the header labels are
                // refreshed then too.
                dataGrid.SizeChanged += DataGrid_SizeChanged;
                _onDataUpdateHandlers.ForEach(handler => dataGrid.OnDataUpdate += handler);

                var expander = new Expander()
                {
                    Header = _groupHeaders != null && i < _groupHeaders.Count ?
                        _groupHeaders[i] :
                        string.Empty,
                    Content = dataGrid,
                    IsExpanded = true
                };

                DataContainer.Children.Add(expander);
                _dataGrids.Add(dataGrid);
                _dataGridExpanders[dataGrid] = expander;
            }
        }

        public void SetHighlightedItems(SortedSet<int> highlightIndexes)
        {
            // Only the first grid is updated; First throws when no data has been set.
            _dataGrids.First().SetHighlightedItems(highlightIndexes);
        }

        /// <summary>
        /// Entry i goes to grid i, so the list needs at least as many entries as there are grids;
        /// extra entries are ignored.
        /// </summary>
        public void SetHighlightedItems(IList<SortedSet<int>> highlightIndexes)
        {
            for (var i = 0; i < _dataGrids.Count; ++i)
                _dataGrids[i].SetHighlightedItems(highlightIndexes[i]);
        }

        public IEnumerable<IEnumerable<object>> GetDataItems()
        {
            // One sequence per grid, in grid order; Select is lazy, so the items are read when the
            // result is enumerated.
            return _dataGrids.Select(dataGrid => dataGrid.Items.Cast<object>());
        }

        #endregion Public Methods

        #region WPF Event Handlers

        /// <summary>
        /// An event handler returns void, so the async work runs in a Task method that is not
        /// awaited here.
        /// </summary>
        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            OnClickOkAsync(sender, e).IgnoreAwait();
        }

        /// <summary>
        /// With no grids or no callback the dialog closes at once; otherwise a false result from
        /// the callback keeps it open. Setting DialogResult closes a window shown with ShowDialog.
        /// </summary>
        private async Task OnClickOkAsync(object sender, RoutedEventArgs e)
        {
            var valid = true;
            if (_dataGrids.Any() && _tryApplyConfiguration != null)
                valid = await _tryApplyConfiguration(this);
            if (valid)
                DialogResult = true;
        }

        /// <summary>
        /// Headers are stored before ItemsSource is set, because setting ItemsSource generates the
        /// columns and the grid's own handler applies the headers by position as that happens.
        /// </summary>
        private CustomDataGrid CreateDataGrid(ObservableCollection<object> itemsSource, IList<string> columnHeaders = null)
        {
            var dataGrid = new CustomDataGrid(_customColumnStrategies);
            dataGrid.SetColumnHeaders(columnHeaders);
            dataGrid.AutoGeneratingColumn += DataGrid_AutoGeneratingColumn;
            dataGrid.PreviewMouseWheel += DataGrid_PreviewMouseWheel;
            dataGrid.SelectedCellsChanged += DataGrid_SelectedCellsChanged;
            dataGrid.ItemsSource = itemsSource;
            return dataGrid;
        }

        /// <summary>
        /// Stored handlers are detached from the outgoing grids so they stop reporting edits, then
        /// every grid and expander is removed from the panel.
        /// </summary>
        private void ClearDataGrids()
        {
            _dataGrids.ForEach(dataGrid =>
            {
                _onDataUpdateHandlers.ForEach(handler => dataGrid.OnDataUpdate -= handler);
            });
            _dataGrids.Clear();
            DataContainer.Children.Clear();
        }

        /// <summary>
        /// Each expander's header becomes its group header followed by the 1-based rows of its
        /// grid that are in view, "Module 1 (rows 3-10 of 24)". A grid with no row in view, such
        /// as one scrolled away or collapsed, shows its plain group header.
        /// </summary>
        private void UpdateExpanderVisibleRowsLabel()
        {
            for (var i = 0; i < _dataGrids.Count; ++i)
            {
                var dataGrid = _dataGrids[i];
                // Grids without an expander are skipped.
                if (!_dataGridExpanders.TryGetValue(dataGrid, out var expander))
                    continue;
                var groupHeader = _groupHeaders != null && i < _groupHeaders.Count ?
                    _groupHeaders[i] :
                    string.Empty;
                // Row numbers are 1-based, so 0 means no row in view has been found yet.
                var firstVisibleRow = 0;
                var lastVisibleRow = 0;
                for (var rowIndex = 0; rowIndex < dataGrid.Items.Count; ++rowIndex)
                {
                    // Rows that virtualization has not realized have no container, and hidden
                    // rows, such as those in a collapsed expander, are skipped as well.
                    if (!(dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) is DataGridRow row) || !row.IsVisible)
                        continue;
                    // The row's bounds are mapped into viewer coordinates, and a row counts if any
                    // part lies inside the viewport. With a viewport of 300, a row spanning 290 to
                    // 310 counts, but one spanning 300 to 320 does not.
                    var rowBounds = row.TransformToAncestor(DataScrollViewer).TransformBounds(new Rect(row.RenderSize));
                    if (rowBounds.Bottom <= 0 || rowBounds.Top >= DataScrollViewer.ViewportHeight)
                        continue;
                    if (firstVisibleRow == 0)
                        firstVisibleRow = rowIndex + 1;
                    lastVisibleRow = rowIndex + 1;
                }
                expander.Header = firstVisibleRow == 0 ?
                    groupHeader :
                    string.Format("{0} (rows {1}-{2} of {3})", groupHeader, firstVisibleRow, lastVisibleRow, dataGrid.Items.Count);
            }
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // only one datagrid should have selection
            if (((DataGrid)sender).SelectedIndex < 0)
                return;
            // Clearing another grid's selection raises that grid's SelectedCellsChanged with
            // SelectedIndex -1, where the early return stops it.
            var currentDataGrids = new DataGrid[] { (DataGrid)sender };
            foreach (var dataGrid in _dataGrids.Except(currentDataGrids))
                dataGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// This runs after CustomDataGrid's own handler, which subscribed in its constructor.
        /// Columns a strategy has already replaced, such as analog value columns, are not text
        /// columns, so only the remaining text columns get the window's TextBlock and TextBox
        /// styles.
        /// </summary>
        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.Column is DataGridTextColumn dataGridTextColumn)
            {
                dataGridTextColumn.ElementStyle = FindResource(typeof(TextBlock)) as Style;
                dataGridTextColumn.EditingElementStyle = FindResource(typeof(TextBox)) as Style;
            }
        }

        /// <summary>
        /// Handles the mouse wheel on a data grid and passes it on to the parent element, so that
        /// a window holding several grids scrolls as a whole.
        /// </summary>
        /// <param name="sender">The original object that fired the event.</param>
        /// <param name="e">The event arguments of the data grid mouse wheel event.</param>
        private void DataGrid_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the event handled keeps the grid's own scroll viewer from using it. A
                // new MouseWheel event, rather than the preview event, is raised on the parent
                // (the expander or the panel), so it bubbles up to the outer viewer.
                e.Handled = true;
                var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = sender
                };
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        private void DataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateExpanderVisibleRowsLabel();
        }

        private void DataScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateExpanderVisibleRowsLabel();
        }

        /// <summary>
        /// Hides the data area when no grid exists at load time; grids added later do not change
        /// it.
        /// </summary>
        private void ConfigurationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_dataGrids.Any())
                DataScrollViewer.Visibility = Visibility.Visible;
            else
                DataScrollViewer.Visibility = Visibility.Hidden;
        }

        #endregion WPF Event Handlers
    }
}
