namespace MiveDor.Cashier.Model.DbEntity
{
    using MiveDor.Cashier.Infrastructure.Attr;
    using MiveDor.Cashier.Infrastructure.Model;
    using MiveDor.Cashier.Infrastructure.Model.Sync;
    using MiveDor.Cashier.Model.Enums;



    /// <summary>
    /// 会员积分规则
    /// </summary>
    [DownloadDataMeta(DataCode = "MemberPointRule", DataName = "积分规则")]
    public class PosMemberPointRule : PosBase 
    {
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 应用租户Id
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 积分规则名称
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 会员等级Id
        /// </summary>
        public long memberLevelId { get; set; }
        /// <summary>
        /// 积分类型 
        /// 1 消费积分 2 充值积分
        /// </summary>
        public PointType pointType { get; set; }
        /// <summary>
        /// 无条码商品也参与积分
        /// </summary>
        public bool noBarCodePoint { get; set; }
      
        /// <summary>
        /// 其他消费方式占比
        /// </summary>
        public decimal otherSale { get; set; }
        /// <summary>
        /// 会员生日显示倍数
        /// </summary>
        public decimal birthdayMultiple { get; set; }
        /// <summary>
        /// 会员生日当周倍数
        /// </summary>
        public decimal birthWeekMultiple { get; set; }
        /// <summary>
        /// 会员生日当月倍数
        /// </summary>
        public decimal birthMonthMultiple { get; set; }

        /// <summary>
        /// 当前规则对应 星期多倍积分
        /// </summary>
        public string weekDayPointDetail { get; set; }

        /// <summary>
        /// 当前规则对应 日期多倍积分
        /// </summary>
        public string weekDatePointDetail { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// 是否适用所有门店
        ///（是：则优惠适用于连锁下所有门店，
        ///  否：适用于下方【适用门店】选项选中的门店）
        /// </summary>
        public bool matchAll { get; set; }

        /// <summary>
        /// 支持门店Id
        /// 当前为单选
        /// </summary>
        public long matchStoreId { get; set; }

        /// <summary>
        /// 是否手工赠送
        /// </summary>
        public bool isManual{ get; set; }
    }
}
