using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 交班小票上传服务器的实体类
    /// </summary>
    public class ShiftTicketsUploadModelV2
    {
        /// <summary>
        /// 交班记录ID
        /// </summary>
        public long id { get; set; }

        public long tenantId { get; set; }

        public long storeId { get; set; }

        public string storeNo { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public long workerId { get; set; }

        public string workerNo { get; set; }

        public string workerName { get; set; }

        /// <summary>
        /// 班次号
        /// </summary>
        public string shiftNo { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        public string shiftName { get; set; }

        /// <summary>
        /// 上班时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 第一笔交易时间
        /// </summary>
        public string firstDealTime { get; set; }

        /// <summary>
        /// 最后一笔交易时间
        /// </summary>
        public string endDealTime { get; set; }

        /// <summary>
        /// 交班时间
        /// </summary>
        public string shiftTime { get; set; }

        public string posNo { get; set; }

        public string deviceId { get; set; }

        public string deviceName { get; set; }

        public string ip { get; set; }

        /// <summary>
        /// 备用金
        /// </summary>
        public decimal imprest { get; set; }

        /// <summary>
        /// 实际上交金额
        /// </summary>
        public string actualAmount { get; set; }

        /// <summary>
        /// 交班金额
        /// </summary>
        public decimal shiftAmount { get; set; }

        public string memo { get; set; }

        /// <summary>
        /// 是否包含商城订单
        /// </summary>
        public bool mallIncluded { get; set; }

        /// <summary>
        /// 是否包含商品明细
        /// </summary>
        public bool productIncluded { get; set; }

        /// <summary>
        /// 付款项明细
        /// </summary>
        public List<ShiftItem> shiftItems { get; set; }
    }
}
