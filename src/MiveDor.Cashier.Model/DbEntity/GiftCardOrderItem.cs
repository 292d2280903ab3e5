using MiveDor.Cashier.Common.Enums;
using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 礼品卡制卡单，
    /// 制一张卡对应一条记录
    /// </summary>
    public class GiftCardOrderItem : TenantStoreEntityBase
    {

        /// <summary>
        /// 班次ID
        /// </summary>
        public long ShiftId { get; set; }


        /// <summary>
        /// 机器ID
        /// </summary>
        public long PosId { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 订单明细序号,分单号
        /// </summary>
        public string ItemOrderNo { get; set; }
        /// <summary>
        /// 交易方向
        /// </summary>
        public SaleOrderType DirectionType { get; set; }




        /// <summary>
        /// 方案ID
        /// </summary>
        public long GiftSchemaId { get; set; }

        /// <summary>
        /// 卡种ID
        /// </summary>
        public long GiftCardId { get; set; }
        /// <summary>
        /// 礼品卡卡号
        /// </summary>
        public string GiftCardNo { get; set; }
        /// <summary>
        /// 芯片号
        /// </summary>
        public string GiftCardChipNo { get; set; }
        /// <summary>
        /// 礼品卡卡种名称
        /// </summary>
        public string GiftCardName { get; set; }

        /// <summary>
        /// 票面价格
        /// </summary>
        public decimal FaceAmount { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 实付金额，实收金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 有效期开始日期
        /// </summary>
        public DateTime ValidBeginDate { get; set; }

        /// <summary>
        /// 有效期限结束日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }


        /// <summary>
        /// Creator snapshot for the card issue entry, copied at issue time like the order's creator
        /// fields.
        /// </summary>
        public long CreateUserId { get; set; }
        public string CreateUserNo { get; set; }
        public string CreateUserName { get; set; }
        public DateTime CreateTime { get; set; }


    }
}
