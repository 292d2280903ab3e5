/*
 * Keeps a DateTime property and the box's text in step in both directions. Changes to the time or
 * the format reformat the text through ShowTime. User edits that parse exactly under TimeFormat
 * are written back to TimeString, and _isUpdatingText stops the control's own writes from being
 * parsed again.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 按 TimeFormat 显示和输入时间的文本框；输入的文字能按格式解析时写回 TimeString
    /// </summary>
    public class TimeTextBox : TextBox
    {
        private bool _isUpdatingText;

        public static readonly DependencyProperty TimeStringProperty =
            DependencyProperty.Register(nameof(TimeString), typeof(DateTime), typeof(TimeTextBox),
                new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTimeChanged));

        public static readonly DependencyProperty TimeFormatProperty =
            DependencyProperty.Register(nameof(TimeFormat), typeof(string), typeof(TimeTextBox), new PropertyMetadata("yyyy-MM-dd HH:mm:ss", OnTimeChanged));

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime TimeString
        {
            get { return (DateTime)GetValue(TimeStringProperty); }
            set { SetValue(TimeStringProperty, value); }
        }

        /// <summary>
        /// 显示格式
        /// </summary>
        public string TimeFormat
        {
            get { return (string)GetValue(TimeFormatProperty); }
            set { SetValue(TimeFormatProperty, value); }
        }

        public TimeTextBox()
        {
            // The change callback does not fire for the default value, so the text is first filled
            // on Loaded.
            Loaded += (s, e) => ShowTime();
        }

        private static void OnTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeTextBox)d).ShowTime();
        }

        private void ShowTime()
        {
            var text = TimeString.ToString(TimeFormat);
            // Skipping unchanged text avoids rewriting the box while the user types. For example,
            // after a parse writes TimeString back, the reformatted text equals what was typed, so
            // nothing is set.
            if (Text == text)
            {
                return;
            }
            _isUpdatingText = true;
            Text = text;
            _isUpdatingText = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isUpdatingText)
            {
                return;
            }
            if (DateTime.TryParseExact(Text, TimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out var time))
            {
                TimeString = time;
            }
        }
    }
}
