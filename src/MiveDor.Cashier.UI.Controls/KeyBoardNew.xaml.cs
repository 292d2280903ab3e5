/*
 * A draggable full on-screen keyboard placed on the host Canvas passed to its constructor. When it
 * loads, it positions itself near the bottom-right of the main view using the static MainViewWidth
 * and MainViewHeight fields, which must be set beforehand, and turns Caps Lock on if it is off.
 * Buttons tagged keyValue send the virtual-key code held in their TabIndex through keybd_event,
 * and delete, Caps Lock and Enter send fixed codes. Numeric and clear buttons pass their Content
 * to CustomKeyboardHelper.HandleInput. The left and top fields hold the current position and are
 * shared by the initial placement and the drag handlers.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.UI.Resource.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class KeyBoardNew : UserControl
    {
        /// <summary>
        /// 主布局宽度
        /// </summary>
        public static double MainViewWidth;

        /// <summary>
        /// 主布局高度
        /// </summary>
        public static double MainViewHeight;

        /// <summary>
        /// 主布局偏移量Left
        /// </summary>
        public static double MainViewLeft;

        /// <summary>
        /// 主布局偏移量Top
        /// </summary>
        public static double MainViewTop;

        /// <summary>
        /// This is the host canvas. When it is null, dragging is disabled, and closing only raises
        /// OnClosed.
        /// </summary>
        private Canvas _canvas;
        private const int KEYEVENTF_KEYDOWN = 0x0000;        //键位按下
        private const int KEYEVENTF_KEYUP = 0x0002;      //键位抬起
        #region 鼠标准星位置变量

        //记录鼠标按下的起始点
        private Point startPoint = new Point();

        //记录按钮的拖动状态
        private bool mouseDown;

        #endregion

        #region 委托事件

        public event Action OnClosed;
        public event Action OnEnter;

        #endregion

        /// <summary>
        /// The value -1 marks the keyboard as not yet placed; SetLocation computes a default only
        /// while left is -1, so a position set before loading, or one left by an earlier drag, is
        /// kept.
        /// </summary>
        public double left = -1;
        public double top = -1;

        public KeyBoardNew(Canvas canvas)
        {
            InitializeComponent();
            _canvas = canvas;
            // Placement waits for Loaded because SetLocation reads ActualWidth and ActualHeight,
            // which are 0 before layout.
            this.Loaded += KeyBoardNew_Loaded;
        }

        private void KeyBoardNew_Loaded(object sender, RoutedEventArgs e)
        {
            SetLocation();
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);

            // IsKeyPressed returns true when Caps Lock is toggled on or held down, so the toggle
            // is sent only when it is off, leaving uppercase input active after loading.
            if (!KeyBoard_Event.IsKeyPressed(VirtualKeyStates.VK_CAPITAL))
            {
                //按下大小写键
                KeyBoard_Event.keybd_event((byte)VirtualKeyStates.VK_CAPITAL, 0, KEYEVENTF_KEYDOWN, 0);
                //抬起大小写键
                KeyBoard_Event.keybd_event((byte)VirtualKeyStates.VK_CAPITAL, 0, KEYEVENTF_KEYUP, 0);
            }
        }

        //计算默认坐标
        /// <summary>
        /// 设置坐标位置
        /// </summary>
        public void SetLocation()
        {
            if (left == -1)
            {
                // Example: with MainViewWidth 1920, MainViewHeight 1080 and a keyboard of 900 by
                // 300, left = 1920 - 900 - 10 = 1010 and top = 1080 - 300 - 160 = 620.
                left = MainViewWidth - this.ActualWidth - 10;
                top = MainViewHeight - this.ActualHeight - 160;
            }
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender">按键按钮</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                // The Tag names the action; unknown tags do nothing, and a button without a Tag
                // throws on ToString.
                switch (button.Tag.ToString())
                {
                    case "keyValue"://btn.Tag = keyValue
                        // TabIndex is used here to carry the virtual-key code and is cast to a
                        // byte, so only values 0 to 255 survive unchanged.
                        KeyBoardEvent(button.TabIndex);
                        break;
                    case "close":
                        CloseKeyBoard();
                        break;
                    case "delete":
                        Delete();
                        break;
                    case "CapLock":
                    case "CapUnLock":
                        NavChangeCapsLock(button);
                        break;
                    case "enter":
                        Enter();
                        break;
                    case "numValue":
                    case "clearValue":
                        // Numeric and clear buttons send their visible Content, not their Tag, to
                        // the helper.
                        NumKeyBoardEvent(sender, e);
                        break;
                }
            }
        }

        private void NumKeyBoardEvent(object sender, RoutedEventArgs e)
        {
            CustomKeyboardHelper.HandleInput((sender as Button).Content.ToString());




        }
        private void KeyBoardEvent(int value)
        {
            KeyBoard_Event.keybd_event((byte)value, 0, KEYEVENTF_KEYDOWN, 0);
            KeyBoard_Event.keybd_event((byte)value, 0, KEYEVENTF_KEYUP, 0);
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        private void CloseKeyBoard()
        {
            var window = Window.GetWindow(this);
            if (window != null && _canvas != null)
            {
                // This removes every child of the canvas, not only this keyboard; OnClosed is
                // raised afterwards even when the window or canvas is missing.
                _canvas.Children.Clear();
            }

            OnClosed?.Invoke();
        }

        /// <summary>
        /// 退格删除
        /// </summary>
        private void Delete()
        {
            //按下退格键
            KeyBoard_Event.keybd_event(8, 0, KEYEVENTF_KEYDOWN, 0);
            //抬起退格键
            KeyBoard_Event.keybd_event(8, 0, KEYEVENTF_KEYUP, 0);
        }

        /// <summary>
        /// 切换大小写
        /// </summary>
        /// <param name="button"></param>
        private void NavChangeCapsLock(Button button)
        {
            //按下大小写键
            KeyBoard_Event.keybd_event(0x14, 0, KEYEVENTF_KEYDOWN, 0);
            //抬起大小写键
            KeyBoard_Event.keybd_event(0x14, 0, KEYEVENTF_KEYUP, 0);
            bool capslockstat = false;
            // A label reading 大写 before the toggle means lowercase was showing, so the keys switch
            // to uppercase and the label then offers the opposite mode, with the Tag recording the
            // new state.
            if (button.Content.ToString() == "大写")
            {
                button.Content = "小写";
                button.Tag = "CapLock";
                capslockstat = true;
            }
            else
            {
                button.Content = "大写";
                button.Tag = "CapUnLock";
                capslockstat = false;
            }
            // Only StackPanels named sp1 to sp3 are scanned, and within them only direct Button
            // children tagged keyValue have their Content case changed.
            for (int i = 1; i < 4; i++)//遍历所有按键
            {
                var sp = this.FindName(string.Format("sp{0}", i)) as StackPanel;
                if (sp != null)
                {
                    foreach (var s in sp.Children)
                    {
                        var bton = s as Button;
                        if (bton != null && bton.Tag.ToString() == "keyValue")
                        {
                            if (capslockstat)
                            {
                                bton.Content = bton.Content.ToString().ToUpper();
                            }
                            else
                            {
                                bton.Content = bton.Content.ToString().ToLower();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回车确认
        /// </summary>
        private void Enter()
        {
            //按下回车键
            KeyBoard_Event.keybd_event(13, 0, KEYEVENTF_KEYDOWN, 0);
            //抬起回车键
            KeyBoard_Event.keybd_event(13, 0, KEYEVENTF_KEYUP, 0);
            // OnEnter is raised in addition to the simulated keystroke, not instead of it.
            OnEnter?.Invoke();
        }

        #region 鼠标事件

        /// <summary>
        /// 鼠标按键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void abcBorder_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_canvas != null)
            {
                // Capturing the mouse keeps MouseMove events arriving when a fast drag carries the
                // pointer off the border.
                mouseDown = true;
                (sender as UIElement)?.CaptureMouse();
                // The point is measured in canvas coordinates so the offsets apply directly to
                // Canvas.Left and Canvas.Top.
                startPoint = e.GetPosition(_canvas);
            }
        }

        /// <summary>
        /// 鼠标按键偏移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void abcBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (_canvas != null && mouseDown)
            {
                Point point = e.GetPosition(_canvas);
                // Only the change since the previous event is applied; for example, moving from
                // (100,50) to (112,47) shifts the keyboard 12 right and 3 up.
                double offX = point.X - startPoint.X;
                double offY = point.Y - startPoint.Y;

                left += offX;
                top += offY;

                if (left < 0)
                {
                    left = 0;
                }

                // The clamps keep the whole keyboard inside the canvas; if the keyboard is wider
                // than the canvas, this bound is negative and overrides the zero check above.
                if (left > _canvas.ActualWidth - this.ActualWidth)
                {
                    left = _canvas.ActualWidth - this.ActualWidth;
                }

                if (top < 0)
                {
                    top = 0;
                }

                if (top > _canvas.ActualHeight - this.ActualHeight)
                {
                    top = _canvas.ActualHeight - this.ActualHeight;
                }


                Canvas.SetLeft(this, left);
                Canvas.SetTop(this, top);

                // The current point becomes the new start so the next move is measured from here.
                startPoint = point;
            }
        }

        /// <summary>
        /// 鼠标按键抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void abcBorder_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This is the only place the drag flag is cleared, so releasing the button ends the
            // drag.
            mouseDown = false;
            (sender as UIElement)?.ReleaseMouseCapture();
        }
        #endregion
    }
}
