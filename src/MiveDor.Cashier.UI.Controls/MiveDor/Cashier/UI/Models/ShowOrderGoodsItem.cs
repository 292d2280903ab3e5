using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.UI.Controls.Order;

namespace MiveDor.Cashier.UI.Models
{
    /// <summary>
    /// 订单商品的一行显示内容（OrderGoodsItem 由订单明细生成）
    /// </summary>
    public class ShowOrderGoodsItem
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodsName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal GoodsQuantity { get; set; }

        /// <summary>
        /// 称重单位，计件商品为空
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 首个优惠类型
        /// </summary>
        public PreferentialType PreferentialType { get; set; }

        /// <summary>
        /// 折扣方式
        /// </summary>
        public DiscountType DistType { get; set; }

        /// <summary>
        /// 优惠后金额（显示文字）
        /// </summary>
        public string DiscountedPrice { get; set; }

        /// <summary>
        /// 原价金额（显示文字）
        /// </summary>
        public string OriginalPrice { get; set; }
    }
}
