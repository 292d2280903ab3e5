/*
 * Extends ToggleButton with a normal and a selected image, background and foreground, plus a set
 * of coupon fields that styles or the code filling the button can read. Only TContent is a
 * dependency property. Every other member is a plain auto-property, so bindings to them read the
 * value once and get no change notification.
 */
using HandyControl.Controls;
using MiveDor.Cashier.Model.Enums;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    public class CustomToggleButton : ToggleButton
    {
        #region NomalImageSource 按钮未被选中时背景图片 
        /// <summary>
        /// The class holds both images and never swaps them itself; choosing one by IsChecked is
        /// left to styling.
        /// </summary>
        public ImageSource NomalImageSource { get; set; }
        #endregion

        #region SelectedImageSource 按钮被选中时背景图片 
        public ImageSource SelectedImageSource { get; set; }
        #endregion

        /// <summary>
        /// Registered with an empty-string default, so bindings and triggers see its changes,
        /// unlike the neighbouring plain properties.
        /// </summary>
        public string TContent
        {
            get { return (string)GetValue(TContentProperty); }
            set { SetValue(TContentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TContentProperty =
            DependencyProperty.Register(nameof(TContent), typeof(string), typeof(CustomToggleButton), new PropertyMetadata(string.Empty));

        #region NomalBackground 按钮未被选中时的背景色
        public Brush NomalBackground { get; set; }
        #endregion

        #region Selectedbackground 按钮被选中时的背景色
        public Brush Selectedbackground { get; set; }
        #endregion

        public Brush NomalForground { get; set; }

        public Brush SelectedForground { get; set; }

        #region 附属内容的高度 
        public int SubContentHeight { get; set; }
        #endregion

        #region 【优惠券】 优惠金额 
        /// <summary>
        /// Coupon values are only stored here for reading back; the button does no calculation with
        /// Amount, DeductionAmount or excludeAmount.
        /// </summary>
        public decimal Amount { get; set; }
        #endregion

        #region 【优惠券】 赠送内容 
        public string GiftInfo { get; set; }
        #endregion

        #region 【优惠券】 显示到内容控件的内容，金额类型就显示金额，赠品就显示赠送内容
        public string ContentNew { get; set; }
        #endregion

        #region 【优惠券】 时间
        public string Time { get; set; }
        #endregion

        #region 【优惠券】 金额--满减，折扣，固定金额
        public string AmountName { get; set; }
        #endregion

        #region  【优惠券】 适用范围
        public string SuitRange { get; set; }
        #endregion

        #region 【优惠券】 优惠券名称
        public string CouponName { get; set; }
        #endregion

        #region 【优惠券】 数量描述
        public string Quantity { get; set; }
        #endregion

        #region 【优惠券】 类型
        /// <summary>
        /// Names keep their mixed casing, such as couponMode and excludeAmount, and bindings must
        /// spell them exactly.
        /// </summary>
        public CouponMode couponMode { get; set; }
        #endregion

        #region 【优惠券】  buy == 优惠金额 ，reward == 赠送金额
        public decimal DeductionAmount { get; set; }
        #endregion

        #region 【优惠券】 排除不参与优惠的金额
        public decimal excludeAmount { get; set; }
        #endregion
    }
}
