/*
 * Holds one authorized-operation record for an order. It stores who authorized the operation and
 * who carried it out, the kind of operation as an EnumAbnormalType, and the business source. It
 * also carries the amounts, prices and product involved, plus upload status, message and try
 * count. Per-line details travel in operateDetailList, and each PosOrderAbnormalDetail in it
 * points back to this record through its abnormalId; the list's own comment says those details are
 * kept in a separate table rather than in this row.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 异常订单（授权操作记录，pos_order_abnormal），待上传
    /// </summary>
    public class PosOrderAbnormal
    {
        /// <summary>
        /// id is the value that each PosOrderAbnormalDetail.abnormalId refers to, so it must be
        /// known before detail lines are linked to this record.
        /// </summary>
        public long id { get; set; }

        public long tenantId { get; set; }

        public long storeId { get; set; }

        //订单ID
        public long orderId { get; set; }

        //订单号
        public string orderNo { get; set; }

        //异常类型
        public EnumAbnormalType abnormalType { get; set; }

        //业务来源
        public EnumSystemType systemType { get; set; }

        //授权用户名
        public string accreditUser { get; set; }

        //授权用户编号
        public long accreditUserId { get; set; }

        //执行用户
        public string workUser { get; set; }

        //执行用户编号
        public long workUserId { get; set; }

        /// <summary>
        /// createDate is a string, not a DateTime, so its format is whatever the writer supplies
        /// and any ordering or comparison on it is textual.
        /// </summary>
        public string createDate { get; set; }

        //收银机编码
        public string posNo { get; set; }

        //设备号
        public string deviceId { get; set; }

        //客户端版本
        public string clientVersion { get; set; }

        //金额
        public decimal amount { get; set; }

        //优惠金额
        public decimal discountAmount { get; set; }

        //原单金额
        public decimal originalAmount { get; set; }

        //数量
        public decimal quantity { get; set; }

        //原价
        public decimal originalPrice { get; set; }

        //单价
        public decimal price { get; set; }

        public long productId { get; set; }

        public string productName { get; set; }

        public long specId { get; set; }

        public string specName { get; set; }

        public string barCode { get; set; }

        public string memo { get; set; }

        //上传状态 0 未上传 1 已上传
        public int uploadstatus { get; set; }

        public string uploadmessage { get; set; }

        /// <summary>
        /// trycount is a plain int counter beside uploadstatus and uploadmessage; no bound or reset
        /// is enforced in this class.
        /// </summary>
        public int trycount { get; set; }

        /// <summary>
        /// 异常明细（不存库，存于pos_abnormal_detail）
        /// </summary>
        public List<PosOrderAbnormalDetail> operateDetailList { get; set; }
    }
}
