using System.Windows.Controls;
using System.Windows;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Radio button with a count badge. The template parts PART_CornerMarkBorder and
    /// PART_CornerMarkTxt show CornerMark, and the badge is hidden when CornerMark is 0.
    /// </summary>
    public class ConerMarkRadioButton :RadioButton
    {
        Border PART_CornerMarkBorder;
        TextBlock PART_CornerMarkTxt;

        public int CornerMark
        {
          
            get { return (int)GetValue(CornerMarkProperty); }
            set { SetValue(CornerMarkProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CornerMark.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CornerMarkProperty =
            DependencyProperty.Register("CornerMark", typeof(int), typeof(ConerMarkRadioButton), new PropertyMetadata(0,CornerMarkChangedCallBack));

        /// <summary>
        /// Can run before the template is applied. GetTemplateChild then returns null and nothing
        /// changes, and the Loaded handler sets the first state.
        /// </summary>
        private static void CornerMarkChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConerMarkRadioButton radioButton = d as ConerMarkRadioButton;
            Border border = radioButton.GetTemplateChild("PART_CornerMarkBorder") as Border;
            if (border != null)
            {
                //赋值的时候可能数据未获取到，当前判断基本类型
                if (e.NewValue.ToString() != "0")
                {
                    border.Visibility = Visibility.Visible;
                    TextBlock markTxt = radioButton.GetTemplateChild("PART_CornerMarkTxt") as TextBlock;
                    if (markTxt != null)
                    {
                        // Badge width is the text width plus 10, at least 20: a text 6 wide gives
                        // 20, one 25 wide gives 35. ActualWidth is the last measured width and can
                        // still belong to the previous number.
                        if ((markTxt.ActualWidth + 10) <= 20)
                        {
                            border.Width = 20;
                        }
                        else
                        {
                            border.Width = markTxt.ActualWidth + 10;
                        }
                    }
                   
                }
                else
                {
                    border.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Plain CLR properties: they cannot be bound, styled or animated. BorderThickness hides
        /// Control.BorderThickness for code that goes through this type.
        /// </summary>
        public CornerRadius CornerRadius { get; set; }

        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// Defaults are 82 wide and 36 high.
        /// </summary>
        public int BorderWidth { get; set; } = 82;
        public int BorderHeight { get; set; } = 36;

        public ConerMarkRadioButton()
        {
            this.Loaded += ConerMarkToggleButton_Loaded;
        }

        /// <summary>
        /// Parts are looked up once; after the fields are set, later Loaded events do nothing. The
        /// first width here is the text width plus 10, without the 20 minimum.
        /// </summary>
        private void ConerMarkToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (PART_CornerMarkTxt == null)
            {
                PART_CornerMarkTxt = this.GetTemplateChild("PART_CornerMarkTxt") as TextBlock;
                if (PART_CornerMarkTxt != null)
                {
                    if (PART_CornerMarkBorder == null)
                    {
                        PART_CornerMarkBorder = this.GetTemplateChild("PART_CornerMarkBorder") as Border;
                        if (PART_CornerMarkBorder != null)
                        {
                            PART_CornerMarkBorder.Width = PART_CornerMarkTxt.ActualWidth + 10;
                        }
                        if (CornerMark == 0)
                        {
                            PART_CornerMarkBorder.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

    }
}
