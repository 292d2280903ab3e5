/*
 * Popup that can close on any key or left click, be dragged by the mouse, and put focus back where
 * it was before opening. When it opens, it records the focused element and, with AnyKeyClose,
 * focuses a hidden text box so key presses reach it. When it closes, it restores that focus and
 * runs ClosedAction. Raising ClosePopup anywhere inside it also closes it. Dragging is set up once
 * at Loaded when AllowMove is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// XPopup.xaml 的交互逻辑
    /// </summary>
    public partial class XPopup : Popup
    {
        /// <summary>
        /// Bubbling event; the constructor handles it by closing, so content placed in the popup
        /// can close it by raising this event.
        /// </summary>
        public static readonly RoutedEvent ClosePopupEvent = EventManager.RegisterRoutedEvent("ClosePopupEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(XPopup));
        /// <summary>
        /// Backs AllowMove; it is only read at Loaded, so changing it later does not turn dragging
        /// on.
        /// </summary>
        public static readonly DependencyProperty CanMoveProperty = DependencyProperty.Register("CanMove", typeof(bool), typeof(XPopup), new PropertyMetadata(false));

        private Thumb _thumb = default;
        /// <summary>
        /// Element that had keyboard focus when the popup opened; focus is given back to it on
        /// close.
        /// </summary>
        private IInputElement _lastFocusedElement;

        public XPopup()
        {
            InitializeComponent();
            Loaded += XPopup_Loaded;
            Opened += XPopup_Opened;
            Closed += XPopup_Closed;
            // Any key pressed while focus is inside the popup closes it when AnyKeyClose is set.
            PreviewKeyDown += XPopup_PreviewKeyDown;
            // Catches keys at the hidden text box that gets focus on open, so a key closes the
            // popup when AnyKeyClose is set.
            HiddenTextBox.PreviewKeyDown += HiddenTextBox_PreviewKeyDown;
            // With AnyKeyClose set, a left click on the popup closes it too.
            MouseLeftButtonDown += XPopup_MouseLeftButtonDown;
            ClosePopup += XPopup_ClosePopup;
        }

        private void XPopup_ClosePopup(object sender, RoutedEventArgs e)
        {
            CloseInternal();
        }

        public event RoutedEventHandler ClosePopup
        {
            add { AddHandler(ClosePopupEvent, value); }
            remove { RemoveHandler(ClosePopupEvent, value); }
        }

        /// <summary>
        /// 关闭弹窗
        /// </summary>
        public void Close()
        {
            CloseInternal();
        }

        /// <summary>
        /// 向内部画布添加元素
        /// </summary>
        /// <param name="element"></param>
        public void AppendElement(FrameworkElement element)
        {
            // Adds to the inner canvas; the element's position is up to the caller, for example
            // through Canvas attached properties.
            ContentCanvas.Children.Add(element);
        }

        private void XPopup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AnyKeyClose)
            {
                CloseInternal();
            }
        }

        private void HiddenTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (AnyKeyClose)
            {
                CloseInternal();
            }
        }

        private void CloseInternal()
        {
            // Setting IsOpen to false raises Closed, which restores focus and runs ClosedAction.
            IsOpen = false;
        }

        private void XPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (AnyKeyClose)
            {
                CloseInternal();
            }
        }

        private void XPopup_Closed(object sender, EventArgs e)
        {
            // Focus is restored before ClosedAction runs, so the action sees focus already back on
            // the earlier element.
            _lastFocusedElement?.Focus();
            ClosedAction?.Invoke();
        }

        private void XPopup_Opened(object sender, EventArgs e)
        {
            // Must be recorded before HiddenTextBox takes focus, or the popup's own box would be
            // stored instead.
            _lastFocusedElement = Keyboard.FocusedElement;
            if (AnyKeyClose)
            {
                HiddenTextBox.Focus();
            }
        }

        private void XPopup_Loaded(object sender, RoutedEventArgs e)
        {
            if (AllowMove)
            {
                SetMovable();
            }
        }

        /// <summary>
        /// 允许通过鼠标移动
        /// </summary>
        public bool AllowMove
        {
            get { return (bool)GetValue(CanMoveProperty); }
            set { SetValue(CanMoveProperty, value); }
        }

        /// <summary>
        /// 任意键结束
        /// </summary>
        public bool AnyKeyClose { get; set; } = false;

        /// <summary>
        /// Optional callback run after every close, whatever caused it.
        /// </summary>
        public Action ClosedAction;

        /// <summary>
        /// Adds a zero-sized Thumb and passes every mouse-down on the popup to it, which starts a
        /// thumb drag. Each DragDelta then adds its change to the popup's offsets. Calling this
        /// more than once would add another thumb and another set of handlers.
        /// </summary>
        private void SetMovable()
        {
            _thumb = new Thumb() { Width = 0, Height = 0 };
            ContentCanvas.Children.Add(_thumb);
            MouseDown += (sender2, e2) => { _thumb.RaiseEvent(e2); };
            _thumb.DragDelta += (sender2, e2) =>
            {
                HorizontalOffset += e2.HorizontalChange;
                VerticalOffset += e2.VerticalChange;
            };
        }
    }
}
