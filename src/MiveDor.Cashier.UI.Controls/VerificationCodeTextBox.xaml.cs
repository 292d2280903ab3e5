/*
 * Displays Code across four boxes, one character per box for the first four characters. One box at
 * a time gets the #006FFF border, and a shared storyboard blinks the matching MyRectangle. Code
 * changes, Result changes and clicks all follow the same sequence: reset borders through
 * ClearBorder, stop the storyboard, retarget the single blink animation, then begin it again. When
 * Result is false, every border gets #F33B04 instead of one box being marked.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// VerificationCodeTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class VerificationCodeTextBox : UserControl
    {
        /// <summary>
        /// The metadata holds only a callback, so the default is false. WPF calls the callback only
        /// when the value actually changes, so setting false twice in a row redraws once.
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(bool),
            typeof(VerificationCodeTextBox),
            new PropertyMetadata(OnResultChanged));

        public bool Result
        {
            get { return (bool)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        private static void OnResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((VerificationCodeTextBox)d).ResultChanged();

        /// <summary>
        /// 验证码
        /// </summary>
        public static readonly DependencyProperty CodeProperty =
            DependencyProperty.Register("Code", typeof(string),
            typeof(VerificationCodeTextBox),
            new PropertyMetadata(OnCodeChanged));

        /// <summary>
        /// 验证码
        /// </summary>
        public string Code
        {
            get { return (string)GetValue(CodeProperty); }
            set { SetValue(CodeProperty, value); }
        }

        /// <summary>
        /// Code defaults to null, which CodeChanged treats the same as an empty code.
        /// </summary>
        private static void OnCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((VerificationCodeTextBox)d).CodeChanged();

        /// <summary>
        /// 大小
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(double),
            typeof(VerificationCodeTextBox),
            new PropertyMetadata(72d));

        /// <summary>
        /// 大小
        /// </summary>
        public double Size
        {
            // The default is written as 72d because the registered type is double; an int default
            // would make Register throw.
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run first so MyRectangle1 exists when it becomes the target.
        /// The animation fades opacity from 1 to 0 over 0.5 s and back again, so one blink takes 1
        /// s, repeating until stopped.
        /// </summary>
        public VerificationCodeTextBox()
        {
            InitializeComponent();
            blinkAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = TimeSpan.FromSeconds(0.5),
                AutoReverse = true,
                RepeatBehavior = RepeatBehavior.Forever
            };
            storyboard = new Storyboard();
            storyboard.Children.Add(blinkAnimation);
            Storyboard.SetTarget(blinkAnimation, MyRectangle1);
            Storyboard.SetTargetProperty(blinkAnimation, new PropertyPath(OpacityProperty));
            storyboard.Begin();
        }

        /// <summary>
        /// One storyboard and one animation are shared by all four boxes. Only the target changes,
        /// so only one rectangle blinks at a time.
        /// </summary>
        Storyboard storyboard;
        DoubleAnimation blinkAnimation;

        #region Private Methods

        /// <summary>
        /// Clicking a box makes it the active one regardless of how many characters Code holds.
        /// Stop comes before SetTarget so the storyboard restarts against the newly chosen
        /// rectangle.
        /// </summary>
        private void txt1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
            ClearBorder();
            txt1.BorderBrush = CovertorBrush("#006FFF");
            storyboard.Stop();
            Storyboard.SetTarget(blinkAnimation, MyRectangle1);
            storyboard.Begin();
        }

        /// <summary>
        /// Same as txt1_MouseDown, for the second box and MyRectangle2.
        /// </summary>
        private void txt1_MouseDown2(object sender, MouseButtonEventArgs e)
        {
            Focus();
            ClearBorder();
            txt2.BorderBrush = CovertorBrush("#006FFF");
            storyboard.Stop();
            Storyboard.SetTarget(blinkAnimation, MyRectangle2);
            storyboard.Begin();
        }

        /// <summary>
        /// Same as txt1_MouseDown, for the third box and MyRectangle3.
        /// </summary>
        private void txt1_MouseDown3(object sender, MouseButtonEventArgs e)
        {
            Focus();
            ClearBorder();
            txt3.BorderBrush = CovertorBrush("#006FFF");
            storyboard.Stop();
            Storyboard.SetTarget(blinkAnimation, MyRectangle3);
            storyboard.Begin();
        }

        /// <summary>
        /// Same as txt1_MouseDown, for the fourth box and MyRectangle4.
        /// </summary>
        private void txt1_MouseDown4(object sender, MouseButtonEventArgs e)
        {
            Focus();
            ClearBorder();
            txt4.BorderBrush = CovertorBrush("#006FFF");
            storyboard.Stop();
            Storyboard.SetTarget(blinkAnimation, MyRectangle4);
            storyboard.Begin();
        }

        /// <summary>
        /// Every path that marks a box calls this first, so at most one box keeps #006FFF
        /// afterwards.
        /// </summary>
        private void ClearBorder()
        {
            this.txt1.BorderBrush = CovertorBrush("#F4F6F9");
            this.txt2.BorderBrush = CovertorBrush("#F4F6F9");
            this.txt3.BorderBrush = CovertorBrush("#F4F6F9");
            this.txt4.BorderBrush = CovertorBrush("#F4F6F9");
        }

        /// <summary>
        /// Parses a hex color string through ColorConverter and builds a new brush on every call.
        /// </summary>
        private SolidColorBrush CovertorBrush(string value)
        {
            var brush = (Color)ColorConverter.ConvertFromString(value);
            return new SolidColorBrush(brush);
        }


        #endregion

        /// <summary>
        /// Example: Code "123" fills boxes 1 to 3 and leaves box 4 empty, then the length switch
        /// marks txt3 and blinks MyRectangle3. The inner switch drops characters after the fourth.
        /// A null, empty or longer-than-four Code falls to the default case, which marks the first
        /// box.
        /// </summary>
        private void CodeChanged()
        {
            // All four boxes are cleared first so a shorter new Code leaves no stale characters
            // behind.
            this.tname1.Text = "";
            this.tname2.Text = "";
            this.tname3.Text = "";
            this.tname4.Text = "";

            if ((this.Code != null) && (Code.Count() > 0))
            {
                for (int i = 0; i < Code.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            tname1.Text = Code[i].ToString();
                            break;
                        case 1:
                            tname2.Text = Code[i].ToString();
                            break;
                        case 2:
                            tname3.Text = Code[i].ToString();
                            break;
                        case 3:
                            tname4.Text = Code[i].ToString();
                            break;
                    }
                }
            }

            ClearBorder();
            storyboard.Stop();
            switch (Code?.Count() ?? 0)
            {
                case 1:
                    Storyboard.SetTarget(blinkAnimation, MyRectangle1);
                    txt1.BorderBrush = CovertorBrush("#006FFF");
                    break;
                case 2:
                    Storyboard.SetTarget(blinkAnimation, MyRectangle2);
                    txt2.BorderBrush = CovertorBrush("#006FFF");
                    break;
                case 3:
                    Storyboard.SetTarget(blinkAnimation, MyRectangle3);
                    txt3.BorderBrush = CovertorBrush("#006FFF");
                    break;
                case 4:
                    Storyboard.SetTarget(blinkAnimation, MyRectangle4);
                    txt4.BorderBrush = CovertorBrush("#006FFF");
                    break;
                default:
                    Storyboard.SetTarget(blinkAnimation, MyRectangle1);
                    txt1.BorderBrush = CovertorBrush("#006FFF");
                    break;
            }
            storyboard.Begin();
        }

        /// <summary>
        /// Redraws the characters the same way CodeChanged does. When Code is null it returns
        /// early, leaving borders and the blinking rectangle as they were. When Result is true, the
        /// marking matches CodeChanged.
        /// </summary>
        private void ResultChanged()
        {
            this.tname1.Text = "";
            this.tname2.Text = "";
            this.tname3.Text = "";
            this.tname4.Text = "";

            if ((this.Code != null) && (Code.Count() > 0))
            {
                for (int i = 0; i < Code.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            tname1.Text = Code[i].ToString();
                            break;
                        case 1:
                            tname2.Text = Code[i].ToString();
                            break;
                        case 2:
                            tname3.Text = Code[i].ToString();
                            break;
                        case 3:
                            tname4.Text = Code[i].ToString();
                            break;
                    }
                }
            }

            if (Code == null)
                return;
            ClearBorder();
            storyboard.Stop();
            // Set before the branch, so both the false branch and the default case blink the first
            // rectangle.
            Storyboard.SetTarget(blinkAnimation, MyRectangle1);
            if (Result)
            {
                switch (Code.Count())
                {
                    case 1:
                        Storyboard.SetTarget(blinkAnimation, MyRectangle1);
                        txt1.BorderBrush = CovertorBrush("#006FFF");
                        break;
                    case 2:
                        Storyboard.SetTarget(blinkAnimation, MyRectangle2);
                        txt2.BorderBrush = CovertorBrush("#006FFF");
                        break;
                    case 3:
                        Storyboard.SetTarget(blinkAnimation, MyRectangle3);
                        txt3.BorderBrush = CovertorBrush("#006FFF");
                        break;
                    case 4:
                        Storyboard.SetTarget(blinkAnimation, MyRectangle4);
                        txt4.BorderBrush = CovertorBrush("#006FFF");
                        break;
                    default:
                        txt1.BorderBrush = CovertorBrush("#006FFF");
                        break;
                }
            }
            else
            {
                txt1.BorderBrush = CovertorBrush("#F33B04");
                txt2.BorderBrush = CovertorBrush("#F33B04");
                txt3.BorderBrush = CovertorBrush("#F33B04");
                txt4.BorderBrush = CovertorBrush("#F33B04");

            }
            storyboard.Begin();
        }
    }
}
