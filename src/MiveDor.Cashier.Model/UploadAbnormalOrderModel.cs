using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 异常订单信息
    /// </summary>
    public class OperateRecordListItem
    {
        /// <summary>
        /// 授权类型对应的枚举值
        /// </summary>
        public EnumAbnormalType abnormalType { get; set; }

        /// <summary>
        /// 授权用户名
        /// </summary>
        public string accreditUser { get; set; }

        /// <summary>
        /// 授权用户编号
        /// </summary>
        public long accreditUserId { get; set; }

        /// <summary>
        /// 退货金额(总金额=原单金额(优惠后金额)*退货数量)
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 异常订单数据
        /// </summary>
        public List<OperateDetailListItem> operateDetailList { get; set; }

        /// <summary>
        /// 原商城订单编码
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 原单金额
        /// </summary>
        public decimal originalAmount { get; set; }

        /// <summary>
        /// 原单售价
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 规格ID/SKU
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName { get; set; }

        /// <summary>
        /// 执行用户
        /// </summary>
        public string workUser { get; set; }

        /// <summary>
        /// 执行用户编号
        /// </summary>
        public long workUserId { get; set; }

        /// <summary>
        /// 客户端表中的异常自增ID
        /// </summary>
        public long clientAbnormalId { get; set; }

        /// <summary>
        /// 退换的原单id
        /// </summary>
        public long clientOrderId { get; set; }

        /// <summary>
        /// 唯一标志
        /// </summary>
        public string memo { get; set; }
    }
    /// <summary>
    /// 异常订单数量信息
    /// </summary>
    public class OperateDetailListItem
    {
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 原单金额
        /// </summary>
        public decimal originalAmount { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 规格ID/SKU
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName { get; set; }

        /// <summary>
        /// 唯一标志
        /// </summary>
        public string memo { get; set; }
    }

    /// <summary>
    /// 异常订单上传实体类
    /// </summary>
    public class UploadAbnormalOrderModel
    {
        /// <summary>
        /// 客户端版本
        /// </summary>
        public string clientVersion { get; set; }

        /// <summary>
        /// 获取订单异常数据
        /// </summary>
        public List<OperateRecordListItem> operateRecordList { get; set; }

        /// <summary>
        /// 收银机ID/删除授权该字段为收银机全打sku
        /// </summary>
        public long posId { get; set; }

        /// <summary>
        /// 门店收银机编码
        /// </summary>
        public string posNo { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 业务来源
        /// </summary>
        public int systemType { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }
    }
}
