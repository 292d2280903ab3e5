/*
 * A ToggleButton that carries one PLUS member plan (name, price and valid days) plus four brushes
 * for the checked and unchecked background and foreground. They are plain CLR properties, not
 * dependency properties, so they cannot be the target of a data binding or a style setter, and
 * changing them raises no notification.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// PLUS会员方案按钮：方案名称、价格、有效天数，选中与未选中各有背景色和字体色
    /// </summary>
    public class BuyPlusMemberEquityPlan : ToggleButton
    {
        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 有效天数
        /// </summary>
        public int ValidDay { get; set; }

        #region NomalBackground 按钮未被选中时的背景色
        public Brush NomalBackground { get; set; }
        #endregion

        #region Selectedbackground 按钮被选中时的背景色
        public Brush Selectedbackground { get; set; }
        #endregion

        /// <summary>
        /// Foreground counterparts of the two background brushes above, for the unchecked and
        /// checked states.
        /// </summary>
        public Brush NomalForground { get; set; }

        public Brush SelectedForground { get; set; }
    }
}
