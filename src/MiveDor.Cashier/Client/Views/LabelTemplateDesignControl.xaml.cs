/*
 * Runs an interactive label-template designer on a WPF canvas. Label elements are added from
 * checkboxes, custom text or image files, and are selected by click, Ctrl-click or a dragged
 * rubber-band rectangle. They can then be dragged or nudged inside the canvas bounds, aligned and
 * restyled. The mouse handlers share the flags _isInMovingMode and _isInRegionSelectMode, the last
 * press point _downPoint and the _selectedElements list, and every move goes through
 * MoveSelectedElements. ShowCurrentTemplate rebuilds the checkboxes and canvas from the view
 * model's current template, and SaveTemplate writes canvas positions, sizes and fonts back before
 * handing them to the view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using NLog;
using Microsoft.Win32;
using Newtonsoft.Json;
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Common.Toast;
using System.Windows.Shapes;
using CornerRadius = System.Windows.CornerRadius;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// LabelTemplateDesignControl.xaml 的交互逻辑
    /// </summary>
    public partial class LabelTemplateDesignControl : XUserControl
    {
        /// <summary>
        /// Default row spacings per paper type. paperMediaCombo_SelectionChanged swaps one for the
        /// other only when the spacing box still holds the other paper type's default.
        /// </summary>
        private const int DefaultGapSpacing = 0;     //间隙式
        private const int DefaultMarkSpacing = 3;    //黑标式

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Current selection. AddSelectedElement sets IsChecked on each element it adds, and
        /// RemoveSelectedElement and ClearSelectedElements reset it, so the list and the elements'
        /// check state stay in step. Move, align, font, rotate and delete actions all work on this
        /// list.
        /// </summary>
        private List<LabelElement> _selectedElements = new List<LabelElement>();
        /// <summary>
        /// Canvas position of the last press. During a drag it is reset to the current point after
        /// every move, so each mouse move applies only the increment since the previous one.
        /// </summary>
        private Point _downPoint;
        /// <summary>
        /// Set by a press on a label element or on the selection rectangle, and cleared by
        /// EndMovingMode on button up or when a rectangle drag leaves the canvas.
        /// </summary>
        private bool _isInMovingMode;
        /// <summary>
        /// Set by a press on empty work area. While it is set, mouse moves resize the rubber band
        /// instead of moving elements.
        /// </summary>
        private bool _isInRegionSelectMode;
        /// <summary>
        /// Dashed rectangle used as the rubber band while dragging. After a successful region
        /// selection it frames the selected elements and moves with them. It is a canvas child only
        /// while shown.
        /// </summary>
        private Rectangle _selectedRegion;
        /// <summary>
        /// Key 为对应LabelElement的key，V为对应界面中的CheckBox.
        /// 通过这个字段可在选中或反选时同步状态
        /// </summary>
        private readonly Dictionary<EnumLabelTemplateElement, CheckBox> _labelElementDictionary = new Dictionary<EnumLabelTemplateElement, CheckBox>();
        /// <summary>
        /// Canvas actual size rounded to whole pixels, refreshed by SetScaleValue. CanMoveToPoint
        /// uses these as the right and bottom bounds, and a rectangle drag ends when the pointer
        /// goes past them.
        /// </summary>
        private int _maxX;
        private int _maxY;
        /// <summary>
        /// Path of the image last applied as background. SaveTemplate passes it on only while the
        /// canvas background is an ImageBrush.
        /// </summary>
        private string _backgroundPath = "";
        private readonly LabelPrinteService _labelPrinteService = new LabelPrinteService();
        /// <summary>
        /// Null whenever DataContext is not a LabelTemplateSetViewModel.
        /// </summary>
        LabelTemplateSetViewModel ViewModel => DataContext as LabelTemplateSetViewModel;
        public CornerRadius CornerRadius { get; set; } = new CornerRadius(0);

        public const int RulerLengthPixel = 370;
        public const int RulerLengthMm = 100;
        /// <summary>
        /// Left-button up and mouse move are attached to the whole control, not only workArea, so
        /// releasing the button anywhere on the control ends a drag or region selection. The
        /// selection rectangle is built once here and reused. RemoveThisAction is a static hook on
        /// LabelElement, so assigning it routes element self-removal to this instance's
        /// RemoveElement.
        /// </summary>
        public LabelTemplateDesignControl()
        {
            InitializeComponent();
            Loaded += LabelPrintSetView_Loaded;
            workArea.MouseLeftButtonDown += WorkArea_MouseLeftButtonDown;
            workArea.MouseMove += WorkArea_MouseMove;
            workArea.SizeChanged += WorkArea_SizeChanged;
            canvas.KeyDown += Canvas_KeyDown;
            MouseLeftButtonUp += WorkArea_MouseLeftButtonUp;
            MouseMove += LabelTemplateSetView_MouseMove;
            InitSelectRegion();
            LabelElement.RemoveThisAction = RemoveElement;
        }

        private void LabelTemplateSetView_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The type combo's handler is attached only on Loaded, so selection changes raised before
        /// the control is loaded do not load templates.
        /// </summary>
        private void LabelPrintSetView_Loaded(object sender, RoutedEventArgs e)
        {
            labelTypeCombox.SelectionChanged += labelTypeCombox_SelectionChanged;
        }

        /// <summary>
        /// True only when at least one element is selected and every selected element is plain or
        /// special text. ShowSelectedElementsInfo uses it to enable the font combos.
        /// </summary>
        public bool IsFontAvailable => IsAllSlectedElementsBeType(new[] { ElementType.text, ElementType.specialText });

        public bool IsBarcodeHeightAvailable => IsAllSlectedElementsBeType(ElementType.barCode);

        /// <summary>
        /// Both overloads return false for an empty selection. For example, a selection of one text
        /// element and one barcode makes both IsFontAvailable and IsBarcodeHeightAvailable false.
        /// </summary>
        private bool IsAllSlectedElementsBeType(ElementType elementType)
        {
            return !_selectedElements.IsNullOrEmpty()
                   && (_selectedElements.All(o => o.LabelTemplateElement.type == elementType));
        }

        private bool IsAllSlectedElementsBeType(IEnumerable<ElementType> elementTypes)
        {
            return _selectedElements.IsNotNullAndEmpty()
                   && (_selectedElements.All(o => elementTypes.Contains(o.LabelTemplateElement.type)));
        }

        /// <summary>
        /// 基于毫米为单位的尺寸绘制缩放过后的尺寸
        /// </summary>
        /// <param name="paperWidth"></param>
        /// <param name="paperHeight"></param>
        /// <returns>缩放过后的宽度和高度</returns>
        private Tuple<int, int> AdjustWorkAreaSize(int paperWidth, int paperHeight)
        {
            // Non-positive sizes fall back to 60 × 40 mm. For example, a blank width box parsed to
            // 0 is drawn as 60 mm wide. The helper then turns the millimetre size into the pixel
            // size of the work area.
            if (paperWidth <= 0)
                paperWidth = 60;
            if (paperHeight <= 0)
                paperHeight = 40;
            LabelPreviewHelper.ComputeLabelShowArea(paperWidth, paperHeight, out var width, out var height);
            workArea.Width = width;
            workArea.Height = height;
            // The view model receives the same pixel size that the work area gets.
            if (ViewModel != null)
            {
                ViewModel.SetCanvasSize(width, height);
            }

            return Tuple.Create(width, height);
        }

        private void WorkArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called through LabelElement.RemoveThisAction. The element is removed from the canvas and
        /// its checkbox unticked only when its key has an entry in _labelElementDictionary; other
        /// elements stay on the canvas.
        /// </summary>
        private void RemoveElement(LabelElement obj)
        {
            if (_labelElementDictionary.ContainsKey(obj.LabelTemplateElement.Key))
            {
                canvas.Children.Remove(obj);
                _labelElementDictionary[obj.LabelTemplateElement.Key].IsChecked = false;
            }
        }

        /// <summary>
        /// Arrow keys nudge the selection one pixel through the bounds-checked move. Delete removes
        /// each selected element whose key matches a checkbox tag, unticking both the tag and the
        /// checkbox, and then clears the selection and hides the rectangle. Keys that are not
        /// handled are left to other handlers.
        /// </summary>
        private void Canvas_KeyDown(object sender, KeyEventArgs e)
        {
            bool isHandled = true;
            switch (e.Key)
            {
                case Key.Up:
                    MoveSelectedElementsUp();
                    break;
                case Key.Down:
                    MoveSelectedElementsDown();
                    break;
                case Key.Left:
                    MoveSelectedElementsLeft();
                    break;
                case Key.Right:
                    MoveSelectedElementsRight();
                    break;
                case Key.Delete:
                    foreach (LabelElement element in _selectedElements)
                    {
                        foreach (var element2 in gridContent.Children)
                        {
                            if (element2 is CheckBox cbx)
                            {
                                if (cbx.Tag is LabelTemplateElement tag && tag.Key == element.LabelTemplateElement.Key)
                                {
                                    tag.IsChecked = false;
                                    cbx.IsChecked = false;
                                    // RemoveLabelElementByKey removes only the first canvas
                                    // element with that key.
                                    RemoveLabelElementByKey(tag.Key);
                                }
                            }
                        }

                    }

                    ClearSelectedElements();
                    HideSelectRegion();
                    break;
                default:
                    isHandled = false;
                    break;
            }

            if (isHandled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The Ctrl state is read from WinForms ModifierKeys. Ctrl-click toggles the clicked
        /// element in the selection, and a plain click replaces the selection with it. Either way
        /// the handler enters moving mode from the press point, so later mouse moves drag the whole
        /// selection.
        /// </summary>
        private void LabelElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is LabelElement downElement))
            {
                return;
            }
            bool isControlDown = (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control)
                == System.Windows.Forms.Keys.Control;
            HideSelectRegion();
            bool shouldAddElement = false;
            if (isControlDown)
            {
                if (downElement.IsChecked)
                {
                    RemoveSelectedElement(downElement);
                }
                else
                {
                    shouldAddElement = true;
                }
            }
            else
            {
                ClearSelectedElements();
                shouldAddElement = true;
            }
            if (shouldAddElement)
            {
                AddSelectedElement(downElement);
            }
            ShowSelectedElementsInfo();
            _isInMovingMode = true;
            _isInRegionSelectMode = false;
            _downPoint = e.GetPosition(canvas);
            // The element takes focus so that key presses bubble to Canvas_KeyDown. Marking the
            // event handled stops it from bubbling to WorkArea_MouseLeftButtonDown, which would
            // clear the selection.
            downElement.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// In moving mode the selection moves by the delta since the last point. In region mode the
        /// rectangle's top-left takes the smaller coordinate on each axis, and its size is the
        /// absolute difference.
        /// </summary>
        private void WorkArea_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(canvas);
            if (_isInMovingMode)
            {
                MoveSelectedElementsOnMouseMove(currentPoint);
                _downPoint = currentPoint;
            }
            else if (_isInRegionSelectMode)
            {
                double left, top;
                // Example: a press at (50,40) with the pointer now at (20,60) gives left 20 and
                // top 40, with width 30 and height 20.
                if (currentPoint.X < _downPoint.X)
                {
                    if (currentPoint.Y < _downPoint.Y)
                    {
                        left = currentPoint.X;
                        top = currentPoint.Y;
                    }
                    else
                    {
                        left = currentPoint.X;
                        top = _downPoint.Y;
                    }
                }
                else
                {
                    if (currentPoint.Y < _downPoint.Y)
                    {
                        left = _downPoint.X;
                        top = currentPoint.Y;
                    }
                    else
                    {
                        left = _downPoint.X;
                        top = _downPoint.Y;
                    }
                }
                Canvas.SetLeft(_selectedRegion, left);
                Canvas.SetTop(_selectedRegion, top);
                _selectedRegion.Width = Math.Abs(currentPoint.X - _downPoint.X);
                _selectedRegion.Height = Math.Abs(currentPoint.Y - _downPoint.Y);
                ShowSelectRegion();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Collects the selected elements plus the visible selection rectangle and computes every
        /// target first. If any target fails CanMoveToPoint, nothing moves, so a group moves as one
        /// unit and keeps its layout. The info panel is refreshed either way.
        /// </summary>
        private void MoveSelectedElements(Func<FrameworkElement, Point> newPointFunc)
        {
            List<FrameworkElement> allNeedMovedElements = new List<FrameworkElement>();
            allNeedMovedElements.AddRange(_selectedElements);
            if (canvas.Children.Contains(_selectedRegion) && _selectedRegion.IsVisible)
            {
                allNeedMovedElements.Add(_selectedRegion);
            }
            List<Point> newPoints = new List<Point>();
            bool canMove = true;
            foreach (var element in allNeedMovedElements)
            {
                var newPoint = newPointFunc(element);
                if (!CanMoveToPoint(element, newPoint))
                {
                    canMove = false;
                    break;
                }
                newPoints.Add(newPoint);
            }
            if (canMove)
            {
                foreach (var element in allNeedMovedElements)
                {
                    // Each target is matched back to its element by the element's position in the
                    // list.
                    var newPoint = newPoints[allNeedMovedElements.IndexOf(element)];
                    Canvas.SetLeft(element, newPoint.X);
                    Canvas.SetTop(element, newPoint.Y);
                }
            }
            ShowSelectedElementsInfo();
        }

        private void MoveSelectedElementsOnMouseMove(Point currentPoint)
        {
            MoveSelectedElements(element =>
            {
                //必须先转换成double在转换回来，如果直接求int，绝大部分情况会是相等的
                double oldX = Canvas.GetLeft(element);
                double oldY = Canvas.GetTop(element);
                // The delta is measured from _downPoint, which the callers reset after each call.
                double newX = oldX + currentPoint.X - _downPoint.X;
                double newY = oldY + currentPoint.Y - _downPoint.Y;
                return new Point(newX, newY);
            });
        }

        /// <summary>
        /// The bounds depend on the element's rotation. At 0 degrees the top-left must stay in [0,
        /// _maxX − width] and [0, _maxY − height]. For example, with _maxX 370 and width 100, X is
        /// kept in [0, 270]. At 90 degrees X must lie between the element's height and _maxX, and Y
        /// between 0 and _maxY − width. At 180 and 270 degrees the limits shift as written below.
        /// </summary>
        private bool CanMoveToPoint(FrameworkElement element, Point newPoint)
        {
            double oldX = Canvas.GetLeft(element);
            double oldY = Canvas.GetTop(element);
            double newX = newPoint.X;
            double newY = newPoint.Y;

            // 支持 0/90/180/270 四个方向的旋转
            // 判断的原则是边界判断(不能移动到画布外面)，边界按旋转角度调整
            int minX = 0;
            int maxX = _maxX;
            int minY = 0;
            int maxY = _maxY;


            // Elements with no rotate transform, and angles other than the four listed, keep the
            // plain 0.._max bounds. The selection rectangle is not a LabelElement, so it only has
            // to stay inside the canvas.
            if (element is LabelElement le && le.rotateTransform != null)
            {
                int width = element.ActualWidth.ToInt();
                int height = element.ActualHeight.ToInt();
                int angle = le.rotateTransform.Angle.ToInt();

                if (angle == 0)
                {
                    maxX = _maxX - width;
                    maxY = _maxY - height;
                }
                else if (angle == 90)
                {
                    minX = height;
                    maxX = _maxX;
                    minY = 0;
                    maxY = _maxY - width;
                }
                else if (angle == 180)
                {
                    minX = width;
                    maxX = _maxX;
                    minY = height;
                    maxY = _maxY;
                }
                else if (angle == 270)
                {
                    minX = 0;
                    maxX = _maxX - height;
                    minY = width;
                    maxY = _maxY;
                }
            }
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"移动标签元素，旧坐标:({oldX},{oldY}), 新坐标：({newX},{newY})。minX:{minX}, maxX:{maxX}, minY:{minY}, maxY:{maxY}");
            }

            // A coordinate outside the bounds is still accepted when it moves back toward the
            // allowed range, so an element already outside can be dragged in. For example, with
            // minX 30, oldX 10 and newX 12 the move is allowed.
            if ((newX < minX && newX < oldX) || (newX > maxX && newX > oldX))
            {
                return false;
            }
            if ((newY < minY && newY < oldY) || (newY > maxY && newY > oldY))
            {
                return false;
            }
            return true;
        }

        private void WorkArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnWorkAreaMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Shared by button up on the control and on the selection rectangle. After a region
        /// selection, the selection is replaced by every label element whose top-left lies inside
        /// the band. If none qualifies the rectangle is hidden; otherwise it is refitted around the
        /// selected elements.
        /// </summary>
        private void OnWorkAreaMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_isInRegionSelectMode ||_isInMovingMode)
            {
                if (_isInRegionSelectMode)
                {
                    ClearSelectedElements();
                    bool hasSelectedElementInRegion = false;
                    foreach (var child in canvas.Children)
                    {
                        if (child is LabelElement element && IsElementInSelectRegion(element))
                        {
                            AddSelectedElement(element);
                            hasSelectedElementInRegion = true;
                        }
                    }
                    if (!hasSelectedElementInRegion)
                    {
                        HideSelectRegion();
                    }
                    else
                    {
                        // Focusing the first selected element lets Canvas_KeyDown receive arrow
                        // and Delete keys.
                        _selectedElements.First().Focus();
                        double left = _selectedElements.Min(o => Canvas.GetLeft(o));
                        double top = _selectedElements.Min(o => Canvas.GetTop(o));
                        double right = _selectedElements.Max(o => Canvas.GetLeft(o) + o.ActualWidth);
                        double bottom = _selectedElements.Max(o => Canvas.GetTop(o) + o.ActualHeight);
                        // The refitted rectangle gets 4 pixels of padding on every side. For
                        // example, elements spanning 10..110 across and 20..50 down give a
                        // rectangle at (6,16) sized 108 × 38.
                        const int offset = 4;
                        _selectedRegion.Width = right - left + offset * 2;
                        _selectedRegion.Height = bottom - top + offset * 2;
                        Canvas.SetLeft(_selectedRegion, left - offset);
                        Canvas.SetTop(_selectedRegion, top - offset);
                    }
                    ShowSelectedElementsInfo();
                }
                EndMovingMode();
                e.Handled = true;
            }
        }

        private void EndMovingMode()
        {
            _isInMovingMode = false;
            _isInRegionSelectMode = false;
        }

        /// <summary>
        /// The rectangle is added to the canvas only once. MoveSelectedElements and the X/Y text
        /// handlers check canvas membership to decide whether the rectangle moves too.
        /// </summary>
        private void ShowSelectRegion()
        {
            _selectedRegion.Visibility = Visibility.Visible;
            if (!canvas.Children.Contains(_selectedRegion))
            {
                canvas.Children.Add(_selectedRegion);
            }
        }

        /// <summary>
        /// Hiding resets the size to zero, parks the rectangle off-canvas at (−100,−100) and
        /// removes it from the canvas. After that it takes no mouse input and is no longer moved
        /// with the elements.
        /// </summary>
        private void HideSelectRegion()
        {
            _selectedRegion.Visibility = Visibility.Collapsed;
            _selectedRegion.Width = 0;
            _selectedRegion.Height = 0;
            Canvas.SetLeft(_selectedRegion, -100);
            Canvas.SetTop(_selectedRegion, -100);
            if (canvas.Children.Contains(_selectedRegion))
            {
                canvas.Children.Remove(_selectedRegion);
            }
        }

        /// <summary>
        /// Only the element's top-left corner is tested, and only with strict comparisons. An
        /// element that sticks out of the band still counts, but a corner lying exactly on the
        /// band's edge does not.
        /// </summary>
        private bool IsElementInSelectRegion(LabelElement element)
        {
            double elementLeft = Canvas.GetLeft(element);
            double elementTop = Canvas.GetTop(element);
            double regionLeft = Canvas.GetLeft(_selectedRegion);
            double regionTop = Canvas.GetTop(_selectedRegion);

            //限定元素的左上角
            return elementLeft > regionLeft && elementLeft < (regionLeft + _selectedRegion.Width)
                   && elementTop > regionTop && elementTop < (regionTop + _selectedRegion.Height);
        }

        /// <summary>
        /// A press on empty area drops the selection and starts a region selection from this point.
        /// Every special-text element is switched to view mode. The event is marked handled so it
        /// goes no further.
        /// </summary>
        private void WorkArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideSelectRegion();
            ClearSelectedElements();
            _isInMovingMode = false;
            _isInRegionSelectMode = true;
            _downPoint = e.GetPosition(canvas);

            foreach (var child in canvas.Children)
            {
                if (child is LabelElement element && element.LabelTemplateElement?.type == ElementType.specialText)
                {
                    element.EnterViewMode();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Ignores null and elements that are already selected, so the list holds no duplicates.
        /// </summary>
        private void AddSelectedElement(LabelElement element)
        {
            if (element == null || _selectedElements.Contains(element))
            {
                return;
            }
            element.IsChecked = true;
            _selectedElements.Add(element);
        }

        private void RemoveSelectedElement(LabelElement element)
        {
            if (_selectedElements != null && _selectedElements.Contains(element))
            {
                element.IsChecked = false;
                _selectedElements.Remove(element);
            }
        }

        private void ClearSelectedElements()
        {
            if (_selectedElements != null)
            {
                foreach (var element in _selectedElements)
                {
                    element.IsChecked = false;
                }
                _selectedElements.Clear();
            }
        }

        /// <summary>
        /// With exactly one element selected, the position, font size, weight, font name, angle and
        /// barcode height are filled in. Font size is matched as "&lt;size&gt;px", and a value with
        /// no match in the view model lists gives index −1, an empty combo. With no selection or
        /// several, every field is cleared. Enabling depends on the selection: position and angle
        /// need any selection, while font and barcode fields use the type checks.
        /// </summary>
        private void ShowSelectedElementsInfo()
        {
            if (_selectedElements.Count == 1 )
            {
                LabelElement selectedElement = _selectedElements.FirstOrDefault();
                //坐标
                txtX.Text = Canvas.GetLeft(selectedElement).ToString();
                txtY.Text = Canvas.GetTop(selectedElement).ToString();
                var labelTempleteSetVm = DataContext as LabelTemplateSetViewModel;

                if (labelTempleteSetVm != null)
                {
                    //字体大小
                    fontSizeComb.SelectedIndex = labelTempleteSetVm.FontSizes.IndexOf($"{selectedElement.FontSize}px");
                    //加粗字体
                    fontWeightComb.SelectedIndex = labelTempleteSetVm.FontWeights.IndexOf(selectedElement.strFontWeight);
                    //字体
                    comboFontName.SelectedIndex = labelTempleteSetVm.FontNames.IndexOf(selectedElement.FontName);
                }
                //角度
                elementRoate.Text = selectedElement.rotateTransform.Angle.ToString();
                //条码高度
                if (selectedElement.LabelTemplateElement.type== ElementType.barCode)
                {
                    barCodeHeight.Text = selectedElement.BarCodeHeight.ToString();
                }
            }
            else
            {
                //坐标
                txtX.Text = "";
                txtY.Text = "";
                //字体大小
                fontSizeComb.SelectedIndex = -1;
                //加粗字体
                fontWeightComb.SelectedIndex = -1;
                //字体
                comboFontName.SelectedIndex = -1;
                //角度
                elementRoate.Text = "";
                //条码高度
                barCodeHeight.Text = "";
            }
            
            bool isAnySelectedElement = _selectedElements.IsNotNullAndEmpty();
            txtX.IsEnabled = isAnySelectedElement;
            txtY.IsEnabled = isAnySelectedElement;
            elementRoate.IsEnabled = isAnySelectedElement;
            //字体大小
            bool isFontAvailable = IsFontAvailable;
            fontSizeComb.IsEnabled = isFontAvailable;
            fontWeightComb.IsEnabled = isFontAvailable;
            comboFontName.IsEnabled = isFontAvailable;
            barCodeHeight.IsEnabled = IsBarcodeHeightAvailable;
        }

        /// <summary>
        /// The checkbox tag is the template element itself. Ticking overwrites its properties from
        /// the view model's default element for that key, when one exists, and then draws it.
        /// Unticking removes the first canvas element with that key.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            LabelTemplateElement sentElement = cb.Tag as LabelTemplateElement;
            var key = sentElement.Key;
            if (cb.IsChecked.Value)
            {
                var element = ViewModel.GetDefaulTempalteElement(key);
                if (element != null)
                {
                    element.CopyPropertiesTo(sentElement);
                }
                AddLabelElement(sentElement);
            }
            else
            {
                RemoveLabelElementByKey(key);
            }
        }

        /// <summary>
        /// 添加自定义文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCustomText_Click(object sender, RoutedEventArgs e)
        {
            // Each click adds another special-text element. All of them share the SepcialText key.
            var element = new LabelTemplateElement(){Key = EnumLabelTemplateElement.SepcialText, type = ElementType.specialText};
            AddLabelElement(element);
        }

        private void AddLabelElement(LabelTemplateElement templateElement, bool isLoadHistory = false, int canvasWidth = 0,int canvasHeight=0)
        {
            // A canvas size of 0 means "use the work area". The height comes from ActualHeight
            // once layout has run, and from the set Height before that.
            double canvasHei = canvasHeight == 0 ? GetCanvasHeight() : canvasHeight;
            int paperHeight = ViewModel.CurLabelTemplateMode.Height;
            // Same ratio as the preview: canvas pixels per template dot, 0 without a DotWidth.
            double canvasWid = canvasWidth == 0 ? workArea.Width : canvasWidth;
            // Example: a work area 370 pixels wide and a DotWidth of 740 give 0.5 canvas pixels
            // per dot.
            int dotWidth = ViewModel.CurLabelTemplateMode.DotWidth;
            LabelElement labelElement = LabelPreviewHelper.AddLabelElementToCanvas(
                    canvas,
                    ViewModel.TemplateLabelType,
                    templateElement,
                    isLoadHistory,
                    canvasHei,
                    paperHeight,
                    dotWidth > 0 ? canvasWid / dotWidth : 0);
            labelElement.MouseLeftButtonDown += LabelElement_MouseLeftButtonDown;
            // Focus on the new element lets Canvas_KeyDown receive keys without a further click.
            labelElement.Focus();
        }

        private double GetCanvasHeight()
        {
            if (workArea.ActualHeight > 0)
            {
                return workArea.ActualHeight;
            }
            return workArea.Height;
        }
        /// <summary>
        /// A value of 0 from the height box falls back to 38.
        /// </summary>
        private int GetPaperHeight()
        {
            int paperHeight = txtHeight.Text.ToInt();
            if (paperHeight == 0)
            {
                paperHeight = 38;
            }
            return paperHeight;
        }

        /// <summary>
        /// 移除指定Key的LabelElement
        /// </summary>
        /// <param name="key"></param>
        private void RemoveLabelElementByKey(EnumLabelTemplateElement key)
        {
            // The loop stops at the first match, so at most one element is removed per call.
            for (int i = 0; i < canvas.Children.Count; i++)
            {

                var label = canvas.Children[i] as LabelElement;
                if (label != null)
                {
                    var element = label.LabelTemplateElement;
                    if (element.Key == key)
                    {
                        canvas.Children.Remove(label);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化选中的框框
        /// </summary>
        private void InitSelectRegion()
        {
            var dashList = new List<double> { 2, 2 };
            _selectedRegion = new Rectangle
            {
                StrokeDashArray = new DoubleCollection(dashList),
                StrokeThickness = 1,
                Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#434343")),
                RadiusX = 2,
                RadiusY = 2,
                Cursor = Cursors.SizeAll,
                //作用试图当SelectRegion接收鼠标事件而不触发画布背景的鼠标事件
#pragma warning disable 618
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01000000"))
#pragma warning restore 618
            };
            _selectedRegion.MouseLeftButtonDown += SelectedBoder_MouseLeftButtonDown;
            _selectedRegion.MouseMove += SelectedBoder_MouseMove;
            _selectedRegion.MouseLeftButtonUp += SelectedBoder_MouseLeftButtonUp;
            _selectedRegion.Visibility = Visibility.Collapsed;
        }

        private void SelectedBoder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnWorkAreaMouseLeftButtonUp(e);
        }

        /// <summary>
        /// While a drag started on the rectangle is running, the selection follows the pointer in
        /// increments. Leaving the canvas area ends the drag instead of moving.
        /// </summary>
        private void SelectedBoder_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isInMovingMode)
            {
                Point currentPoint = e.GetPosition(canvas);
                if (currentPoint.X < 0 || currentPoint.X > _maxX
                    || currentPoint.Y < 0 || currentPoint.Y > _maxY)
                {
                    //不结束拖拽所有元素会被选中区域覆盖
                    EndMovingMode();
                    return;
                }
                MoveSelectedElementsOnMouseMove(currentPoint);
                _downPoint = currentPoint;
            }
            e.Handled = true;
        }

        /// <summary>
        /// A press on the rectangle enters moving mode without changing the selection. Marking the
        /// event handled keeps WorkArea_MouseLeftButtonDown from clearing that selection.
        /// </summary>
        private void SelectedBoder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isInMovingMode = true;
            _downPoint = e.GetPosition(canvas);
            e.Handled = true;
        }

        #region 对齐与缩放
        /// <summary>
        /// Moves every selected element to the smallest left edge. Alignment sets positions
        /// directly, without the bounds check that moves use.
        /// </summary>
        private void leftAlign_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnElementSelected(() =>
            {
                double left = _selectedElements.Min(o => Canvas.GetLeft(o));
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetLeft(element, left);
                }
            });
        }

        /// <summary>
        /// Uses each element's Width property. For example, elements at left 10 (width 50) and left
        /// 40 (width 30) give a right edge of 70, so their new lefts are 20 and 40.
        /// </summary>
        private void rightAlign_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnElementSelected(() =>
            {
                double right = _selectedElements.Max(o => Canvas.GetLeft(o) + o.Width);
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetLeft(element, right - element.Width);
                }
            });
        }

        private void topAlogn_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnElementSelected(() =>
            {
                double top = _selectedElements.Min(o => Canvas.GetTop(o));
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetTop(element, top);
                }
            });
        }

        /// <summary>
        /// Bottom alignment uses each element's Height property in the same way that right
        /// alignment uses Width.
        /// </summary>
        private void bottomAlign_Click(object sender, RoutedEventArgs e)
        {
            ExecuteOnElementSelected(() =>
            {
                double bottom = _selectedElements.Max(o => Canvas.GetTop(o) + o.Height);
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetTop(element, bottom - element.Height);
                }
            });
        }

        /// <summary>
        /// With an empty selection a toast is shown, unless the message is empty, and the action is
        /// skipped.
        /// </summary>
        private void ExecuteOnElementSelected(Action action, string message = "请选中标签内容后再操作")
        {
            if (_selectedElements.IsNullOrEmpty())
            {
                if (message.IsNotNullAndEmpty())
                {
                    Toast.Show(message);
                }
                return;
            }
            action();
        }

        /// <summary>
        /// The step buttons nudge by one pixel and then focus bordX or bordY, whose focus handlers
        /// change the border colour.
        /// </summary>
        private void btbXPlus_Click(object sender, RoutedEventArgs e)
        {
            MoveSelectedElementsRight();
            this.bordX.Focus();
        }

        private void btnXReduce_Click(object sender, RoutedEventArgs e)
        {
            MoveSelectedElementsLeft();
            this.bordX.Focus();
        }

        private void btnYPlus_Click(object sender, RoutedEventArgs e)
        {
            MoveSelectedElementsDown();
            this.bordY.Focus();
        }

        private void btnYReduce_Click(object sender, RoutedEventArgs e)
        {
            MoveSelectedElementsUp();
            this.bordY.Focus();
        }

        /// <summary>
        /// Steps are in canvas pixels. An axis with a step of 0 keeps its current coordinate.
        /// </summary>
        private void MoveSelectedElementsStepByStep(int xStep, int yStep)
        {
            MoveSelectedElements(element =>
            {
                double newX = xStep == 0 ? Canvas.GetLeft(element) : Canvas.GetLeft(element) + xStep;
                double newY = yStep == 0 ? Canvas.GetTop(element) : Canvas.GetTop(element) + yStep;
                return new Point(newX, newY);
            });
        }
        private void MoveSelectedElementsUp()
        {
            MoveSelectedElementsStepByStep(0, -1);
        }
        private void MoveSelectedElementsDown()
        {
            MoveSelectedElementsStepByStep(0, 1);
        }
        private void MoveSelectedElementsLeft()
        {
            MoveSelectedElementsStepByStep(-1, 0);
        }
        private void MoveSelectedElementsRight()
        {
            MoveSelectedElementsStepByStep(1, 0);
        }
        #endregion

        /// <summary>
        /// The selected item has "px" stripped before parsing, so "12px" becomes 12. int.Parse
        /// throws on text that is not numeric after stripping.
        /// </summary>
        private void fontSizeComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_selectedElements.Count > 0 && fontSizeComb.SelectedItem != null)
            {
                string fontSize = fontSizeComb.SelectedItem.ToString().Replace("px", "");
                foreach (LabelElement element in _selectedElements)
                {
                    int size = int.Parse(fontSize);
                    element.SetFontSize(size);
                }
            }
        }

        /// <summary>
        /// 获取画布的宽度
        /// </summary>
        private double GetCanvasWidth()
        {
            if (workArea.ActualWidth > 0)
            {
                return workArea.ActualWidth;
            }
            return workArea.Width;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_selectedElements.Count > 0 && fontWeightComb.SelectedItem != null)
            {
                var str = fontWeightComb.SelectedItem.ToString();
                foreach (var element in _selectedElements)
                {
                    element.SetFontWeight(str);
                }
            }
        }

        private void comboFontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_selectedElements.Count > 0 && comboFontName.SelectedItem != null)
            {
                var str = comboFontName.SelectedItem.ToString();
                foreach (var element in _selectedElements)
                {
                    element.SetFontName(str);
                }
            }
        }

        /// <summary>
        /// The chosen image is drawn as the canvas background, sized to the view model's border
        /// size, and its path is recorded for saving.
        /// </summary>
        private void upLoadImage_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Title = "请选择背景图片",
                Filter = "图片文件(*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.png;*.jpeg;*.bmp"
            };
            if (ofd.ShowDialog()==true)
            {
                AddBackground(ofd.FileName);
                _backgroundPath = ofd.FileName;
            }
        }
        private void AddBackground(string path)
        {
            LabelPreviewHelper.AddBackgroundInternal(canvas,path,ViewModel.BorderWidth, ViewModel.BorderHeight);
            _backgroundPath = path;
        }

        /// <summary>
        /// A transparent brush is not an ImageBrush, so a later SaveTemplate stores an empty
        /// background path.
        /// </summary>
        private void deletImage_Click(object sender, RoutedEventArgs e)
        {
            canvas.Background = new SolidColorBrush(Colors.Transparent);
            _backgroundPath = "";
        }

        /// <summary>
        /// On Enter, rotates the first canvas child when it is an Image, turning it about its
        /// centre. Text that does not parse gives 0 degrees. The image's RenderTransform must be a
        /// RotateTransform.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (canvas.Children.Count > 0 && canvas.Children[0] is Image img)
                {
                    RotateTransform rotateTransform = img.RenderTransform as RotateTransform;
                    double.TryParse((sender as TextBox).Text, out double angle);
                    rotateTransform.Angle = angle;
                    rotateTransform.CenterX = img.Width / 2;
                    rotateTransform.CenterY = img.Height / 2;
                }
            }
        }

        /// <summary>
        /// SaveTemplate throws when the canvas is empty, so the success toast appears only after a
        /// save that completed.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveTemplate();
            Toast.ShowLegacy("保存成功");
        }

        /// <summary>
        /// Each label element's template data is updated in place. The position is rounded, the
        /// width and height are truncated, and special-text content is taken from the current text.
        /// The middle text is "" for label type index 0 and ":" otherwise, and font settings are
        /// copied from the element.
        /// </summary>
        private void SaveTemplate()
        {
            var viewModel = DataContext as LabelTemplateSetViewModel;

            if (canvas.Children.Count == 0)
            {
                throw new ServiceException("请在标签中至少添加一项内容");
            }

            var elementList = new List<LabelTemplateElement>();

            foreach (var item in canvas.Children)
            {
                LabelElement child = item as LabelElement;
                if (child != null)
                {
                    var left = (int)Math.Round(Canvas.GetLeft(child));
                    var centreLink = (int)(left + child.ActualWidth / 2);
                    // An element whose horizontal centre lies within 10 pixels of the canvas
                    // centre is marked as centred; this code never sets it back. For example, on a
                    // 370-pixel canvas (centre 185), left 140 and width 90 give centre 185, so the
                    // element is centred.
                    if (centreLink < canvas.ActualWidth / 2 + 10 && centreLink > canvas.ActualWidth / 2 - 10)
                    {
                        child.LabelTemplateElement.AlignStyle = AlignStyle.center;
                    }
                    child.LabelTemplateElement.X = left;
                    child.LabelTemplateElement.Y = (int)Math.Round(Canvas.GetTop(child));
                    if (child.LabelTemplateElement.type == ElementType.specialText)
                    {
                        child.LabelTemplateElement.Content = child.Text;
                    }
                    child.LabelTemplateElement.Width = (int)child.ActualWidth;
                    child.LabelTemplateElement.Height = (int)child.ActualHeight;
                    if (viewModel.SelectedLabelType.Index == 0)
                    {
                        child.LabelTemplateElement.MiddleText = "";
                    }
                    else
                    {
                        child.LabelTemplateElement.MiddleText = ":";
                    }

                    child.LabelTemplateElement.Fontsize = (int)child.FontSize;
                    child.LabelTemplateElement.FontWeight = child.strFontWeight;

                    child.LabelTemplateElement.FontName = child.FontName;
                    elementList.Add(child.LabelTemplateElement);
                }
            }

            // The background path is kept only when the background brush's type name is
            // ImageBrush.
            string bgPath = canvas.Background != null && (canvas.Background.GetType().Name == "ImageBrush") ? _backgroundPath : "";
            viewModel.Save(elementList, bgPath);
        }

        /// <summary>
        /// Saves first, so the test print uses the current layout. The "sent" toast appears at
        /// once, and a failure message from the print task is shown when the task completes with
        /// Item1 false.
        /// </summary>
        private void btnSaveTest_Click(object sender, RoutedEventArgs e)
        {
            SaveTemplate();
            var labelPrinter = this._labelPrinteService.GetUsingLabelPrinterModel();
            LabelTemplateSetViewModel viewModel = DataContext as LabelTemplateSetViewModel;
            var task = this._labelPrinteService.TestPrint(viewModel.CurLabelTemplateMode,labelPrinter);

            Toast.ShowLegacy("已向打印机发送了打印作业");
            task.ContinueWith((previousTask) =>
            {
                if (!previousTask.Result.Item1)
                {
                    Toast.Show(previousTask.Result.Item2);
                }

                return;
            });
        }

        /// <summary>
        /// On Enter, applies the typed height to the first barcode element on the canvas, whether
        /// or not it is selected. It scales with the paper height from the height box and the
        /// canvas height. Text that does not parse gives 0.
        /// </summary>
        private void barCodeHeight_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                foreach (var item in canvas.Children)
                {
                    LabelElement child = item as LabelElement;
                    if (child != null)
                    {
                        //条形码只能设置高度
                        if (child.LabelTemplateElement.type == ElementType.barCode)
                        {
                            int.TryParse(barCodeHeight.Text, out int value);
                            int paperHeight = GetPaperHeight();
                            double canvasHeight = GetCanvasHeight();
                            child.SetBarCodeHeight(value, paperHeight, canvasHeight);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The angle is parsed from the chosen ComboBoxItem's content and applied to every selected
        /// element.
        /// </summary>
        private void elementRoate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int angle = 0;
            if (elementRoate.SelectedItem != null)
            {
                int.TryParse((elementRoate.SelectedItem as ComboBoxItem).Content.ToString(), out angle);
                foreach (LabelElement element in _selectedElements)
                {
                    element.RoateTransform(angle);
                }
            }
        }

        /// <summary>
        /// The chosen picture is added at (0,0) under the Custom key with the file path as its
        /// content. LoadLabelElements ties that key to cbLogo.
        /// </summary>
        private void btnSelectedFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Title = "请选择图片",
                Filter = "图片文件(*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.png;*.jpeg;*.bmp"
            };
            if (ofd.ShowDialog() == true)
            {
                var item = new LabelTemplateElement
                {
                    Key = EnumLabelTemplateElement.Custom,
                    X = 0,
                    Y = 0,
                    type = ElementType.image,
                    Content = ofd.FileName
                };
                AddLabelElement(item);
            }
        }

        /// <summary>
        /// Enter or Tab resizes the work area from both size boxes. A value that does not parse
        /// becomes 0, which AdjustWorkAreaSize turns into its default.
        /// </summary>
        private void txtWidth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                int.TryParse(txtWidth.Text, out int width);
                int.TryParse(txtHeight.Text, out int height);
                AdjustWorkAreaSize(width, height);
            }
        }

        private void txtHeight_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                int.TryParse(txtWidth.Text, out int width);
                int.TryParse(txtHeight.Text, out int height);
                AdjustWorkAreaSize(width, height);
            }
        }
        #region 缩放
        /// <summary>
        /// Records the canvas size as whole-pixel move bounds. border_SizeChanged calls it, so the
        /// bounds follow every layout size change.
        /// </summary>
        private void SetScaleValue()
        {
            _maxX = canvas.ActualWidth.ToInt();
            _maxY = canvas.ActualHeight.ToInt();
        }
        #endregion
        private void newBtn_Click(object sender, RoutedEventArgs e)
        {
            InitNew();
        }

        /// <summary>
        /// Clears the canvas and background, clears the history selection and switches the view
        /// model to add mode with a blank name.
        /// </summary>
        private void InitNew()
        {
            canvas.Children.Clear();
            canvas.Background = new SolidColorBrush(Colors.Transparent);
            historyTemplate.SelectedIndex = -1;
            ViewModel.IsAddMode = true;
            txtName.Text = "";
        }
        private void btnDelet_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DeletTemplate();
        }

        /// <summary>
        /// Returns early while a drag is running, when positions are driven by the mouse. Otherwise
        /// a number that parses becomes the left edge of every selected element, and the shown
        /// rectangle is placed 2 pixels left of the typed value.
        /// </summary>
        private void txtX_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isInMovingMode)
            {
                return;
            }
            if (double.TryParse(txtX.Text, out double left))
            {
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetLeft(element, left);
                }
            }
            if (canvas.Children.Contains(_selectedRegion))
            {
                Canvas.SetLeft(_selectedRegion, left - 2);
            }
        }

        /// <summary>
        /// Same as the X handler, for the top edge.
        /// </summary>
        private void txtY_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isInMovingMode)
            {
                return;
            }
            if (double.TryParse(txtY.Text, out double top))
            {
                foreach (LabelElement element in _selectedElements)
                {
                    Canvas.SetTop(element, top);
                }
            }
            if (canvas.Children.Contains(_selectedRegion))
            {
                Canvas.SetTop(_selectedRegion, top - 2);
            }
        }

        private void scaleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetScaleValue();
        }

        /// <summary>
        /// Asks the view model to load the templates of the chosen type. When it reports none,
        /// ShowCurrentTemplate draws the current or default template.
        /// </summary>
        private void labelTypeCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            LabelTemplateSetViewModel viewModel = DataContext as LabelTemplateSetViewModel;
            QueryReportModel reportModel = labelTypeCombox.SelectedItem as QueryReportModel;
            if (reportModel != null)
            {
                var hasLabelTemplateById = viewModel.LoadLabelTemplatesByType((LabelType)reportModel.Index);
                if (!hasLabelTemplateById)
                {
                    ShowCurrentTemplate();
                }
            }
        }

        /// <summary>
        /// Picking a saved template switches to edit mode and redraws the canvas from it.
        /// </summary>
        private void historyTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.IsAddMode = false;
            ShowCurrentTemplate();
        }

        /// <summary>
        /// 显示当前选择的模板
        /// </summary>
        private void ShowCurrentTemplate()
        {
            var template = ViewModel.CurLabelTemplateMode;

            if (template == null)
            {
                //如果没有已保存的模板，初始化选中内容
                template = ViewModel.GetDefaultTemplate();
                ViewModel.CurLabelTemplateMode = template;
            }

            canvas.Children.Clear();
            canvas.Background = new SolidColorBrush(Colors.Transparent);
            //显示当前画布的实际尺寸，解决编辑模式下项目会向空白处要多出范围的问题
            var canvasSize = AdjustWorkAreaSize(template.Width, template.Height);
            txtWidth.Text = template.Width.ToString();
            txtHeight.Text = template.Height.ToString();
            if (template.Width > 0)
            {
                scaleSlider.Value = 100d / template.Width;
            }

            // 标签名称
            ViewModel.LabelName = template != null ? template.LabelTemplateName : "";

            var templateLabelItemList = ViewModel.GetLabelTemplateElements();

            LoadLabelElements(template, templateLabelItemList, canvasSize.Item1, canvasSize.Item2);

            AddBackground(template.ImgPath);

            ShowSelectedElementsInfo();
        }

        /// <summary>
        /// Rebuilds one checkbox per element in templateElements. An element whose key appears in
        /// the template's contents (special text excluded) is ticked and takes the stored content
        /// and style. Any other element is reset from the view model's defaults. ToDictionary
        /// throws on duplicate keys. A null list returns at once and leaves the canvas unchanged.
        /// </summary>
        private void LoadLabelElements(LabelTemplateModel labelTemplate, List<LabelTemplateElement> templateElements, int canvasWidth,int canvasHeight )
        {
            if (templateElements == null)
            {
                return;
            }

            gridContent.Children.Clear();

            canvas.Children.Clear();
            canvas.Background = new SolidColorBrush(Colors.Transparent);

            _labelElementDictionary.Clear();
            Dictionary<EnumLabelTemplateElement, LabelTemplateElement> dictionary;

            if (labelTemplate != null && labelTemplate.LabelContents != null)
            {
                dictionary = labelTemplate.LabelContents.FindAll(o => o.Key != EnumLabelTemplateElement.SepcialText).ToDictionary(o => o.Key, o => o);
            }
            else
            {
                dictionary = new Dictionary<EnumLabelTemplateElement, LabelTemplateElement>();
            }

            foreach (var item in templateElements)
            {
                bool isSelected = dictionary.ContainsKey(item.Key);
                item.IsChecked = isSelected;
                if (isSelected)
                {
                    var element = dictionary[item.Key];
                    item.Content = element.Content;
                    item.BarCodeHeight = element.BarCodeHeight;
                    item.ImgPath = element.ImgPath;
                    item.Fontsize = element.Fontsize;
                    item.FontWeight = element.FontWeight;
                    item.FontName = element.FontName;
                    item.Angle = element.Angle;
                }
                else
                {
                    var element = ViewModel.GetDefaulTempalteElement(item.Key);
                    if (element != null)
                    {
                        element.CopyPropertiesTo(item);
                    }
                }
                var cb = new CheckBox
                {
                    Template = (ControlTemplate)FindResource("MiveDorCheckBoxTemplate1"),
                    IsChecked = item.IsChecked,
                    Tag = item,
                    Content = item.Text,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(0, 14, 0, 0),
                    Focusable = false,
                };
                cb.Click += CheckBox_Click;
                _labelElementDictionary[item.Key] = cb;
                gridContent.Children.Add(cb);
            }
            // cbLogo reflects whether the template holds a Custom element and is registered under
            // that key so RemoveElement can untick it.
            if (dictionary.ContainsKey(EnumLabelTemplateElement.Custom))
            {
                cbLogo.IsChecked = true;
            }
            else
            {
                cbLogo.IsChecked = false;
            }
            _labelElementDictionary[EnumLabelTemplateElement.Custom] = cbLogo;

            ShowLabelElements(labelTemplate, labelTemplate.LabelContents, canvasWidth, canvasHeight);
        }

        /// <summary>
        /// Every stored element, special text included, is converted to the current canvas size
        /// when needed and then added in history mode. SetFormatLatest runs only when the list is
        /// not empty.
        /// </summary>
        private void ShowLabelElements(LabelTemplateModel labelTemplate,List<LabelTemplateElement> selecteList,int canvasWidth,int canvasHeight)
        {
            if (selecteList.IsNullOrEmpty())
            {
                return;
            }
            // 按需将元素坐标变换到当前画布尺寸，再进行显示
            foreach (var selecteItem in selecteList)
            {
                LabelPreviewHelper.ConvertToNewCoordinateOnDemand(labelTemplate,selecteItem, canvasWidth, canvasHeight);
                AddLabelElement(selecteItem, true, canvasWidth,canvasHeight);
            }
            LabelPreviewHelper.SetFormatLatest(labelTemplate);
        }

        /// <summary>
        /// Unticking removes the first Custom element. Ticking adds nothing here, since pictures
        /// are added through the file picker.
        /// </summary>
        private void cbLogo_Click(object sender, RoutedEventArgs e)
        {
            if (cbLogo.IsChecked != true)
            {
                RemoveLabelElementByKey(EnumLabelTemplateElement.Custom);
            }
        }

        private void paperMediaCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //切换纸张类型时，若行距仍为另一种纸张的默认值，则改为当前纸张的默认行距
            var paperMedia = ((ComboBox)sender).SelectedItem as EnumMetaAttribute;
            if (paperMedia == null)
            {
                return;
            }
            var mediaType= (LabelPaperMedia)paperMedia.Value;
            int rowSpacing = txtRowSpacing.Text.ToInt();
            // Example: switching to gap paper while the spacing is still 3 sets it to 0, while a
            // spacing of 5 is left as it is.
            if (mediaType == LabelPaperMedia.间隙式纸 && rowSpacing == DefaultMarkSpacing)
            {
                txtRowSpacing.Text = DefaultGapSpacing.ToString();
            }
            else if (mediaType == LabelPaperMedia.黑标式纸 && rowSpacing == DefaultGapSpacing)
            {
                txtRowSpacing.Text = DefaultMarkSpacing.ToString();
            }
        }

        /// <summary>
        /// Reads one LabelTemplateModel from a JSON file. An empty result or an existing template
        /// name shows a toast and stops. Otherwise the import gets a new id from IdWorker and is
        /// appended to all templates. The visible list is refiltered to the imported type, the
        /// whole list is written to LabelTemplatePath, and the import becomes current. Errors are
        /// logged and rethrown as ServiceException.
        /// </summary>
        private void importTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var dialog = new System.Windows.Forms.OpenFileDialog())
                {

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //注意：这里包含的是完整路径

                        string strFileName = dialog.FileName.ToString();

                        if (System.IO.File.Exists(strFileName))
                        {
                            var jsonStr = FileUtil.ReadText(strFileName);
                            var labelTemplates = JsonConvert.DeserializeObject<LabelTemplateModel>(jsonStr);
                            if (labelTemplates == null)
                            {
                                Toast.Show("导入内容有误！请确认", MessageBoxImage.None);
                                return;
                            }
                            if (ViewModel != null && ViewModel._allLabelTemplates != null)
                            {
                                //已有相同标签名称，提示并取消
                                if (this.ViewModel._allLabelTemplates.FirstOrDefault(o => o.LabelTemplateName == labelTemplates.LabelTemplateName) != null)
                                {
                                    Toast.Show("当前模板名称已存在，请确认!", MessageBoxImage.None);
                                    return;
                                }
                                labelTemplates.LabelId = IdWorker.Instance.nextId();
                                this.ViewModel._allLabelTemplates.Add(labelTemplates);

                                ViewModel.LabelTemplates = new System.Collections.ObjectModel.ObservableCollection<LabelTemplateModel>( ViewModel._allLabelTemplates.FindAll(o => o.LabelType == labelTemplates.LabelType));
                                
                                FileUtil.SaveText(LabelPrinteService.LabelTemplatePath, JsonConvert.SerializeObject(ViewModel._allLabelTemplates));
                                ViewModel.CurLabelTemplateMode = labelTemplates;
                                Toast.Show("导入成功!", MessageBoxImage.None);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "导入标签模板失败");
                throw new ServiceException("导入失败：" + ex.GetFriendlyMessage());
            }
        }

        /// <summary>
        /// Writes the current template as JSON to the chosen path. AddExtension is false, so the
        /// file name is used exactly as typed.
        /// </summary>
        private void exportTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
                {
                    Filter = "|*.json",
                    AddExtension = false
                };
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var filePath = saveFileDialog.FileName.ToString(); //包含文件名
                    if (ViewModel != null && ViewModel.CurLabelTemplateMode != null)
                    {
                        FileUtil.SaveText(filePath, JsonConvert.SerializeObject(ViewModel.CurLabelTemplateMode));
                        Toast.Show("导出成功!", MessageBoxImage.None);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "导出标签模板失败");
                throw new ServiceException("导出失败！" + ex.GetFriendlyMessage());
            }
        }

        /// <summary>
        /// Focus colours for the X step box border. The Y box uses the same pair below.
        /// </summary>
        private void bordX_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bordX.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF157CF6"));
        }

        private void bordX_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bordX.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD0D9E8"));
        }

        private void bordY_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bordY.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF157CF6"));
        }

        private void bordY_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bordY.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD0D9E8"));
        }
    }
}
