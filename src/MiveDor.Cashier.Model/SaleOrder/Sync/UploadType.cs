using System.Collections.Generic;

namespace MiveDor.Cashier.Model.SaleOrder.Sync 
{
    #region AbnormalOrderReturnData
    /// <summary>
    /// Abnormal-order reply: a tenant id and the client-side ids of its abnormal orders, all as
    /// strings.
    /// </summary>
    public class AbnormalOrderReturnData
    {
        public string tenantId { get; set; }
        public List<string> clientAbnormalId { get; set; }
    } 
    #endregion

    /// <summary>
    /// One payment method's share of one order line. sharedAmount, sharedPercent and sharedPoint
    /// hold that share of money, ratio and points.
    /// </summary>
    public class UploadOrderItemPay
	{
		public long id
		{
			get;
			set;
		}
		public long orderId
		{
			get;
			set;
		}
		public long orderFlowId
		{
			get;
			set;
		}
		/// <summary>
		/// 订单子项 ID 主键
		/// </summary>
		public long orderDetailId
		{
			get;
			set;
		}
		/// <summary>
		/// 商品 ID
		/// </summary>
		public long productId
		{
			get;
			set;
		}
		/// <summary>
		/// 规格 ID
		/// </summary>
		public long specId
		{
			get;
			set;
		}
		/// <summary>
		/// 商家供应商
		/// </summary>
		public long supplierId
		{
			get;
			set;
		}
		/// <summary>
		/// 支付方式 ID
		/// </summary>
		public long payMethodId
		{
			get;
			set;
		}
		/// <summary>
		/// 支付方式标识
		/// </summary>
		public string payMethodSign
		{
			get;
			set;
		}
		/// <summary>
		/// 支付方式名称
		/// </summary>
		public string payMethodName
		{
			get;
			set;
		}
		/// <summary>
		/// 分摊金额
		/// </summary>
		public decimal sharedAmount
		{
			get;
			set;
		}
		/// <summary>
		/// 分摊比例
		/// </summary>
		public decimal sharedPercent
		{
			get;
			set;
		}
		/// <summary>
		/// 分摊积分
		/// </summary>
		public decimal sharedPoint
		{
			get;
			set;
		}

        /// <summary>
        /// Explicit empty constructor; all fields start at zero or null.
        /// </summary>
        public UploadOrderItemPay()
        {
        }
    }
}
