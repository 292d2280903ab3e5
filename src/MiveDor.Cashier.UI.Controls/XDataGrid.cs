/*
 * Extends the WPF DataGrid so that its last RightFrozenColumnCount columns can be moved into a
 * separate right-hand grid, a totals row can sit under the rows, and a pager can report page
 * changes. OnApplyTemplate resolves the named template parts, moves the frozen columns, builds the
 * totals-row columns and wires selection mirroring. Loaded wires the scroll syncing. Row hover is
 * mirrored by row index onto the other grid through an attached property. OnItemsChanged
 * recomputes whether the totals row shows, and this grid's own selection changes are copied into a
 * bound SelectedItemsList.
 */
using MiveDor.Cashier.UI.Controls.Paginition;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Every template part is looked up by name with an "as" cast. A part that is missing or of
    /// another type leaves its field null, and the feature that needs it is skipped instead of
    /// failing.
    /// </summary>
    public class XDataGrid : DataGrid
    {
        #region Constants

        /// <summary>
        /// Names passed to GetTemplateChild; each must match an x:Name in the control template for
        /// that part to be found.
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

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Set in InitPartsReference. It is true only when RightFrozenColumnCount is between 1 and
        /// Columns.Count - 1 and the right grid part exists. With 5 columns, a count of 2 gives
        /// true, while 0 or 5 gives false.
        /// </summary>
        private bool _hasRightFrozen;
        /// <summary>
        /// Null until Loaded, when it is found inside the right grid's visual tree; only then are
        /// vertical offsets synced.
        /// </summary>
        private ScrollViewer _rightScrollViewer;
        private ScrollViewer _mainScrollViewer;
        /// <summary>
        /// Holds the template part literally named "scrollViewer", separate from
        /// _totalRowScrollViewer, which holds PART_TotalRowScrollViewer.
        /// </summary>
        private ScrollViewer _totalScrollViewer;
        private DataGrid _rightFrozenDataGrid;
        private DataGrid _totalRowDataGrid;
        private DataGrid _rightFrozenTotalRowDataGrid;
        private ScrollViewer _totalRowScrollViewer;
        private Pager _pager;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Bound into the first column of the main totals grid. It is a plain CLR property with no
        /// change notification, so a new value set after the binding has read it is not shown.
        /// </summary>
        public string TotalRowHeaderText { get; set; } = "合计";

        /// <summary>
        /// LoadingRow hooks hover mirroring on each row this grid generates. SelectionChanged1
        /// feeds SelectedItemsList.
        /// </summary>
        public XDataGrid()
        {
            Loaded += XDataGrid_Loaded;
            LoadingRow += XDataGrid_LoadingRow;
            SelectionChanged += XDataGrid_SelectionChanged1;
        }

        /// <summary>
        /// The grid never creates this list; it only adds to and removes from the list it is given.
        /// While it is null, selection is not tracked.
        /// </summary>
        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        /// <summary>
        /// Read once in OnApplyTemplate to decide whether totals columns are built, and again on
        /// every items change.
        /// </summary>
        public bool IsTotalRowEnabled
        {
            get => (bool)GetValue(IsTotalRowEnabledProperty);
            set => SetValue(IsTotalRowEnabledProperty, value);
        }

        /// <summary>
        /// True only when IsTotalRowEnabled is set and Items holds at least one entry. It is
        /// recomputed in OnItemsChanged and decides whether the totals row is 20 or 0 pixels high.
        /// </summary>
        public bool ComputedIsTotalRowEnabled
        {
            get => (bool)GetValue(ComputedIsTotalRowEnabledProperty);
            set => SetValue(ComputedIsTotalRowEnabledProperty, value);
        }

        public IEnumerable TotalRowSource
        {
            get => (IEnumerable)GetValue(TotalRowSourceProperty);
            set => SetValue(TotalRowSourceProperty, value);
        }

        /// <summary>
        /// Read only while the template is applied. Changing it afterwards moves no columns, since
        /// nothing reacts to the property changing.
        /// </summary>
        public int RightFrozenColumnCount
        {
            get => (int)GetValue(RightFrozenColumnCountProperty);
            set => SetValue(RightFrozenColumnCountProperty, value);
        }

        public Style TotalRowStyle
        {
            get => (Style)GetValue(TotalRowStyleProperty);
            set => SetValue(TotalRowStyleProperty, value);
        }

        public bool IsPaginationEnabled { get; set; }

        public int PageIndex
        {
            get => (int)GetValue(PageIndexProperty);
            set => SetValue(PageIndexProperty, value);
        }
        public int PageSize
        {
            get => (int)GetValue(PageSizeProperty);
            set => SetValue(PageSizeProperty, value);
        }
        public int TotalCount
        {
            get => (int)GetValue(TotalCountProperty);
            set => SetValue(TotalCountProperty, value);
        }
        public Visibility IsShowPage
        {
            get => (Visibility)GetValue(IsShowPageProperty);
            set => SetValue(IsShowPageProperty, value);
        }
        /// <summary>
        /// Stored as a dependency property holding a delegate. _pager_PageChanged calls it when the
        /// pager raises PageChanged; if it is null, nothing happens.
        /// </summary>
        public EventHandler<PagingRoutedEventArgs> PageChanged
        {
            get => (EventHandler<PagingRoutedEventArgs>)GetValue(PageChangedProperty);
            set => SetValue(PageChangedProperty, value);
        }

        #endregion Public Properties

        #region Methods

        #region Methods Declaraion

        /// <summary>
        /// The order matters. Parts are resolved first, because _hasRightFrozen and the totals
        /// grids depend on them. The frozen columns are moved before the totals columns are
        /// generated, so the main totals grid mirrors only the remaining columns and the right
        /// totals grid mirrors the moved ones. With 6 columns and a count of 2, columns 4 and 5 are
        /// moved.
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
                // The columns are collected before any removal, because removing inside the index
                // loop would shift the later columns and skip some.
                var columnsToRemoved = new List<DataGridColumn>();
                var columnsCount = Columns.Count;
                for (int i = columnsCount - RightFrozenColumnCount; i < columnsCount; i++)
                {
                    columnsToRemoved.Add(Columns[i]);
                }
                foreach (var dataGridColumn in columnsToRemoved)
                {
                    Columns.Remove(dataGridColumn);
                }
                // Added only after all have left this grid, keeping their original left-to-right
                // order in the right grid.
                foreach (var dataGridColumn in columnsToRemoved)
                {
                    _rightFrozenDataGrid.Columns.Add(dataGridColumn);
                }
            }

            if (IsTotalRowEnabled)
            {
                if (_totalRowDataGrid != null)
                {
                    // Passing true makes the first totals cell show TotalRowHeaderText; the right
                    // totals grid gets no header cell.
                    GenerateTotalRowDataGridColumns(this, _totalRowDataGrid, true);
                    if (_hasRightFrozen && _rightFrozenDataGrid != null && _rightFrozenTotalRowDataGrid != null)
                    {
                        GenerateTotalRowDataGridColumns(_rightFrozenDataGrid, _rightFrozenTotalRowDataGrid, false);
                    }
                }
            }
            // Selection is mirrored only when the frozen split is active.
            SyncLeftRightDataGridState();
            if (_rightFrozenDataGrid != null)
            {
                _rightFrozenDataGrid.LoadingRow += _rightFrozenDataGrid_LoadingRow;
            }
            // Applies the height now, because OnItemsChanged may have run before the template
            // parts existed.
            SetTotalRowContainerHeight();
        }

        /// <summary>
        /// Scans the rows of PART_ListGrid for the RowDefinition named PART_TotalRowContainer. It
        /// gives that row 20 pixels when the totals row is active and 0 to collapse it. Nothing
        /// happens if either part is absent.
        /// </summary>
        private void SetTotalRowContainerHeight()
        {
            if (GetTemplateChild(PART_ListGrid) is Grid listGrid)
            {
                foreach (var rowDefinition in listGrid.RowDefinitions)
                {
                    if (rowDefinition.Name == PART_TotalRowContainer)
                    {
                        rowDefinition.Height = ComputedIsTotalRowEnabled ? new GridLength(20) : new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every item change. With IsTotalRowEnabled true and the items cleared to 0, the
        /// computed flag turns false, the totals viewer is hidden and the row height drops to 0.
        /// Adding one item reverses all three.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ComputedIsTotalRowEnabled = IsTotalRowEnabled && Items != null && Items.Count > 0;
            if (ComputedIsTotalRowEnabled)
            {
                if (_totalRowScrollViewer != null)
                {
                    _totalRowScrollViewer.Visibility = Visibility.Visible;
                    if (_rightFrozenTotalRowDataGrid != null)
                    {
                        // The right totals grid is shown only when the frozen split is active;
                        // otherwise it stays hidden even with totals on.
                        _rightFrozenTotalRowDataGrid.Visibility = _hasRightFrozen ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
            else
            {
                if (_totalRowScrollViewer != null)
                {
                    _totalRowScrollViewer.Visibility = Visibility.Hidden;
                    if (_rightFrozenTotalRowDataGrid != null)
                    {
                        _rightFrozenTotalRowDataGrid.Visibility = Visibility.Hidden;
                    }
                }
            }
            SetTotalRowContainerHeight();
        }

        /// <summary>
        /// _rightFrozenDataGrid must be fetched before _hasRightFrozen is computed, since that test
        /// checks it. Columns.Count here still includes the columns that are about to be moved.
        /// </summary>
        private void InitPartsReference()
        {
            _mainScrollViewer = GetTemplateChild(DG_ScrollViewer) as ScrollViewer;
            _rightFrozenDataGrid = GetRightFrozenDataGrid();
            _hasRightFrozen = RightFrozenColumnCount > 0 && RightFrozenColumnCount < Columns.Count && _rightFrozenDataGrid != null;
            _totalRowDataGrid = GetTemplateChild(PART_TotalowDataGrid) as DataGrid;
            _rightFrozenTotalRowDataGrid = GetTemplateChild(PART_RightFrozenTotalRowDataGrid) as DataGrid;
            _totalRowScrollViewer = GetTemplateChild(PART_TotalRowScrollViewer) as ScrollViewer;
            _totalScrollViewer = GetTemplateChild("scrollViewer") as ScrollViewer;
            _pager = GetPager();
        }

        /// <summary>
        /// Scroll syncing waits for Loaded because the right grid's inner ScrollViewer is found by
        /// walking its visual tree, which is built once that grid has applied its own template.
        /// </summary>
        private void XDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            SyncLeftRightScrolling();
        }

        /// <summary>
        /// Hovering a right-grid row marks the row at the same index in this grid.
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
        /// SelectionChanged bubbles, so the OriginalSource check ignores events raised by nested
        /// selectors inside cells. Added items are appended only if not already present; removed
        /// items are dropped from the list.
        /// </summary>
        private void XDataGrid_SelectionChanged1(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItemsList != null && ReferenceEquals(e.OriginalSource, this))
            {
                foreach (var item in e.AddedItems)
                {
                    if (!SelectedItemsList.Contains(item))
                        SelectedItemsList.Add(item);
                }
                foreach (var item in e.RemovedItems)
                {
                    SelectedItemsList.Remove(item);
                }
            }
        }

        /// <summary>
        /// Matches rows purely by index, so both grids must show the same items in the same order.
        /// Hovering main row 3 sets IsMouseOverMocked on the right grid's row 3. If that row has no
        /// generated container, ContainerFromIndex returns null and nothing is set.
        /// </summary>
        private static void SyncIsMouseOverMocked(DataGridRow sourceRow, DataGrid source, DataGrid target, bool isMouseOverMocked)
        {
            var rowIndex = source.ItemContainerGenerator.IndexFromContainer(sourceRow);
            if (target != null && rowIndex > -1 && target.Items != null && rowIndex < target.Items.Count)
            {
                var containerRow = target.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                if (containerRow != null)
                {
                    AttatchedProperties.SetIsMouseOverMocked(containerRow, isMouseOverMocked);
                }
            }
        }

        private void DataGridRow_MouseLeave(object sender, MouseEventArgs e)
        {
            SyncIsMouseOverMocked(sender as DataGridRow, this, _rightFrozenDataGrid, false);
        }

        /// <summary>
        /// Re-raises the pager's event through the delegate held in PageChanged, passing the
        /// original sender and args.
        /// </summary>
        private void _pager_PageChanged(object sender, PagingRoutedEventArgs e)
        {
            PageChanged?.Invoke(sender, e);
        }

        private Pager GetPager()
        {
            return GetTemplateChild(PART_Pager) as Pager;
        }

        private void SyncLeftRightDataGridState()
        {
            if (_hasRightFrozen)
            {
                SyncLeftRightSelection();
            }
        }

        /// <summary>
        /// Takes the right grid's ScrollViewer from its first visual child when that child is a
        /// Border. Once it is found, this grid's vertical bar is hidden and the right grid's bar is
        /// set to Auto, so one bar serves both grids. The two ScrollChanged handlers then copy
        /// vertical offsets each way.
        /// </summary>
        private void SyncLeftRightScrolling()
        {
            if (_rightFrozenDataGrid != null && VisualTreeHelper.GetChildrenCount(_rightFrozenDataGrid) > 0)
            {
                if (VisualTreeHelper.GetChild(_rightFrozenDataGrid, 0) is Border border)
                {
                    if (border.Child is ScrollViewer scrollViewer)
                    {
                        _rightScrollViewer = scrollViewer;
                    }
                }
            }
            if (_rightScrollViewer != null)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                _rightFrozenDataGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                _rightScrollViewer.ScrollChanged += RightScrollViewer_ScrollChanged;
                if (_mainScrollViewer != null)
                {
                    _mainScrollViewer.ScrollChanged += MainScrollViewer_ScrollChanged;
                    if (GetTemplateChild(PART_HorizontalScrollBar) is ScrollBar sc)
                    {
                        sc.ValueChanged += ScrollBar_ValueChanged;
                    }
                }
            }
            // The template's horizontal ScrollBar part drives the horizontal offset of every
            // content viewer; see ScrollBar_ValueChanged.
            if (_totalScrollViewer != null)
            {
                if (GetTemplateChild(PART_HorizontalScrollBar) is ScrollBar sc)
                {
                    sc.ValueChanged += ScrollBar_ValueChanged;
                }
            }
        }

        /// <summary>
        /// The same NewValue is applied to the main, totals-row and "scrollViewer" viewers, so the
        /// totals cells stay under their columns. Viewers that are missing are skipped.
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _mainScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
            _totalRowScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
            _totalScrollViewer?.ScrollToHorizontalOffset(e.NewValue);
        }

        /// <summary>
        /// Main-grid vertical scrolling is copied to the right grid so the rows stay level.
        /// </summary>
        private void MainScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_mainScrollViewer != null && _rightScrollViewer != null)
            {
                _rightScrollViewer.ScrollToVerticalOffset(_mainScrollViewer.VerticalOffset);
            }
        }

        /// <summary>
        /// The reverse direction. Each handler copies the offset the other has just reached, so
        /// when both already hold the same value the pair stops.
        /// </summary>
        private void RightScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_mainScrollViewer != null && _rightScrollViewer != null)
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

        /// <summary>
        /// Both grids are subscribed so selection is mirrored by index each way.
        /// </summary>
        private void SyncLeftRightSelection()
        {
            SelectionChanged += XDataGrid_SelectionChanged;
            _rightFrozenDataGrid.SelectionChanged += RightFrozenDataGrid_SelectionChanged;
        }

        /// <summary>
        /// Setting SelectedIndex here raises this grid's SelectionChanged. That writes the same
        /// index back to the right grid and also updates SelectedItemsList.
        /// </summary>
        private void RightFrozenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                SelectedIndex = dataGrid.SelectedIndex;
            }
        }

        /// <summary>
        /// Looks the right grid up in the template again instead of using the cached field, and
        /// copies the index across.
        /// </summary>
        private void XDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var right = GetRightFrozenDataGrid();
            if (right != null)
            {
                right.SelectedIndex = SelectedIndex;
            }
        }

        private DataGrid GetRightFrozenDataGrid()
        {
            return GetTemplateChild(PART_RightFrozenDataGrid) as DataGrid;
        }

        /// <summary>
        /// Clears the target, then adds one text column per source column, copying Width and Header
        /// once. Later resizes are not copied. A cell gets a binding only for the header column or
        /// for a bound column flagged IsShowInTotalRow; other cells have none. Source columns Name,
        /// Qty (flagged) and Price give totals cells TotalRowHeaderText, Qty's binding and a blank.
        /// </summary>
        private void GenerateTotalRowDataGridColumns(DataGrid source, DataGrid target, bool generateRowHeader)
        {
            target.Columns.Clear();
            foreach (var sourceColumn in source.Columns)
            {
                DataGridTextColumn cloned = new DataGridTextColumn
                {
                    Width = sourceColumn.Width,
                    Header = sourceColumn.Header
                };
                // Index 0 is always the header cell when requested, so column 0's own binding is
                // never copied, even if it is flagged.
                if (generateRowHeader && source.Columns.IndexOf(sourceColumn) == 0)
                {
                    cloned.Binding = new Binding(nameof(TotalRowHeaderText))
                    {
                        Source = this
                    };
                }
                else if (sourceColumn is DataGridBoundColumn boundColumn && AttatchedProperties.GetIsShowInTotalRow(sourceColumn))
                {
                    cloned.Binding = boundColumn.Binding;
                }

                target.Columns.Add(cloned);
            }
        }

        #endregion Methods Declaraion

        #endregion Methods

        #region Public Read-Only Fields

        /// <summary>
        /// Binds two-way by default, so a view-model list can be bound without setting Mode.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(
           nameof(SelectedItemsList),
           typeof(IList),
           typeof(XDataGrid),
           new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty IsTotalRowEnabledProperty = DependencyProperty.Register(
            nameof(IsTotalRowEnabled),
            typeof(bool),
            typeof(XDataGrid),
            new PropertyMetadata(false));

        /// <summary>
        /// Public and settable, but OnItemsChanged overwrites it on every item change.
        /// </summary>
        public static readonly DependencyProperty ComputedIsTotalRowEnabledProperty = DependencyProperty.Register(
            nameof(ComputedIsTotalRowEnabled),
            typeof(bool),
            typeof(XDataGrid),
            new PropertyMetadata(false));

        public static readonly DependencyProperty TotalRowSourceProperty = DependencyProperty.Register(
            nameof(TotalRowSource),
            typeof(IEnumerable),
            typeof(XDataGrid));


        public static readonly DependencyProperty RightFrozenColumnCountProperty = DependencyProperty.Register(
            nameof(RightFrozenColumnCount),
            typeof(int),
            typeof(XDataGrid),
            new PropertyMetadata(0));

        public static readonly DependencyProperty TotalRowStyleProperty = DependencyProperty.Register(
            nameof(TotalRowStyle),
            typeof(Style),
            typeof(XDataGrid));



        /// <summary>
        /// Page defaults are index 1, size 10 and total 0, with the pager display hidden.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register(
           nameof(PageIndex),
           typeof(int),
           typeof(XDataGrid),
           new PropertyMetadata(1));

        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register(
          nameof(PageSize),
          typeof(int),
          typeof(XDataGrid),
          new PropertyMetadata(10));

        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(
          nameof(TotalCount),
          typeof(int),
          typeof(XDataGrid),
          new PropertyMetadata(0));

        public static readonly DependencyProperty IsShowPageProperty = DependencyProperty.Register(
          nameof(IsShowPage),
          typeof(Visibility),
          typeof(XDataGrid),
          new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// Holds a delegate as the property value, so a handler can be supplied through a binding.
        /// </summary>
        public static readonly DependencyProperty PageChangedProperty = DependencyProperty.Register(
          nameof(PageChanged),
          typeof(EventHandler<PagingRoutedEventArgs>),
          typeof(XDataGrid));

        #endregion Public Read-Only Fields

    }
}
