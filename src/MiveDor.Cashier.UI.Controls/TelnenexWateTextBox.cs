/*
 * A WPF text box for cashier input that checks every edit before it lands. Typed keys, IME or
 * scanner text and pastes each build the text they would produce and pass it to CheckText, which
 * applies DataType, the value range, the decimal places, MaxLength, CharacterMode and an optional
 * custom validator. With AllowScannerOnly set, PreviewKeyDown uses key timing to tell a barcode
 * scanner from typing and holds typed keys back. The control also shows or hides a clear button
 * and an on-screen keyboard button taken from its template. Paste and text-input-start handlers
 * are added on Loaded and removed on Unloaded.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using MiveDor.Cashier.UI.Manage;
using System.Windows.Input;
using NLog;
using System.Windows.Controls.Primitives;
using Prism.Common;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// INotifyPropertyChanged is raised only by OskVisibility. Every other plain property here
    /// gives no change notice, so a template sees only the value it reads when bound.
    /// </summary>
    public class TelnenexWateTextBox : TextBox, INotifyPropertyChanged
    {
        /// <summary>
        /// Seeds the default height and width of the sub button and the default OSK button height.
        /// </summary>
        private const int IconButtonHeight = 28;

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public Thickness WateTextBorderThickness { get; set; } = new Thickness(1);
        public CornerRadius CornerRadius { get; set; } = new CornerRadius(4);
        public Thickness TextMargin { get; set; } = new Thickness(18, 0, 0, 0);
        public Thickness WateMargin { get; set; } = new Thickness(20, 0, 0, 0);
        public bool IsSelectAll { get; set; } = true;
        public Brush WateForground { get; set; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A3A3A3"));
        public Brush WateFocusForground { get; set; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A3A3A3"));
        public Visibility MaskVisibility { get; set; } = Visibility.Collapsed;


        public double SubButtonHeight { get; set; } = IconButtonHeight;
        public double SubButtonWidth { get; set; } = IconButtonHeight;
        public Thickness SubButtonMargin { get; set; } = new Thickness(0, 0, 12, 0);

        /// <summary>
        /// The default border brush uses the same colour that WateTextBox_LostFocus writes back
        /// when focus leaves.
        /// </summary>
        public static readonly DependencyProperty WateTextBorderBrushProperty =
           DependencyProperty.Register("WateTextBorderBrush", typeof(Brush), typeof(TelnenexWateTextBox), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD0D9E8"))));
        public static readonly DependencyProperty LiftTitleProperty =
          DependencyProperty.Register("LiftTitle", typeof(string), typeof(TelnenexWateTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty IconVisibilityProperty =
          DependencyProperty.Register("IconVisibility", typeof(Visibility), typeof(TelnenexWateTextBox), new PropertyMetadata(Visibility.Visible));
        public Brush WateTextBorderBrush
        {
            get { return (Brush)GetValue(WateTextBorderBrushProperty); }
            set { SetValue(WateTextBorderBrushProperty, value); }
        }
        public string LiftTitle
        {
            get { return (string)GetValue(LiftTitleProperty); }
            set { SetValue(LiftTitleProperty, value); }
        }
        public Thickness LiftTitleMargin { get; set; }
        public double IcoWidth { get; set; }
        public double IcoHeight { get; set; }
        public Thickness IcoMargin { get; set; }
        public Visibility IconVisibility
        {
            get { return (Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
        }


        public bool IsWateForgroundChange{ get; set; }
        public bool IsInputMethod { get; set; } = true;
        public string SubText { get; set; } = "天";
        public InputCharacterMode CharacterMode { get; set; } = InputCharacterMode.All;
        public Visibility WateVisibility { get; set; }
        public Brush MaskBackground { get; set; }
        public Thickness MaskMargin { get; set; }
        public Brush SubButtonBackground { get; set; }
        public Brush SubButtonForground { get; set; }
        public double SubButtonFontSize { get; set; }
        public Thickness SubButtonThickness { get; set; }
        public Brush SubButtonBorderBrush { get; set; }
        public CornerRadius SubButtonCorderRadius { get; set; }

        /// <summary>
        /// A dependency property default is shared by all instances, so every box without its own
        /// IcoSource uses the same empty BitmapImage.
        /// </summary>
        public static readonly DependencyProperty IcoSourceProperty =
          DependencyProperty.Register("IcoSource", typeof(ImageSource), typeof(TelnenexWateTextBox), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage()));
        public static readonly DependencyProperty WateContentProperty =
          DependencyProperty.Register("WateContent", typeof(string), typeof(TelnenexWateTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty SubButtonContentProperty =
          DependencyProperty.Register("SubButtonContent", typeof(string), typeof(TelnenexWateTextBox), new PropertyMetadata(""));
        public ImageSource IcoSource
        {
            get { return (ImageSource)GetValue(IcoSourceProperty); }
            set { SetValue(IcoSourceProperty, value); }
        }
        public string WateContent
        {
            get { return (string)GetValue(WateContentProperty); }
            set { SetValue(WateContentProperty, value); }
        }


        public string SubButtonContent
        {
            get { return (string)GetValue(SubButtonContentProperty); }
            set { SetValue(SubButtonContentProperty, value); }
        }


        /// <summary>
        /// No metadata is given, so PointEnbale defaults to false.
        /// </summary>
        public static readonly DependencyProperty PointEnbaleProperty =
           DependencyProperty.Register("PointEnbale", typeof(bool), typeof(TelnenexWateTextBox));
        public bool PointEnbale
        {
            get { return (bool)GetValue(PointEnbaleProperty); }
            set { SetValue(PointEnbaleProperty, value); }
        }

        public int oskWidth { get; set; } = 40;
        public int oskHeight { get; set; } = IconButtonHeight;

        private Visibility oskVisibility = Visibility.Collapsed;
        public Visibility OskVisibility
        {
            get => oskVisibility;
            // PropertyChanged fires on every set, even when the value does not change.
            set
            {
                oskVisibility= value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OskVisibility"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// All key, text, focus and lifetime handlers are attached once here. The paste and
        /// text-input-start handlers are added separately in WateTextBox_Loaded.
        /// </summary>
        public TelnenexWateTextBox()
        {
            PreviewKeyDown += TelnenexWateTextBox_PreviewKeyDown;
            KeyDown += TelnenexWateTextBox_KeyDown;
            PreviewTextInput += TelnenexWateTextBox_PreviewTextInput;
            TextChanged += TelnenexWateTextBox_TextChanged;
            GotFocus += WateTextBox_GotFocus;
            LostFocus += WateTextBox_LostFocus;
            Loaded += WateTextBox_Loaded;
            Unloaded += TelnenexWateTextBox_Unloaded;
        }

        #region 最大最小数值
        /// <summary>
        /// Registered as Int64, so any value set through XAML or SetValue must be a long. The
        /// default range is 0..10,000,000.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
           DependencyProperty.Register("MinValue", typeof(Int64), typeof(TelnenexWateTextBox), new PropertyMetadata((long)0));
        public static readonly DependencyProperty MaxValueProperty =
          DependencyProperty.Register("MaxValue", typeof(Int64), typeof(TelnenexWateTextBox), new PropertyMetadata((long)10000000));
        public static readonly DependencyProperty DataTypeProperty =
           DependencyProperty.Register("DataType", typeof(DataType), typeof(TelnenexWateTextBox), new PropertyMetadata(DataType.STRING));

        public long MinValue
        {
            get { return (long)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public long MaxValue
        {
            get { return (long)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public DataType DataType
        {
            get { return (DataType)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        /// <summary>
        /// When false, SetOperability leaves the clear button's visibility alone.
        /// </summary>
        public static readonly DependencyProperty IsDeleEnableProperty =
           DependencyProperty.Register("IsDeleEnable", typeof(bool), typeof(TelnenexWateTextBox), new PropertyMetadata(true));
        public bool IsDeleEnable
        {
            get { return (bool)GetValue(IsDeleEnableProperty); }
            set { SetValue(IsDeleEnableProperty, value); }
        }

        /// <summary>
        /// Maximum number of digits after the '.' for DEC text; the default is 2.
        /// </summary>
        public static readonly DependencyProperty PointLengthProperty =
           DependencyProperty.Register("PointLength", typeof(int), typeof(TelnenexWateTextBox), new PropertyMetadata(2));
        public int PointLength
        {
            get { return (int)GetValue(PointLengthProperty); }
            set { SetValue(PointLengthProperty, value); }
        }
        #endregion


        //粘贴
        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-string clipboard data returns without cancelling. The text it would make once
            // inserted, with any selection replaced, is checked.
            Type stringType = typeof(string);
            if (!e.DataObject.GetDataPresent(stringType))
                return;

            string text = (string)e.DataObject.GetData(stringType);
            // The text the paste would produce: Text "1234" with characters 1-2 selected and "9"
            // pasted gives "194", and Text "12" with the caret at 1 and "5" pasted gives "152".
            string textNew = SelectionLength > 0 ? Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, text) : Text.Insert(CaretIndex, text);
             
            if (!CheckText(textNew))
            {
                // Cancelling the paste command leaves Text unchanged.
                e.CancelCommand();
            }
        }

        #region 扫码检测相关
        /// <summary>
        /// No metadata is given, so scanner-only mode is off by default.
        /// </summary>
        public static readonly DependencyProperty AllowScannerOnlyProperty =
          DependencyProperty.Register("AllowScannerOnly", typeof(bool), typeof(TelnenexWateTextBox));

        /// <summary>
        /// 是否全部只能扫码输入，不允许键盘输入。
        /// 如果允许，则当文本框聚焦时将屏蔽键盘输入（包括键盘输入法），仅允许条码扫描枪输入。
        /// 此功能在都们特价等文本框可用于防止误操作
        /// </summary>
        public bool AllowScannerOnly
        {
            get { return (bool)GetValue(AllowScannerOnlyProperty); }
            set { SetValue(AllowScannerOnlyProperty, value); }
        }

        /// <summary>
        /// focus makes Loaded take keyboard focus; ShowOsk makes the OSK button visible on load or
        /// focus.
        /// </summary>
        public bool focus { get; set; }
        public bool ShowOsk { get; set; }
        /// <summary>
        /// 从上次触发到这次触发的间隔小于此阈值(单位ms)则可能为扫描输入
        /// </summary>
        public const int ScanInputThreshold = 50;
        /// <summary>
        /// A gap longer than this, in ms, between keys starts a new input sequence and drops the
        /// buffered keys.
        /// </summary>
        private const int DifferentInputSerialThreshold = 1000;
        /// <summary>
        /// Holds the text of keys withheld in scanner-only mode while it is still unclear whether
        /// they come from a scanner.
        /// </summary>
        private readonly StringBuilder _scanBuffer = new StringBuilder();
        /// <summary>
        /// Minimum ratio of fast keys to buffered keys plus one at which input is treated as a
        /// scan.
        /// </summary>
        private const double ScanFactor = 0.5;
        private DateTime _lastKeyDown = DateTime.Now;
        private bool _isScan = false;
        private int _scanCharCount = 0;
        private readonly KeyConverter _keyConverter = new KeyConverter();
        /// <summary>
        /// Optional filter for scanner-only mode; when it is null, every key counts as valid.
        /// </summary>
        public Func<KeyEventArgs, bool> ValidInputPredicate;
        /// <summary>
        /// The Text seen in the last TextChanged. Text-input start clears it, and PreviewTextInput
        /// compares against it to spot text that arrived without a matching key.
        /// </summary>
        private string _lastChangedTextCurrentInput;
        /// <summary>
        /// When set, its result replaces the CharacterMode check for STRING text, so the two checks
        /// do not combine.
        /// </summary>
        public Func<string, bool> CustomCharacterValidator;

        private void TelnenexWateTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is recorded for the key-to-text match in PreviewTextInput. The flag stops
            // the next TextChanged from moving the caret to the end.
            _lastDownKey = e.Key;
            _isKeyboardInputting = true;
            if (DataType == DataType.DEC || DataType == DataType.TIME)
            {
                // With a non-negative MinValue a minus sign could never lead to valid text, so the
                // OemMinus key is swallowed.
                if (MinValue >= 0 && e.Key.Equals(Key.OemMinus))
                {
                    e.Handled = true;//不允许负数，禁掉减号
                    return;
                }
            }
            if (!IsInputMethodEnabled)
            {
                if (e.Key == Key.Space)
                {
                    // Only a lone space is checked, not the text the space would produce.
                    if (!CheckText(" "))
                    {
                        e.Handled = true;//不允许空格，禁掉空格
                        return;
                    }
                }
            }

            #region 判断是否为手持机输入,是则不允许键盘输入（Default allow keyboard input）
            if (AllowScannerOnly)
            {
                bool isValidInput = ValidInputPredicate?.Invoke(e) ?? true;
                // Held-down repeats are swallowed so they cannot count as fast scanner keys.
                if (e.IsRepeat)
                {
                    e.Handled = true;
                    return;
                }
                // Return resets _scanCharCount. A pause longer than one second clears the buffer
                // and the count.
                if (e.Key == Key.Return)
                {
                    //遇到回车则重置状态，因为可能本次扫描输入早已截止但未检测到，导致下一次从这里开始的计数受到以往输入的影响.
                    _isScan = false;
                    _scanCharCount = 0;
                    _scanBuffer.Clear();
                    return;
                }
                // Escape passes through untouched so the KeyDown handler can close the window.
                if (e.Key == Key.Escape)
                {
                    return;
                }

                if (isValidInput)
                {
                    int interval = (DateTime.Now - _lastKeyDown).TotalMilliseconds.ToInt();
                    // Keys at most 50 ms apart count toward a scan. Gaps between 50 and 1000 ms
                    // neither count nor reset anything.
                    if (interval <= ScanInputThreshold)
                    {
                        _scanCharCount++;
                    }
                    else if (interval > DifferentInputSerialThreshold/*1s*/)
                    {
                        //已超过间隔时间单位ms，当前从头开始输入，将下次的文本输入清空，此次将被输入
                        _scanBuffer.Clear();
                        _scanCharCount = 0;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"由于两次输入间隔时间{interval}ms超出了既定值，判断为不同的输入序列，已清空之前输入");
                        }
                    }
                    _lastKeyDown = DateTime.Now;
                    if (!_isScan)
                    {
                        // Worked example: the first key after a pause gives 0/(0+1) = 0, so it is
                        // buffered and blocked. A second key within 50 ms gives 1/(1+1) = 0.5,
                        // which counts as a scan. Slow typing keeps the count at 0, so every key
                        // is buffered and blocked, and this is how keyboard input is kept out.
                        if (_scanCharCount * 1d / (_scanBuffer.Length + 1) >= ScanFactor)
                        {
                            //认为是扫描枪扫描
                            SetTextNextInput(_scanBuffer.ToString());
                            _scanBuffer.Clear();
                            // _isScan stays set until Return, so every key in between passes
                            // straight through.
                            _isScan = true;
                        }
                        else
                        {
                            //认为是键盘输入
                            string text = _keyConverter.ConvertToString(e.Key);
                            _scanBuffer.Append(text);
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        //正在扫描输入直到遇到回车
                    }
                }
                else
                {
                    // Keys rejected by ValidInputPredicate never reach the text.
                    e.Handled = true;
                }
            }
            #endregion

        }

        private void TelnenexWateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the hosting CustomWindow only when its IsClose is true.
                if (Window.GetWindow(this) is CustomWindow window && window.IsClose == true)
                {
                    window.Close();
                }
            }
            else if (IsInputMethod && e.Key == Key.Space)
            {
                // IsInputMethod defaults to true, so spaces are swallowed here unless it is turned
                // off.
                e.Handled = true;//不允许输入法输入空格
            }
        }

        private void TelnenexWateTextBox_PreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            _lastChangedTextCurrentInput = "";
        }

        private Key _lastDownKey = Key.None;
        private bool _isKeyboardInputting;
        private void TelnenexWateTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //判断是否为手持机输入
            bool isScanningChangedText = false;//是否扫描输入
            // If the last key converts to exactly the text arriving (case ignored), the text is
            // ordinary typing. Otherwise it counts as already inserted text when Text already
            // equals the text recorded at the last TextChanged.
            if (_lastDownKey != Key.None && _lastDownKey != Key.ImeProcessed && string.Equals(_keyConverter.ConvertToString(_lastDownKey), e.Text, StringComparison.OrdinalIgnoreCase))
            {
                isScanningChangedText = false;
            }
            else
            {
                isScanningChangedText = _lastChangedTextCurrentInput.IsNotNullAndEmpty() && Text == _lastChangedTextCurrentInput;
            }

            string text = e.Text;
            if (isScanningChangedText)
            {
                //扫码输入，提前判断是否合法
                if (!HandleTextChanged(Text))
                {
                    //不合法，通过TextChanged提前设置的Text，现在检查新加的e.Text是否重复了，去除重复
                    string textNow = Text;
                    if (CaretIndex >= 0 && CaretIndex <= textNow.Length)
                    {
                        // Example: Text "12345", caret at 5 and e.Text "45" give a start of 3, so
                        // Text becomes "123" and the caret moves to 3.
                        int removeStartIndex = CaretIndex - text.Length;
                        if (removeStartIndex > -1)
                        {
                            string textNew = textNow.Remove(removeStartIndex, text.Length);
                            int caretIndexNew = CaretIndex - text.Length;
                            //这是为了防止出现这样的异常：索引和长度必须指的是字符串中的位置。参数名:length
                            if (caretIndexNew > textNew.Length)
                            {
                                caretIndexNew = textNew.Length;
                            }
                            else if (caretIndexNew < 0)
                            {
                                caretIndexNew = 0; 
                            }
                            Text = textNew;
                            CaretIndex = caretIndexNew;
                        }
                    }
                    
                    // Marking the event handled stops e.Text from being inserted again.
                    e.Handled = true;
                }
                else
                {
                    //合法，由系统继续输入e.Text
                }
            }
            else
            {
                //键盘输入，提前判断合法性
                string textNow = Text;
                string textNew;
                if (SelectionStart > -1 && SelectionLength > 0)
                {
                    // The prospective text is built as in OnPasting, replacing any selection or
                    // inserting at the caret.
                    textNew = textNow.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, text);
                }
                else
                {
                    textNew = textNow.Insert(CaretIndex, text);
                }
                if (!HandleTextChanged(textNew))
                {
                    e.Handled = true;//阻止键盘输入
                }
            }
        }



        /// <summary>
        /// Empty input returns the current Text unchanged. Any selection is ignored, and the input
        /// is inserted at the caret.
        /// </summary>
        private string GetNextText(string textInput)
        {
            if (textInput.IsNullOrEmpty())
            {
                return Text;
            }
            return Text.Insert(this.CaretIndex, textInput);
        }

        /// <summary>
        /// Reports whether inserting textInput at the caret would pass CheckText, without changing
        /// Text.
        /// </summary>
        public bool TryInput(string textInput)
        {
            string text = GetNextText(textInput);
            return CheckText(text);
        }

        #endregion

        /// <summary>
        /// Detaches what Loaded attached, so a control that is unloaded and loaded again has one
        /// live subscription of each.
        /// </summary>
        private void TelnenexWateTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_deleButton != null)
            {
                _deleButton.Click -= DeleButton_Click;
            }
            DataObject.RemovePastingHandler(this, OnPasting);
            TextCompositionManager.RemoveTextInputStartHandler(this, TelnenexWateTextBox_PreviewTextInputStart);
        }
        #region 基本处理逻辑
        private void TelnenexWateTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the new Text as the reference for the next PreviewTextInput and toggles the
            // clear button.
            _lastChangedTextCurrentInput = Text;
            SetOperability(Text);
            // Changes made in code, such as SetTextNextInput, a revert in PreviewTextInput or the
            // clear button, put the caret at the end. Changes that follow a key press leave it
            // where it is.
            if (!_isKeyboardInputting)
            {
                SetCaretIndexAtEnd();
            }
            _isKeyboardInputting = false;
        }
        
        private bool HandleTextChanged(string text)
        {
            // The clear button follows the prospective text even when the check then rejects it.
            SetOperability(text);
            if (!CheckText(text))
            {
                return false;
            }
            return true;
        }

        private void SetOperability(string text)
        {
            if (_deleButton != null && IsDeleEnable)
            {
                // Collapsed for empty or null text, otherwise visible.
                _deleButton.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns whether text is acceptable as the whole content. An empty string fails LONG and
        /// DEC because it does not parse.
        /// </summary>
        private bool CheckText(string text)
        {
            int length = text.Length;
            string neg = "-";
            switch (DataType)
            {
                case DataType.LONG:
                    {
                        // A lone "-" is allowed so a negative number can be typed one character at
                        // a time.
                        if (text == neg)
                        {
                            return true;
                        }
                        long num;
                        if (long.TryParse(text, out num) && num <= MaxValue && num >= MinValue)
                        {
                            return true;
                        }
                        return false;
                    }
                case DataType.DEC:
                    {
                        if (text == neg)
                        {
                            return true;
                        }
                        if (decimal.TryParse(text, out decimal num))
                        {
                            if (text.IndexOf('.') > -1)
                            {
                                // Counts the digits after the first '.'. For "12.345" with
                                // PointLength 2 that is 6 - 2 - 1 = 3, which is over 2, so the
                                // text is rejected.
                                if (length - text.IndexOf('.') - 1 <= PointLength && num <= MaxValue && num >= MinValue)
                                {
                                    return true;
                                }
                            }
                            else if (num <= MaxValue && num >= MinValue)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                case DataType.STRING:
                    {
                        // 如果设置了限定长度，则输入内容不限定是否超出范围，否则直接引发数据溢出异常，不利于程序处理
                        bool r = MaxLength == 0 || length <= MaxLength;
                        if (r)
                        {
                            switch (CharacterMode)
                            {
                                case InputCharacterMode.Alpha:
                                    r = StringUtils.IsAlpha(text);
                                    break;
                                case InputCharacterMode.Number:
                                    r = StringUtils.IsNumber(text);
                                    break;
                                case InputCharacterMode.AlphaNumber:
                                    r = StringUtils.IsAlphaNumber(text);
                                    break;
                                case InputCharacterMode.MobileNumber:
                                    r = StringUtils.IsMobilePhone(text);
                                    break;
                                case InputCharacterMode.All:
                                default:
                                    break;
                            }
                            if (CustomCharacterValidator != null)
                            {
                                r = CustomCharacterValidator(text);
                            }
                            return r;
                        }
                        return r;
                    }
            }
            // Any DataType without a case here, TIME included, fails every check, so typed and
            // pasted text is refused.
            return false;
        }
        #endregion
        #region 公开方法
        /// <summary>
        /// Replaces the whole Text, with null treated as empty, and puts the caret at the end.
        /// </summary>
        public void SetTextNextInput(string text)
        {
            Text = text ?? "";
            SetCaretIndexAtEnd();
        }
        #endregion

        private void SetCaretIndexAtEnd()
        {
            CaretIndex = Text.Length;
        }

        private void WateTextBox_Loaded(object sender, RoutedEventArgs e)
        {

            if (focus)
                this.Focus();

            // The watermark TextBlock is found by its name in the visual tree.
            var wateText = UiComponentHelper.FindVisualChildItem<TextBlock>(this, "wateText");
            if (wateText != null)
            {
                wateText.Foreground = this.WateForground;
            }
            if (IsSelectAll)
            {
                this.SelectAll();
            }

            // Template parts are looked up here because the template has been applied by the time
            // Loaded runs.
            _deleButton = this.GetTemplateChild("ClearBtn") as Button;
            if (_deleButton != null)
            {
                _deleButton.Click += DeleButton_Click;
            }

            // OnApplyTemplate may already have cached the OSK button. In that case this block is
            // skipped, and ShowOsk takes effect on the next GotFocus instead.
            if (_PART_OSK == null)
            {
                _PART_OSK = this.GetTemplateChild("PART_OSK") as Button;
                if (_PART_OSK != null)
                {
                    // Removing the handler before adding it keeps one subscription even if both
                    // lookup paths run.
                    _PART_OSK.Click -= PART_OSK_Click;
                    _PART_OSK.Click += PART_OSK_Click;
                    if (ShowOsk)
                    {
                        this.OskVisibility = Visibility.Visible;
                    }
                }
            }

            //注册粘贴处理器
            DataObject.AddPastingHandler(this, OnPasting);
            // Clears _lastChangedTextCurrentInput at the start of each composition, so a new
            // composition does not compare against an earlier one.
            TextCompositionManager.AddTextInputStartHandler(this, TelnenexWateTextBox_PreviewTextInputStart);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_PART_OSK == null)
            {
                _PART_OSK = this.GetTemplateChild("PART_OSK") as Button;
                if (_PART_OSK != null)
                {
                    _PART_OSK.Click -= PART_OSK_Click;
                    _PART_OSK.Click += PART_OSK_Click;
                }
            }
        }

        private void DeleButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing Text raises TextChanged, which hides the clear button again through
            // SetOperability.
            Text = "";
            this.Focus();

        }

        private void WateTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (IsWateForgroundChange)
            {
                var wateText = UiComponentHelper.FindVisualChildItem<TextBlock>(this, "wateText");
                if (wateText != null)
                {
                    // On losing focus the watermark gets WateFocusForground; WateTextBox_GotFocus
                    // sets WateForground back.
                    wateText.Foreground = this.WateFocusForground;
                }
            }
            if (_deleButton != null)
            {
                // Hidden rather than Collapsed, so the button keeps its layout space.
                _deleButton.Visibility = Visibility.Hidden;
            }
            OskVisibility = Visibility.Collapsed;
            WateTextBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD0D9E8"));
        }

        private void WateTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (IsWateForgroundChange)
            {
                var wateText = UiComponentHelper.FindVisualChildItem<TextBlock>(this, "wateText");
                if (wateText != null)
                {
                    wateText.Foreground = this.WateForground;
                }
            }

            if (ShowOsk)
            {
                this.OskVisibility = Visibility.Visible;
            }

            // Focus either selects all text or puts the caret at the end.
            if (IsSelectAll)
            {
                this.SelectAll();
            }
            else
            {
                CaretIndex = Text.Length;
            }

            SetOperability(Text);

            // The focused border colour. WateTextBox_LostFocus restores the registered default.
            WateTextBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF157CF6"));
        }

        private Button _deleButton;
        private Button _PART_OSK;
        private void PART_OSK_Click(object sender, RoutedEventArgs e)
        {
            // Keyboard hosts are tried in order: a canvas named KeyBoardNewCanvas, then one named
            // posKeyBoardCanvas, then a popup added to the window's top-level Panel.
            Window window = Window.GetWindow(this);

            Canvas newKeyBoradCanvas = window.FindName("KeyBoardNewCanvas") as Canvas;
            Canvas posKeyBoradCanvas = window.FindName("posKeyBoardCanvas") as Canvas;

            if (newKeyBoradCanvas != null)
            {
                // The first click creates the keyboard. Later clicks toggle it while the canvas
                // holds exactly one child, and with more children nothing happens.
                if (newKeyBoradCanvas.Children.Count == 0)
                {
                    KeyBoardNew newKeyBord = new KeyBoardNew(newKeyBoradCanvas);
                    newKeyBoradCanvas.Children.Add(newKeyBord);
                }
                else if (newKeyBoradCanvas.Children.Count == 1)
                {
                    if (newKeyBoradCanvas.Children[0].Visibility == Visibility.Visible)
                        newKeyBoradCanvas.Children[0].Visibility = Visibility.Collapsed;
                    else
                        newKeyBoradCanvas.Children[0].Visibility = Visibility.Visible;
                }
            }
            else if (posKeyBoradCanvas != null)
            {
                if (posKeyBoradCanvas.Children.Count == 0)
                {
                    PosKeyBoard newKeyBord = new PosKeyBoard(posKeyBoradCanvas);
                    posKeyBoradCanvas.Children.Add(newKeyBord);
                }
                else if (posKeyBoradCanvas.Children.Count == 1)
                {
                    if (posKeyBoradCanvas.Children[0].Visibility == Visibility.Visible)
                        posKeyBoradCanvas.Children[0].Visibility = Visibility.Collapsed;
                    else
                        posKeyBoradCanvas.Children[0].Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (window.Content is Panel panel)
                {
                    XPopup popup = null;
                    // If several popups named "__osk__" exist, the last one found is used.
                    foreach (var child in panel.Children)
                    {
                        if (child is XPopup p && p.Name == "__osk__")
                        {
                            popup = p;
                        }
                    }
                    if (popup == null)
                    {
                        // Created once and named "__osk__" so later clicks find it again. It opens
                        // at the mouse, relative to the main window, and can be dragged.
                        popup = new XPopup
                        {
                            Name = "__osk__",
                            Width = 740,
                            Height = 260,
                            AllowsTransparency = true,
                            AllowMove = true,
                            Placement = PlacementMode.Mouse,
                            PlacementTarget = WindowManager.MainWindow,
                        };
                        var tKeyBoardNew = new KeyBoardNew(null)
                        {
                            left = 0,
                            top = 0,
                        };
                        // Closing the keyboard or pressing its Enter key closes the popup.
                        tKeyBoardNew.OnClosed += () =>
                                    {
                                        popup.IsOpen = false;
                                    };
                        tKeyBoardNew.OnEnter += () =>
                        {
                            popup.IsOpen = false;
                        };
                        popup.ContentCanvas.Children.Add(tKeyBoardNew);
                        panel.Children.Add(popup);
                    }
                    // Each click flips the popup between open and closed.
                    popup.IsOpen = !popup.IsOpen;
                }
                else
                {
                    // A window whose content is not a Panel cannot host the popup, so only a
                    // warning is logged.
                    _logger.Warn("由于当前窗口[" + window.GetType().FullName + "]顶层窗口不是Panel，无法动态添加虚拟键盘。" +
                                      "若要支持，请修改windows的顶层容器为Panel类控件");
                }
            }
        }
    }
}
