using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 积分兑换订单明细
    /// </summary>
    public class PointExchangeOrderItem : TenantStoreEntityBase
    {
        /// <summary>
        /// 班次Id
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 收银机
        /// </summary>
        public long PosId { get; set; }

        /// <summary>
        /// 收银机Code
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// 积分兑换订单Id
        /// </summary>
        public long ExchangeOrderId { get; set; }       
        /// <summary>
        /// 积分兑换商品类型
        /// </summary>
        public PointExchangeGoodsType ExchangeGoodsType { get; set; }

        /// <summary>
        /// 积分兑换方案ID
        /// </summary>
        public long ExchangeSchemeId { get; set; }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 扫码枪条码
        /// </summary>
        public string SubNo { get; set; }
        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId { get; set; }
        /// <summary>
        /// 商品名
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 规格名
        /// </summary>
        public string SpecName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 兑换数量
        /// </summary>
        public int ExchangeQuantity { get; set; }
        /// <summary>
        /// 积分消耗
        /// </summary>
        public int PointSpent { get; set; }
        /// <summary>
        /// 金额消耗
        /// </summary>
        public decimal AmountSpent { get; set; }
        /// <summary>
        /// 创建用户Id
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 创建用户编号
        /// </summary>
        public string CreateUserNo { get; set; }
        /// <summary>
        /// 创建用户名称
        /// </summary>
        public string CreateUserName { get; set; }
    }
}
