/*
 * A draggable on-screen keyboard placed on a host Canvas that turns button clicks into key events
 * through KeyBoard_Event. Each button's Tag picks its action. Letter keys carry their key code in
 * TabIndex, and other tags close, delete, switch case, swap the letter and number panels, or send
 * Enter. Position is kept in static left/top fields, so every instance shares it. The first load
 * computes a bottom-right spot from MainViewWidth/MainViewHeight, and later loads reuse wherever
 * the last drag left it. Dragging the letter panel's border moves the control and clamps it inside
 * the Canvas.
 */
using MiveDor.Cashier.Model.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// PosKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class PosKeyBoard : UserControl
    {
        public static double MainViewWidth;
        public static double MainViewHeight;
        public static double MainViewLeft;
        public static double MainViewTop;
        /// <summary>
        /// -1 means "no position yet" and makes SetLocation compute one. Because the field is
        /// static, any PosKeyBoard created afterwards opens at the last computed or dragged spot.
        /// </summary>
        public static double left = -1;
        public static double top = -1;
        private Canvas _canvas;
        private Point startPoint;
        public string CurrentStatus { get; set; }="abc";
        public PosKeyBoard(Canvas canvas)
        {
            InitializeComponent();
            _canvas = canvas;
            Loaded += PosKeyBoard_Loaded;
        }

        private void PosKeyBoard_Loaded(object sender, RoutedEventArgs e)
        {
            // SetLocation reads ActualWidth/ActualHeight, so it must run from Loaded, after
            // layout, not from the constructor.
            SetLocation();

            Canvas.SetLeft(this, left);

            Canvas.SetTop(this, top);

            // When Caps Lock is reported on, key code 20 is sent here and once more inside
            // NavChangeCapsLock. The caps button's label and letter cases are flipped to match.
            if (KeyBoard_Event.IsKeyPressed(VirtualKeyStates.VK_CAPITAL))
            {
                KeyBoard_Event.keybd_event(20, 0, 0, 0);
                KeyBoard_Event.keybd_event(20, 0, 2, 0);
                NavChangeCapsLock(this.caplockbtn);
            }
        }

        public void SetLocation()
        {
            if (left == -1)
            {
                // MainViewWidth/MainViewHeight must be set before the first load. Example: a
                // 1920×1080 view with a 1064×310 keyboard gives left 846 and top 708, which leaves
                // 10 units on the right and 62 at the bottom.
                left = MainViewWidth - this.ActualWidth - 10;
                top = MainViewHeight - this.ActualHeight - 62;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                switch (btn.Tag.ToString())
                {
                    case "keyValue":
                        // TabIndex doubles as the key code, and its low byte is what gets sent.
                        KeyBoardEvent(btn.TabIndex);
                        break;
                    case "close":
                        CloseKeyBoard();
                        break;
                    case "delete":
                        Delete();
                        break;
                    case "CapLock":
                    case "CapUnLock":
                        NavChangeCapsLock(btn);
                        break;
                    case "num":
                    case "abc":
                        NumKeyBoard(btn);
                        break;
                    case "enter":
                        Enter();
                        break;
                    default:
                        break;
                }
            }


        }

        private void KeyBoardEvent(int value)
        {
            KeyBoard_Event.keybd_event((byte)value, 0, 0, 0);
            KeyBoard_Event.keybd_event((byte)value, 0, 2, 0);
        }

        private void CloseKeyBoard()
        {

            if (Window.GetWindow(this) != null)
            {
                // Clears every child of the host Canvas, not only this keyboard. Nothing happens
                // if the control is not yet in a window.
                _canvas.Children.Clear();
            }
        }

        private void Delete()
        {
            KeyBoard_Event.keybd_event(8, 0, 0, 0);
            KeyBoard_Event.keybd_event(8, 0, 2, 0);
        }
        private void NavChangeCapsLock(Button button)
        {
            KeyBoard_Event.keybd_event(20, 0, 0, 0);
            KeyBoard_Event.keybd_event(20, 0, 2, 0);
            bool iscap = false;
            // The label is the source of truth. "大写" switches to upper case and becomes "小写", and
            // any other label switches back.
            if (button.Content.ToString() == "大写")
            {
                button.Content = "小写";
                button.Tag = "CapLock";
                iscap = true;
            }
            else
            {
                button.Content = "大写";
                button.Tag = "CapUnLock";
                iscap = false;
            }
            // Only buttons tagged "keyValue" inside StackPanels named sp1, sp2 and sp3 change
            // case, so "a" becomes "A". Letter keys placed anywhere else keep their case.
            for (int i = 1; i <= 3; i++)
            {
                var sp = FindName(string.Format("sp{0}", i)) as StackPanel;
                if (sp != null)
                {
                    foreach (var item in sp.Children)
                    {
                        Button btn = item as Button;
                        if (btn != null && btn.Tag.ToString() == "keyValue")
                        {
                            if (iscap)
                            {
                                btn.Content = btn.Content.ToString().ToUpper();
                            }
                            else
                            {
                                btn.Content = btn.Content.ToString().ToLower();
                            }
                        }
                    }
                }
            }


        }
        private void NumKeyBoard(Button button)
        {
            // Toggles between the letter panel (1064×310) and the number panel (404×377). The
            // stored left/top are not recalculated after the size changes.
            if (CurrentStatus == "abc")
            {
                numBorder.Visibility = Visibility.Visible;
                abcBorder.Visibility = Visibility.Collapsed;
                CurrentStatus = "num";
                this.Width = 404;
                this.Height = 377;
            }
            else
            {
                numBorder.Visibility = Visibility.Collapsed;
                abcBorder.Visibility = Visibility.Visible;
                CurrentStatus = "abc";
                this.Width = 1064;
                this.Height = 310;
            }
        }
        private void Enter()
        {
            KeyBoard_Event.keybd_event(13, 0, 0, 0);
            KeyBoard_Event.keybd_event(13, 0, 2, 0);
        }

        private void abcBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The start point is taken in Canvas coordinates so that MouseMove deltas line up with
            // Canvas.Left/Top.
            startPoint = e.GetPosition(_canvas);
        }

        private void abcBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPoint = e.GetPosition(_canvas);
                double deltaX = currentPoint.X - startPoint.X;
                double deltaY = currentPoint.Y - startPoint.Y;

                // The move is incremental. From a start of (100,50) to a pointer at (110,45), left
                // grows by 10 and top shrinks by 5.
                left += deltaX;
                top += deltaY;
                // 限制控件的位置在Canvas范围内
                if (left < 0)
                {
                    left = 0;
                }
                // The upper bound is checked after the lower one. On a Canvas narrower than the
                // control this clamp wins, and left ends up negative; top behaves the same way.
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
                // Resetting the start point makes the next MouseMove measure only the new
                // movement, not the total since the press.
                startPoint = currentPoint;
            }
        }
    }
}
