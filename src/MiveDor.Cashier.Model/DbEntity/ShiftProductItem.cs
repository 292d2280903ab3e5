using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 交班小票商品信息，默认商品销售
    /// </summary>
    public class ShiftProductItem : TenantStoreEntityBase
    {
        /// <summary>
        /// 交班记录Id
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 规格编号
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public long CreateUserId { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
}
