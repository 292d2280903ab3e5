/*
 * Plain picking settings without change notification, where IsPickingQuantity gates two dependent
 * flags.
 */
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 挑货系统设置
    /// </summary>
    public class PickingSysSetting
    {
        /// <summary>
        /// 是否开启了库存数量设置
        /// </summary>
        public bool IsPickingQuantity { get; set; }
        private bool isPickingQuantity_Lt;

        /// <summary>
        /// 允许库存少于0 时开单
        /// </summary>
        public bool IsPickingQuantity_Lt
        {
            // Returns the stored flag only while IsPickingQuantity is true, otherwise false; the
            // setter always stores, so a value set while the master switch is off reappears once
            // it is turned on.
            get { return IsPickingQuantity ? isPickingQuantity_Lt : IsPickingQuantity; }
            set { this.isPickingQuantity_Lt = value; }
        }
        
        private bool isPickingQuantity_Gt;
        /// <summary>
        /// 挑菜时，商品数量大于 库存数量
        /// </summary>
        public bool IsPickingQuantity_Gt {
            get { return IsPickingQuantity ? isPickingQuantity_Gt : IsPickingQuantity; }
            set { this.isPickingQuantity_Gt = value; }
        }

        /// <summary>
        /// 是否检查库存
        /// </summary>
        public bool IsPickingStockQuantity { get; set; }
    }
}
