/*
 * A TextBox that, once loaded, finds three template parts and wires them up. PART_clear empties
 * the text and refocuses the box, a mouse down on "border" focuses it with the caret at the end,
 * and hovering PART_tip shows a small topmost tip window near the pointer, which hides again on
 * leave. The tip window is built in the constructor, closed and dropped on Unloaded, and rebuilt
 * on the next Loaded. Any text change that differs from oldText sets HotKeyIsChanged, and this
 * class never resets that flag or assigns oldText.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Keyboard = System.Windows.Input.Keyboard;

namespace MiveDor.Cashier.UI.Controls
{
    public class HotKeyTextBox : TextBox
    {
        private Button PART_clear;
        private Button PART_tip;
        public string Label
        {
            get;
            set;
        }

        public Visibility TipVisibility
        {
            get;
            set;
        } = Visibility.Collapsed;

        public int HotkeyType { get; set; }

        public Border border { get; set; }

        public string newKey { get; set; }

        public string oldText { get; set; }

        public bool HotKeyIsChanged { get; set; } = false;

        public long keyId { get; set; }

        Window window;
        /// <summary>
        /// Initializes a new instance of the <see cref="HotKeyTextBox"/> class.
        /// </summary>
        public HotKeyTextBox()
        {
            Loaded += HotKeyTextBox_Loaded;
            Unloaded += HotKeyTextBox_Unloaded;
            window = new Window()
            {
                Width = 420,
                Height = 80,
                Topmost = true,
            };
            // At construction the control has no parent yet, so the tipWindow style must be found
            // in its own or application resources; FindResource throws when the key is missing.
            window.Style = (Style)FindResource("tipWindow");
            GotFocus += HotKeyTextBox_GotFocus;
        }

        private void HotKeyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard focus puts the caret after the last character instead of selecting or
            // keeping an earlier position.
            SelectionStart = Text.Length;
        }

        /// <summary>
        /// A closed Window cannot be shown again, so the reference is cleared here and Loaded
        /// builds a fresh one.
        /// </summary>
        private void HotKeyTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (window != null)
            {
                window.Close();
                window = null;
            }
        }

        private void HotKeyTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (window == null)
            {
                window = new Window()
                {
                    Width = 420,
                    Height = 80,
                    Topmost = true,
                };
                window.Style = (Style)FindResource("tipWindow");
            }
            // Template parts are looked up on Loaded, after the template is applied. The null
            // checks attach each handler only once across repeated Loaded events, and a part
            // missing from the template stays null and is looked up again next time.
            if (PART_clear == null)
            {
                PART_clear = GetTemplateChild("PART_clear") as Button;
                if (PART_clear != null)
                {
                    PART_clear.Click += PART_clear_Click;
                }
            }
            if (border == null)
            {
                border = GetTemplateChild("border") as Border;
                if (border != null)
                {
                    border.MouseDown += Border_MouseDown;
                }
            }
            if (PART_tip == null)
            {
                PART_tip = GetTemplateChild("PART_tip") as Button;
                if (PART_tip != null)
                {
                    PART_tip.MouseEnter += PART_tip_MouseEnter;
                    PART_tip.MouseLeave += PART_tip_MouseLeave;
                }
            }
        }

        private void PART_tip_MouseLeave(object sender, MouseEventArgs e)
        {
            window?.Hide();
        }

        private void PART_tip_MouseEnter(object sender, MouseEventArgs e)
        {
            var currentWindow = Window.GetWindow(this);
            var btnLocation = e.GetPosition(currentWindow);
            // The pointer position is relative to the host window, and adding that window's Left
            // and Top moves it to screen space. Example: a pointer at (100, 200) in a window at
            // (50, 30) puts the tip at Left 130, Top 140, which is 20 px left of and 90 px above
            // the pointer.
            window.Left = btnLocation.X + currentWindow.Left - 20;
            window.Top = btnLocation.Y - 90 + currentWindow.Top;
            window.Show();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus();           
            SelectionStart = Text.Length;
        }
        private void PART_clear_Click(object sender, RoutedEventArgs e)
        {
            Text = "";
            this.Focus();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // The flag stays true even if the text is later typed back to oldText.
            if (oldText != Text)
            {
                HotKeyIsChanged = true;
            }
            base.OnTextChanged(e);

        }

    }
}
