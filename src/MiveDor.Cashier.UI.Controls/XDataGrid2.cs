/*
 * A WPF DataGrid subclass that moves its rightmost columns into a separate frozen grid and keeps
 * the two grids in step. It also drives total-row viewers from the horizontal scroll bar and
 * builds a total row from its own data source. OnApplyTemplate caches the named template parts,
 * moves the frozen columns and wires selection sync. The Loaded handler then wires scrolling,
 * which needs the frozen grid's visual tree to exist. Selection is copied into a two-way bound
 * list, and the pager's page changes are forwarded through the PageChanged property. Total-row
 * cells are rebuilt on the UI thread about 300 ms after TotalRowSource changes, either from a list
 * of strings indexed by column or from an object read by reflection.
 */
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.UI.Controls.Paginition;
using MiveDor.Cashier.UI.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Extends DataGrid with a right-frozen column grid, a total row, a pager and a bindable
    /// selection list, all located by name in the control template.
    /// </summary>
    public class XDataGrid2 : DataGrid
    {
        #region Fileds

        /// <summary>
        /// Binds two-way by default. The grid never replaces the list instance;
        /// XDataGrid_SelectionChanged1 adds and removes items inside whatever list is bound here.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(XDataGrid2),
                new FrameworkPropertyMetadata(null) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty IsTotalRowEnabledProperty =
            DependencyProperty.Register("IsTotalRowEnabled", typeof(bool), typeof(XDataGrid2), new PropertyMetadata(false));

        /// <summary>
        /// SetTotalRowContainerHeight reads this to size the total-row template row to 20 when true
        /// and 0 when false.
        /// </summary>
        public static readonly DependencyProperty ComputedIsTotalRowEnabledProperty =
            DependencyProperty.Register("ComputedIsTotalRowEnabled", typeof(bool), typeof(XDataGrid2), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowRightFrozenTotalRowProperty =
            DependencyProperty.Register("IsShowRightFrozenTotalRow", typeof(bool), typeof(XDataGrid2), new PropertyMetadata(false));

        /// <summary>
        /// Changing this value runs TotalRowSourceCallBack, which rebuilds the total-row cells
        /// shown by the template's itemsControl.
        /// </summary>
        public static readonly DependencyProperty TotalRowSourceProperty =
            DependencyProperty.Register("TotalRowSource", typeof(object), typeof(XDataGrid2), new PropertyMetadata(null, new PropertyChangedCallback(TotalRowSourceCallBack)));

        /// <summary>
        /// Read once, when the template is applied. It only takes effect when it is above zero and
        /// below the column count. For example, with 6 columns and a value of 2, columns 4 and 5
        /// move to the frozen grid.
        /// </summary>
        public static readonly DependencyProperty RightFrozenColumnCountProperty =
            DependencyProperty.Register("RightFrozenColumnCount", typeof(int), typeof(XDataGrid2), new PropertyMetadata(0));

        public static readonly DependencyProperty TotalRowStyleProperty =
            DependencyProperty.Register("TotalRowStyle", typeof(Style), typeof(XDataGrid2));

        /// <summary>
        /// Template part names. Each must match an x:Name in the control template; a part that is
        /// not found leaves its field null, and the feature that uses it is skipped.
        /// </summary>
        private const string DG_ScrollViewer = "DG_ScrollViewer";
        private const string PART_TotalowDataGrid = "PART_TotalRowDataGrid";
        private const string PART_HorizontalScrollBar = "PART_HorizontalScrollBar";
        private const string PART_VerticalScrollBar = "PART_VerticalScrollBar";
        private const string PART_TotalRowScrollViewer = "PART_TotalRowScrollViewer";
        private const string PART_RightFrozenDataGrid = "PART_RightFrozenDataGrid";
        private const string PART_RightFrozenTotalRowDataGrid = "PART_RightFrozenTotalRowDataGrid";
        private const string PART_RightFrozenScrollViewer = "PART_RightFrozenScrollViewer";
        private const string PART_ListGrid = "PART_ListGrid";
        private const string PART_TotalRowContainer = "PART_TotalRowContainer";
        private const string PART_Pager = "PART_Pager";

        /// <summary>
        /// Set in InitPartsReference. It is true only when a frozen grid part exists and the frozen
        /// count leaves at least one column in this grid.
        /// </summary>
        private bool _hasRightFrozen;
        /// <summary>
        /// Found in SyncLeftRightScrolling by walking the frozen grid's visual tree. It stays null
        /// until Loaded has run.
        /// </summary>
        private ScrollViewer _rightScrollViewer;
        private ScrollViewer _mainScrollViewer;
        /// <summary>
        /// The template part named "scrollViewer". ScrollBar_ValueChanged scrolls it horizontally
        /// together with the main viewer.
        /// </summary>
        private ScrollViewer _totalScrollViewer;

        private DataGrid _rightFrozenDataGrid;
        private DataGrid _totalRowDataGrid;
        private DataGrid _rightFrozenTotalRowDataGrid;
        private ScrollViewer _totalRowScrollViewer;
        private Pager _pager;
        /// <summary>
        /// Hosts the total-row cells. TotalRowSourceCallBack does nothing while this is null, so
        /// totals set before the template is applied are not shown.
        /// </summary>
        private ItemsControl itemsControl;

        public bool IsPaginationEnabled { get; set; }

        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(XDataGrid2), new PropertyMetadata(1));

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(XDataGrid2), new PropertyMetadata(10));

        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }
        public static readonly DependencyProperty TotalCountProperty =
            DependencyProperty.Register("TotalCount", typeof(int), typeof(XDataGrid2), new PropertyMetadata(0));

        public Visibility IsShowPage
        {
            get { return (Visibility)GetValue(IsShowPageProperty); }
            set { SetValue(IsShowPageProperty, value); }
        }

        public static readonly DependencyProperty IsShowPageProperty =
            DependencyProperty.Register("IsShowPage", typeof(Visibility), typeof(XDataGrid2), new PropertyMetadata(Visibility.Hidden));
       
        /// <summary>
        /// Holds the handler as a dependency property value rather than as an event, so setting it
        /// replaces any earlier handler. _pager_PageChanged invokes whatever is stored here.
        /// </summary>
        public EventHandler<PagingRoutedEventArgs> PageChanged
        {
            get { return (EventHandler<PagingRoutedEventArgs>)GetValue(PageChangedProperty); }
            set { SetValue(PageChangedProperty, value); }
        }
        public static readonly DependencyProperty PageChangedProperty =
            DependencyProperty.Register("PageChanged", typeof(EventHandler<PagingRoutedEventArgs>), typeof(XDataGrid2));
        #endregion Fileds

        #region Properties

        /// <summary>
        /// 获取或设置合计行第一列的文本，默认为"合计"
        /// </summary>
        public string TotalRowHeaderText { get; set; } = "合计";

        public IList SelectedItemsList
        {
            get { return (IList)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }

        public bool IsTotalRowEnabled
        {
            get { return (bool)GetValue(IsTotalRowEnabledProperty); }
            set { SetValue(IsTotalRowEnabledProperty, value); }
        }

        public bool ComputedIsTotalRowEnabled
        {
            get { return (bool)GetValue(ComputedIsTotalRowEnabledProperty); }
            set { SetValue(ComputedIsTotalRowEnabledProperty, value); }
        }

        public bool IsShowRightFrozenTotalRow
        {
            get { return (bool)GetValue(IsShowRightFrozenTotalRowProperty); }
            set { SetValue(IsShowRightFrozenTotalRowProperty, value); }
        }

        /// <summary>
        /// 获取或设置合计行的数据源，该集合不会参与DataGrid的数据列绑定，而是用于计算合计行。
        /// </summary>
        public object TotalRowSource
        {
            get { return GetValue(TotalRowSourceProperty); }
            set { SetValue(TotalRowSourceProperty, value); }
        }

        /// <summary>
        /// 获取或设置从网格最右开始冻结的列数
        /// </summary>
        public int RightFrozenColumnCount
        {
            get { return (int)GetValue(RightFrozenColumnCountProperty); }
            set { SetValue(RightFrozenColumnCountProperty, value); }
        }

        /// <summary>
        /// 获取或设置合计行的样式
        /// </summary>
        public Style TotalRowStyle
        {
            get { return (Style)GetValue(TotalRowStyleProperty); }
            set { SetValue(TotalRowStyleProperty, value); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// These three handlers are attached for the lifetime of the control; the scroll,
        /// frozen-grid and pager handlers are wired later, once the template exists.
        /// </summary>
        public XDataGrid2()
        {
            Loaded += XDataGrid_Loaded;
            LoadingRow += XDataGrid_LoadingRow;
            SelectionChanged += XDataGrid_SelectionChanged1;
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Template parts must be cached before the frozen columns are moved, because the move
        /// needs _hasRightFrozen and _rightFrozenDataGrid.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            InitPartsReference();
            if (_pager != null)
            {
                _pager.PageChanged += _pager_PageChanged;
            }
            if (_hasRightFrozen)
            {
                // The frozen columns are collected first and removed afterwards. Removing while
                // indexing would shift the later indexes, and a column can belong to only one
                // DataGrid, so it must leave this grid before joining the frozen one.
                List<DataGridColumn> rightFrozenDataGridColumns = new List<DataGridColumn>();
                int columnCount = Columns.Count;
                for (int i = columnCount - RightFrozenColumnCount; i < columnCount; i++)
                {
                    rightFrozenDataGridColumns.Add(Columns[i]);
                }
                foreach (var column in rightFrozenDataGridColumns)
                {
                    Columns.Remove(column);
                }
                foreach (var column in rightFrozenDataGridColumns)
                {
                    _rightFrozenDataGrid.Columns.Add(column);
                }
            }

            // The frozen total row is generated only when every grid it needs is present. It is
            // built without the header label because the frozen grid holds the rightmost columns.
            if (IsShowRightFrozenTotalRow && _totalRowDataGrid != null && _hasRightFrozen
                && _rightFrozenDataGrid != null && _rightFrozenTotalRowDataGrid != null)
            {
                GenerateTotalRowDataGridColumns(_rightFrozenDataGrid, _rightFrozenTotalRowDataGrid, false);
            }
            // Two-way selection sync between the main and frozen grids is wired only when columns
            // were actually frozen.
            SyncLeftRightDataGridState();
            if (_rightFrozenDataGrid != null)
            {
                // Frozen rows report hover back to the matching main-grid row, the mirror of
                // XDataGrid_LoadingRow.
                _rightFrozenDataGrid.LoadingRow += _rightFrozenDataGrid_LoadingRow;
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        //检查是否存在总计行或用户是否关闭了总计行，存在则设置合计行容器的高度
        private void SetTotalRowContainerHeight()
        {
            // The total-row row definition is found by its Name among the template grid's rows;
            // other rows keep their heights.
            Grid grid = GetTemplateChild(PART_ListGrid) as Grid;
            if (grid != null)
            {
                foreach (RowDefinition rowDefinition in grid.RowDefinitions)
                {
                    if (rowDefinition.Name == PART_TotalRowContainer)
                    {
                        rowDefinition.Height = ComputedIsTotalRowEnabled ? new GridLength(20) : new GridLength(0);
                    }
                }
            }
        }

        #endregion Overrides

        #region Part Event Handlers
        /// <summary>
        /// Fills all cached part fields from the current template. Each lookup yields null when the
        /// template lacks that part.
        /// </summary>
        private void InitPartsReference()
        {
            _mainScrollViewer = GetTemplateChild(DG_ScrollViewer) as ScrollViewer;
            _rightFrozenDataGrid = GetRightFrozenDataGrid();
            // The frozen count must be strictly between zero and the column count. For example, 3
            // columns with a count of 3 gives false, so no columns move.
            _hasRightFrozen = ((RightFrozenColumnCount > 0) && (RightFrozenColumnCount < Columns.Count)) && (_rightFrozenDataGrid != null);
            _totalRowDataGrid = GetTemplateChild(PART_TotalowDataGrid) as DataGrid;
            _rightFrozenTotalRowDataGrid = GetTemplateChild(PART_RightFrozenTotalRowDataGrid) as DataGrid;
            _totalRowScrollViewer = GetTemplateChild(PART_TotalRowScrollViewer) as ScrollViewer;
            _totalScrollViewer = GetTemplateChild("scrollViewer") as ScrollViewer;

            _pager = GetPager();
            itemsControl = GetTemplateChild("itemsControl") as ItemsControl;
        }

        /// <summary>
        /// Scroll syncing waits for Loaded because SyncLeftRightScrolling reads the frozen grid's
        /// visual children, which do not exist until the grid is loaded.
        /// </summary>
        private void XDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            SyncLeftRightScrolling();
        }
        /// <summary>
        /// Each generated frozen row gets hover handlers that mirror its hover state onto the main
        /// grid row at the same index.
        /// </summary>
        private void _rightFrozenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseEnter += RrightDataGrid_Row_MouseEnter;
            e.Row.MouseLeave += RrightDataGrid_Row_MouseLeave;
        }
        private void RrightDataGrid_Row_MouseLeave(object sender, MouseEventArgs e)
        {
            SyncIsMouseOverMocked(sender as DataGridRow, _rightFrozenDataGrid, this, false);
        }

        private void RrightDataGrid_Row_MouseEnter(object sender, MouseEventArgs e)
        {
            SyncIsMouseOverMocked(sender as DataGridRow, _rightFrozenDataGrid, this, true);
        }

        /// <summary>
        /// 用于初始化数据行基础事件
        /// </summary>
        private void XDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseEnter += DataGridRow_MouseEnter;
            e.Row.MouseLeave += DataGridRow_MouseLeave;
        }

        private void DataGridRow_MouseEnter(object sender, MouseEventArgs e)
        {
            SyncIsMouseOverMocked(sender as DataGridRow, this, _rightFrozenDataGrid, true);
        }
        /// <summary>
        /// SelectionChanged is a routed event, so selectors inside cells also raise it here. The
        /// OriginalSource check keeps their changes out of SelectedItemsList.
        /// </summary>
        private void XDataGrid_SelectionChanged1(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItemsList != null && e.OriginalSource == this)
            {
                foreach (var v in e.AddedItems)
                {
                    // The Contains check prevents an item from being added twice when selection
                    // events repeat.
                    if (!SelectedItemsList.Contains(v))
                    {
                        SelectedItemsList.Add(v);
                    }
                }
                foreach (var v in e.RemovedItems)
                {
                    SelectedItemsList.Remove(v);
                }
            }

            if (_mainScrollViewer != null)
            {
                XDataGrid2 dataGrid = sender as XDataGrid2;
                if (dataGrid != null)
                {
                    if (dataGrid.Items != null || dataGrid.Items.Count > 0)
                    {
                        // Scrolls so that the selected row is visible, assuming every row is
                        // RowHeight tall. For example, with RowHeight 30 and SelectedIndex 9,
                        // distance is 300. With a viewer height of 250, mod is 250 % 30 = 10, so
                        // the offset is 300 - 250 + 10 = 60. When the row fits in the viewer, the
                        // view goes back to the top. RowHeight must be set to a number; with the
                        // default NaN the comparison is false and the view always scrolls to the
                        // top.
                        var distance = dataGrid.RowHeight * (dataGrid.SelectedIndex + 1);
                        var mod = _mainScrollViewer.ActualHeight % dataGrid.RowHeight;
                        if (distance > _mainScrollViewer.ActualHeight)
                        {
                            var scrollDistance = distance - _mainScrollViewer.ActualHeight + mod;
                            _mainScrollViewer.ScrollToVerticalOffset(scrollDistance);
                        }
                        else
                        {
                            _mainScrollViewer.ScrollToVerticalOffset(0);
                        }
                    }
                }
            }
        }
        #endregion Part Event Handlers

        #region Helpers

        /// <summary>
        /// Matches rows by position: the source row's index in its own grid picks the target
        /// container at the same index. The target container can be null while its row is not
        /// generated, and then nothing is set. The attached flag lets a row style show hover on the
        /// twin row.
        /// </summary>
        private static void SyncIsMouseOverMocked(DataGridRow sourceRow, DataGrid source, DataGrid target, bool isMouseOverMocked)
        {
            var sourceRowIndex = source.ItemContainerGenerator.IndexFromContainer(sourceRow);
            if (target != null && sourceRowIndex > -1 && 
                target.Items != null && sourceRowIndex < target.Items.Count)
            {
                var targetRow = target.ItemContainerGenerator.ContainerFromIndex(sourceRowIndex);
                if (targetRow != null)
                {
                    AttatchedProperties.SetIsMouseOverMocked(targetRow, isMouseOverMocked);
                }
            }
        }

        private void DataGridRow_MouseLeave(object sender, MouseEventArgs e)
        {
            SyncIsMouseOverMocked(sender as DataGridRow, this, _rightFrozenDataGrid, false);
        }

        /// <summary>
        /// Forwards the pager's page change, with the pager as sender, to the delegate stored in
        /// PageChanged.
        /// </summary>
        private void _pager_PageChanged(object sender, PagingRoutedEventArgs e)
        {
            PageChanged?.Invoke(sender, e);
        }

        private Pager GetPager()
        {
            return this.GetTemplateChild(PART_Pager) as Pager;
        }

        /// <summary>
        /// The frozen grid's scroll viewer is reached by assuming the grid's root visual is a
        /// Border whose Child is a ScrollViewer. If that shape differs, _rightScrollViewer stays
        /// null and only the horizontal bar is wired, in the else branch.
        /// </summary>
        private void SyncLeftRightScrolling()
        {
            if (_rightFrozenDataGrid != null)
            {
                var childrenCount = VisualTreeHelper.GetChildrenCount(_rightFrozenDataGrid);
                if (childrenCount > 0)
                {
                    Border border2 = VisualTreeHelper.GetChild(_rightFrozenDataGrid, 0) as Border;
                    if (border2 != null)
                    {
                        ScrollViewer scrollViewer2 = border2.Child as ScrollViewer;
                        if (scrollViewer2 != null)
                        {
                            _rightScrollViewer = scrollViewer2;
                        }
                    }
                }
            }

            if (_rightScrollViewer != null && RightFrozenColumnCount > 0)
            {
                // Only the frozen grid shows a vertical scroll bar; the main grid follows it
                // through the ScrollChanged handlers below.
                this.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                _rightFrozenDataGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                // The two ScrollChanged handlers each copy the other viewer's vertical offset, so
                // scrolling either grid moves both.
                _rightScrollViewer.ScrollChanged += RightScrollViewer_ScrollChanged;

                if (_mainScrollViewer != null)
                {
                    _mainScrollViewer.ScrollChanged += MainScrollViewer_ScrollChanged;
                    ScrollBar scrollBar = this.GetTemplateChild(PART_HorizontalScrollBar) as ScrollBar;
                    if (scrollBar != null)
                    {
                        scrollBar.ValueChanged += ScrollBar_ValueChanged;
                    }
                }
            }
            else
            {
                // Without a frozen grid, the horizontal bar is still wired so that the total-row
                // viewers follow horizontal scrolling.
                if (_totalScrollViewer != null)
                {
                    ScrollBar scrollBar = this.GetTemplateChild(PART_HorizontalScrollBar) as ScrollBar;
                    if (scrollBar != null)
                    {
                        scrollBar.ValueChanged += ScrollBar_ValueChanged;
                    }
                }
            }
            if (_mainScrollViewer != null)
            {
                // Marking boundary feedback as handled stops the window from shifting when touch
                // panning reaches the end of the content.
                _mainScrollViewer.ManipulationBoundaryFeedback += _mainScrollViewer_ManipulationBoundaryFeedback;
            }
        }

        private void _mainScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A single horizontal bar value is applied to the main viewer and both total-row viewers,
        /// so columns and totals stay aligned.
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _mainScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
            _totalRowScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
            _totalScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
        }

        private void MainScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this._mainScrollViewer != null && this._rightScrollViewer != null)
            {
                _rightScrollViewer.ScrollToVerticalOffset(_mainScrollViewer.VerticalOffset);
            }
        }
        private void RightScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this._mainScrollViewer != null && this._rightScrollViewer != null)
            {
                _mainScrollViewer.ScrollToVerticalOffset(_rightScrollViewer.VerticalOffset);
            }
        }
        private void ContentScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_totalRowScrollViewer != null)
            {
                _totalRowScrollViewer.ScrollToHorizontalOffset(e.NewValue);
            }
        }

        private void SyncLeftRightDataGridState()
        {
            if (_hasRightFrozen)
            {
                SyncLeftRightSelection();
            }
        }

        /// <summary>
        /// Each handler copies SelectedIndex to the other grid, so selecting a row in either grid
        /// selects the same index in both.
        /// </summary>
        private void SyncLeftRightSelection()
        {
            this.SelectionChanged += XDataGrid_SelectionChanged;
            _rightFrozenDataGrid.SelectionChanged += RightFrozenDataGrid_SelectionChanged;
        }

        private void RightFrozenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid rightDataGrid = sender as DataGrid;
            if (rightDataGrid != null)
            {
                this.SelectedIndex = rightDataGrid.SelectedIndex;
            }
        }
        /// <summary>
        /// Looks up the frozen grid from the template again rather than using the cached field. It
        /// copies this grid's index, which is -1 when nothing is selected.
        /// </summary>
        private void XDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid rightDataGrid = GetRightFrozenDataGrid();
            if (rightDataGrid != null)
            {
                rightDataGrid.SelectedIndex = this.SelectedIndex;
            }
        }
        private DataGrid GetRightFrozenDataGrid()
        {
            return this.GetTemplateChild(PART_RightFrozenDataGrid) as DataGrid;
        }

        /// <summary>
        /// Rebuilds the target's columns as text columns that copy each source column's width and
        /// header. With generateRowHeader, the first column shows TotalRowHeaderText from this
        /// control. Other columns reuse the source binding only when they are bound columns flagged
        /// IsShowInTotalRow; otherwise the column has no binding and its cell stays empty.
        /// </summary>
        private void GenerateTotalRowDataGridColumns(DataGrid source, DataGrid target, bool generateRowHeader)
        {
            target.Columns.Clear();

            foreach (var column in source.Columns)
            {
                DataGridTextColumn newColumn = new DataGridTextColumn()
                {
                    Width = column.Width,
                    Header = column.Header
                };
                if (generateRowHeader && source.Columns.IndexOf(column) == 0)
                {
                    newColumn.Binding = new Binding("TotalRowHeaderText") { Source = this };
                }
                else
                {
                    DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
                    if (boundColumn != null && (AttatchedProperties.GetIsShowInTotalRow(column)))
                    {
                        newColumn.Binding = boundColumn.Binding;
                    }
                }
                target.Columns.Add(newColumn);
            }
        }
        #endregion Helpers

        #region Dependency Property Callback

        //合计行数据源改变时重新生成合计行内容
        private static void TotalRowSourceCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XDataGrid2 dataGrid = d as XDataGrid2;
            // The dataGrid cast and itemsControl must both be available. A null new value leaves
            // the previous total cells as they are.
            if (dataGrid.itemsControl != null && e.NewValue != null)
            {
                var newValue = e.NewValue;
                List<string> totalItems = newValue as List<string>;
                if (totalItems is List<string>)
                {
                    // Waits 300 ms on a worker thread, then does all the work on the UI thread,
                    // because it reads column widths and sets ItemsSource.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(300);
                        InvocationHelper.DispatchInUiThread(() =>
                        {
                            // List branch: entry i of the string list belongs to column i in
                            // collection order, not display order. The first column gets a fixed
                            // label and hidden columns get no cell. For example, with 4 columns
                            // and the list ["", "12", null], column 1 shows "12", column 2 shows
                            // "-" because its entry is null, and column 3 shows "-" because the
                            // list has only 3 entries.
                            List<DataGridTotal> dataListSource = new List<DataGridTotal>();
                            for (int i = 0; i < dataGrid.Columns.Count; i++)
                            {
                                if (i == 0)
                                {
                                    dataListSource.Add(new DataGridTotal()
                                    {
                                        Width = dataGrid.Columns[i].ActualWidth,
                                        Content = "合计行",
                                        Index = dataGrid.Columns[i].DisplayIndex
                                    });
                                }
                                else if (dataGrid.Columns[i].Visibility == Visibility.Visible)
                                {
                                    if (totalItems != null && totalItems.Count >= (i + 1)
                                        && totalItems[i] != null
                                        && AttatchedProperties.GetIsShowInTotalRow(dataGrid.Columns[i]))
                                    {
                                        dataListSource.Add(new DataGridTotal()
                                        {
                                            Width = dataGrid.Columns[i].ActualWidth,
                                            Content = totalItems[i],
                                            Index = dataGrid.Columns[i].DisplayIndex
                                        });
                                    }
                                    else
                                    {
                                        dataListSource.Add(new DataGridTotal()
                                        {
                                            Width = dataGrid.Columns[i].ActualWidth,
                                            Content = "-",
                                            Index = dataGrid.Columns[i].DisplayIndex
                                        });
                                    }
                                }
                            }
                            // Sorting by DisplayIndex puts the cells in on-screen column order,
                            // even when columns were reordered.
                            dataListSource = dataListSource.OrderBy(x => x.Index).ToList();
                            dataGrid.itemsControl.ItemsSource = dataListSource;
                        });
                    });
                }

                else if (newValue != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(300);
                        InvocationHelper.DispatchInUiThread(() =>
                        {
                            // Object branch, update path: existing cells are kept and updated in
                            // place, matched by DisplayIndex. The cast requires that ItemsSource
                            // still holds the List<DataGridTotal> built by an earlier run.
                            if (dataGrid.itemsControl.ItemsSource != null)
                            {
                                var dataListSource = (List<DataGridTotal>)dataGrid.itemsControl.ItemsSource;
                                for (int i = 0; i < dataGrid.Columns.Count; i++)
                                {
                                    string text = "";
                                    if (i != 0)
                                    {
                                        if (dataGrid.Columns[i].Visibility == Visibility.Visible)
                                        {
                                            // Each visible, flagged column reads the property
                                            // whose name equals its SortMemberPath from the source
                                            // object. A dotted path or a missing property finds
                                            // nothing, and the cell is cleared to empty.
                                            if (newValue.GetType().GetProperty(dataGrid.Columns[i].SortMemberPath) != null
                                           && (AttatchedProperties.GetIsShowInTotalRow(dataGrid.Columns[i])))
                                            {
                                                object result = newValue.GetType().GetProperty(dataGrid.Columns[i].SortMemberPath).GetValue(newValue, null); //反射获取合计num
                                                text = result?.ToString();
                                            }

                                            int displayIndex = dataGrid.Columns[i].DisplayIndex;
                                            var cell = dataListSource.FirstOrDefault(x => x.Index == displayIndex);
                                            if (cell != null)
                                            {
                                                cell.Content = string.IsNullOrEmpty(text) ? "" : text;
                                            }
                                        }
                                        else
                                        {
                                            // A hidden column adds a zero-width empty entry at the
                                            // end of the list. This path does not re-sort the
                                            // list.
                                            dataListSource.Add(new DataGridTotal()
                                            {
                                                Width = 0,
                                                Content = "",
                                                Index = dataGrid.Columns[i].DisplayIndex
                                            });
                                        }  
                                    }
                                }
                                dataGrid.itemsControl.ItemsSource = dataListSource;
                                // Reassigning the same list instance does not rebuild the items,
                                // so Refresh makes the control re-read the changed Content values.
                                dataGrid.itemsControl.Items.Refresh();
                            }
                            else
                            {
                                // Object branch, first build: the first column gets a fixed label,
                                // visible columns get their reflected value or empty, and hidden
                                // columns get a zero-width empty entry, so every column has one
                                // cell before sorting.
                                List<DataGridTotal> dataListSource = new List<DataGridTotal>();
                                for (int i = 0; i < dataGrid.Columns.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        dataListSource.Add(new DataGridTotal()
                                        {
                                            Width = dataGrid.Columns[i].ActualWidth,
                                            Content = "合计",
                                            Index = dataGrid.Columns[i].DisplayIndex
                                        });
                                    }
                                    else if (dataGrid.Columns[i].Visibility == Visibility.Visible)
                                    {
                                        string text = "";
                                        if (newValue.GetType().GetProperty(dataGrid.Columns[i].SortMemberPath) != null &&
                                            AttatchedProperties.GetIsShowInTotalRow(dataGrid.Columns[i]))
                                        {
                                            object result = newValue.GetType().GetProperty(dataGrid.Columns[i].SortMemberPath).GetValue(newValue, null); //反射获取合计num
                                            text = result?.ToString();
                                        }
                                        dataListSource.Add(new DataGridTotal()
                                        {
                                            Width = dataGrid.Columns[i].ActualWidth,
                                            Content = string.IsNullOrEmpty(text) ? "" : text,
                                            Index = dataGrid.Columns[i].DisplayIndex
                                        });
                                    }
                                    else
                                    {
                                        dataListSource.Add(new DataGridTotal()
                                        {
                                            Width = 0,
                                            Content = "",
                                            Index = dataGrid.Columns[i].DisplayIndex
                                        });
                                    }
                                }
                                // Sorted by DisplayIndex so the update path can later find each
                                // cell by its column's DisplayIndex.
                                dataListSource = dataListSource.OrderBy(x => x.Index).ToList();
                                dataGrid.itemsControl.ItemsSource = dataListSource;
                            }
                        });
                    });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(300);
                        InvocationHelper.DispatchInUiThread(() =>
                        {
                            List<DataGridTotal> dataListSource = new List<DataGridTotal>();
                            for (int i = 0; i < dataGrid.Columns.Count; i++)
                            {
                                if (i == 0)
                                {
                                    dataListSource.Add(new DataGridTotal()
                                    {
                                        Width = dataGrid.Columns[i].ActualWidth,
                                        Content = "合计行",
                                        Index = dataGrid.Columns[i].DisplayIndex
                                    });
                                }
                                else if (dataGrid.Columns[i].Visibility == Visibility.Visible)
                                {
                                    dataListSource.Add(new DataGridTotal()
                                    {
                                        Width = dataGrid.Columns[i].ActualWidth,
                                        Content = "-",
                                        Index = dataGrid.Columns[i].DisplayIndex
                                    });
                                }
                            }
                            dataListSource = dataListSource.OrderBy(x => x.Index).ToList();
                            dataGrid.itemsControl.ItemsSource = dataListSource;
                        });
                    });
                }
            }
        }
        #endregion
    }
}
