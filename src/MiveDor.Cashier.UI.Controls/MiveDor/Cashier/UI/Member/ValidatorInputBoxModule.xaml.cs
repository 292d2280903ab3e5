/*
 * Wraps a text box with a title, placeholder, length limit and a phone-number check, and switches
 * its error styling through dependency properties. The TextChanged handler passes the box to
 * Vaildator, which asks ValidatorHelper.IsMobile about the text. It then sets the error-message
 * visibility and two brushes together, either to the error set or to the normal set.
 * IsValidatorEnable gates the check. IsManualValidator copies its value into IsValidatorEnable and
 * re-runs the check at once when switched on. The three brushes are static and shared by every
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.UI.Member
{
    /// <summary>
    /// ValidatorInputBoxModule.xaml 的交互逻辑
    /// </summary>
    public partial class ValidatorInputBoxModule : UserControl
    {
        /// <summary>
        /// Created once per type and reused by all instances; NomalBrush serves as the default of
        /// both brush properties and as the reset value, so the two states differ only in which of
        /// these objects is assigned.
        /// </summary>
        private static SolidColorBrush NomalBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EFF3FB"));

        private static SolidColorBrush ErrorBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F33B04"));

        private static SolidColorBrush ErrorBackground_Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FEEFEF"));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ValidatorInputBoxModule), new PropertyMetadata(String.Empty));


        public string ErrorMsg
        {
            get { return (string)GetValue(ErrorMsgProperty); }
            set { SetValue(ErrorMsgProperty, value); }
        }

        public static readonly DependencyProperty ErrorMsgProperty =
            DependencyProperty.Register("ErrorMsg", typeof(string), typeof(ValidatorInputBoxModule), new PropertyMetadata(String.Empty));

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(ValidatorInputBoxModule), new PropertyMetadata(0));

        /// <summary>
        /// Holds the text value, empty by default; Vaildator reads the TextBox's own Text, not this
        /// property.
        /// </summary>
        public string VContent
        {
            get { return (string)GetValue(VContentProperty); }
            set { SetValue(VContentProperty, value); }
        }

        public static readonly DependencyProperty VContentProperty =
            DependencyProperty.Register("VContent", typeof(string), typeof(ValidatorInputBoxModule), new PropertyMetadata(String.Empty));


        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(string), typeof(ValidatorInputBoxModule), new PropertyMetadata(String.Empty));


        public Brush ErrorBackgroundBrush
        {
            get { return (Brush)GetValue(ErrorBackgroundBrushProperty); }
            set { SetValue(ErrorBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Both brush properties start at NomalBrush, so a new control shows the normal state
        /// before anything is typed.
        /// </summary>
        public static readonly DependencyProperty ErrorBackgroundBrushProperty =
            DependencyProperty.Register("ErrorBackgroundBrush", typeof(Brush), typeof(ValidatorInputBoxModule), new PropertyMetadata(NomalBrush));



        public Brush ErrorValidatorBrush
        {
            get { return (Brush)GetValue(ErrorValidatorBrushProperty); }
            set { SetValue(ErrorValidatorBrushProperty, value); }
        }

        public static readonly DependencyProperty ErrorValidatorBrushProperty =
            DependencyProperty.Register("ErrorValidatorBrush", typeof(Brush), typeof(ValidatorInputBoxModule), new PropertyMetadata(NomalBrush));



        public Visibility IsMobileErrorValidatorVisibity
        {
            get { return (Visibility)GetValue(IsMobileErrorValidatorVisibityProperty); }
            set { SetValue(IsMobileErrorValidatorVisibityProperty, value); }
        }

        /// <summary>
        /// Collapsed by default; only Vaildator sets it to Visible, and always together with the
        /// two error brushes.
        /// </summary>
        public static readonly DependencyProperty IsMobileErrorValidatorVisibityProperty =
            DependencyProperty.Register("IsMobileErrorValidatorVisibity", typeof(Visibility), typeof(ValidatorInputBoxModule), new PropertyMetadata(Visibility.Collapsed));
        public Visibility IsShowStar
        {
            get { return (Visibility)GetValue(IsShowStarProperty); }
            set { SetValue(IsShowStarProperty, value); }
        }
        /// <summary>
        /// Collapsed by default; nothing in this class changes it.
        /// </summary>
        public static readonly DependencyProperty IsShowStarProperty =
            DependencyProperty.Register("IsShowStar", typeof(Visibility), typeof(ValidatorInputBoxModule), new PropertyMetadata(Visibility.Collapsed));

        public bool IsValidatorEnable
        {
            get { return (bool)GetValue(IsValidatorEnableProperty); }
            set { SetValue(IsValidatorEnableProperty, value); }
        }

        /// <summary>
        /// True by default, so the phone check runs on every text change; when false, Vaildator
        /// always takes the reset branch.
        /// </summary>
        public static readonly DependencyProperty IsValidatorEnableProperty =
            DependencyProperty.Register("IsValidatorEnable", typeof(bool), typeof(ValidatorInputBoxModule), new PropertyMetadata(true));


        public bool IsManualValidator
        {
            get { return (bool)GetValue(IsManualValidatorProperty); }
            set { SetValue(IsManualValidatorProperty, value); }
        }

        /// <summary>
        /// Registered with only a change callback, so the default is false and the callback fires
        /// only when the value actually changes, not at construction.
        /// </summary>
        public static readonly DependencyProperty IsManualValidatorProperty =
            DependencyProperty.Register("IsManualValidator", typeof(bool), typeof(ValidatorInputBoxModule), new PropertyMetadata(new PropertyChangedCallback(OnIsManualValidatorChanged)));

        /// <summary>
        /// Mirrors the new value into IsValidatorEnable. Switching it on validates the current text
        /// at once instead of waiting for the next keystroke. Switching it off does not re-run the
        /// check, so any error styling already shown stays until the next text change.
        /// </summary>
        private static void OnIsManualValidatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidatorInputBoxModule model = d as ValidatorInputBoxModule;
            model.IsValidatorEnable = (bool)e.NewValue;
            if ((bool)e.NewValue == true)
            {
                model.Vaildator(model.textBox);
            }
        }

        public ValidatorInputBoxModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every text change re-runs the full check, so the styling always reflects the latest
        /// text.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Vaildator(sender);
        }

        /// <summary>
        /// Public so callers can force a check. The sender must be a TextBox with non-null Text,
        /// otherwise the call returns without touching the styling.
        /// </summary>
        public void Vaildator(object sender)
        {
            TextBox _textBox = sender as TextBox;

            if (_textBox == null || _textBox.Text == null)
            {
                return;
            }
            // The error state needs all three conditions: IsMobile rejects the text, validation is
            // enabled, and the text is non-empty. For example, an empty box with validation on
            // falls to the else branch, so clearing the field also clears the error.
            if (ValidatorHelper.IsMobile(_textBox.Text) == false && this.IsValidatorEnable == true && _textBox.Text != String.Empty)
            {
                // The message and both brushes are set together so they never disagree.
                this.SetValue(ValidatorInputBoxModule.IsMobileErrorValidatorVisibityProperty, Visibility.Visible);
                this.SetValue(ValidatorInputBoxModule.ErrorValidatorBrushProperty, ErrorBrush);
                this.SetValue(ValidatorInputBoxModule.ErrorBackgroundBrushProperty, ErrorBackground_Brush);
            }
            else
            {
                // Reset branch: it hides the message and puts NomalBrush back on both brush
                // properties.
                this.SetValue(ValidatorInputBoxModule.IsMobileErrorValidatorVisibityProperty, Visibility.Collapsed);
                this.SetValue(ValidatorInputBoxModule.ErrorValidatorBrushProperty, NomalBrush);
                this.SetValue(ValidatorInputBoxModule.ErrorBackgroundBrushProperty, NomalBrush);
            }
        }
    }

}
