using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 全局对象
    /// </summary>
    public class GlobalObject
    {
        /// <summary>
        /// 销售相关设置
        /// </summary>
        public static SaleConfig SaleConfig { get; set; } = new SaleConfig();
        /// <summary>
        /// 显示快捷键
        /// </summary>
        public static bool IsShowShortcutKey { get; set; } = true;

        /// <summary>
        /// 订单是否启用菜品共享
        /// </summary>
        public static bool IsDiscountSharing { get; set; }
    }
}
