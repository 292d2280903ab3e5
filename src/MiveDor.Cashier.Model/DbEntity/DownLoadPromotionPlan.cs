using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Model.Enums;
using Mapster;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 自动更新促销方案表
    /// </summary>
    [DownloadDataMetaAttribute(DataCode = "PosPlan", DataName = "促销方案", ApiPath = "promotion/incremental/download/ordeLlist")]
    public class DownLoadPromotionPlan : DownloadItem
    {
        /// <summary>
        /// 全线下门店
        /// </summary>
        public bool allOfflineStore { get; set; }
        /// <summary>
        /// 全线上门店有效状态
        /// </summary>
        public bool allOnlineStore { get; set; }
        /// <summary>
        /// 确认时间
        /// </summary>
        public string confirmDate { get; set; }
        /// <summary>
        /// 确认人
        /// </summary>
        public string confirmUser { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endDate { get; set; }
        /// <summary>
        /// 全会员等级
        /// </summary>
        public bool memberLevelALL { get; set; }
        /// <summary>
        /// 会员专享
        /// </summary>
        public bool onlyMemberFlag { get; set; }
        /// <summary>
        /// 促销方案编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 促销整体折扣
        /// </summary>
        public decimal poDiscount { get; set; }
        /// <summary>
        /// 方案方式
        /// a 优惠价, b 折扣, c 每满多少减少
        /// </summary>
        public PromotionMode poMode { get; set; }
        /// <summary>
        /// 促销方案名称
        /// </summary>
        public string poName { get; set; }
        /// <summary>
        /// 促销状态
        /// 1 保存未提交, 2 审核中, 3 审核未通过, 4 审核通过, 5 作废
        /// </summary>
        public EnumConfirmStatus poStatus { get; set; }
        /// <summary>
        /// 促销方案使用范围
        /// B 部分商品, A 全部商品
        /// </summary>
        public ProductScope poType { get; set; }

        /// <summary>
        /// 促销星期
        /// </summary>
        public string promotionDay { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startDate { get; set; }
        /// <summary>
        /// 中止时间
        /// </summary>
        public string stopDate { get; set; }
        /// <summary>
        /// 中止标记
        /// </summary>
        public bool stopFlag { get; set; }
        /// <summary>
        /// 中止人
        /// </summary>
        public string stopUser { get; set; }
        /// <summary>
        /// 全部门店
        /// </summary>
        public bool storeall { get; set; }
        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 优惠券
        /// </summary>
        public bool coupon { get; set; }
        /// <summary>
        /// 会员积分
        /// </summary>
        public bool point { get; set; }
        /// <summary>
        /// 特价
        /// </summary>
        public bool specialOffer { get; set; }
        /// <summary>
        /// 多次享受
        /// </summary>
        public bool multiple { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public bool gainPoint { get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 有效状态
        /// </summary>
        public string effectiveStatus { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 详情集
        /// </summary>
        public List<PromotionPlanDetail> promotionDetailList { get; set; }
        /// <summary>
        /// 会员等级集合
        /// </summary>
        public List<PromotionPlanMember> promotionMemberLevelList { get; set; }
        /// <summary>
        /// 门店集合
        /// </summary>
        public List<PromotionPlanShop> promotionStoreList { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>
        public int storeId { get; set; }

        /// <summary>
        /// 删除标记
        /// </summary>
        public bool deleteFlag { get; set; }

        /// <summary>
        /// 开始时刻
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 结束时刻
        /// </summary>
        public string endTime { get; set; }

    }

}
