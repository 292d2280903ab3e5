namespace MiveDor.Cashier.Model.DbEntity
{
    using System;

    using MiveDor.Cashier.Infrastructure.Attr;
    using MiveDor.Cashier.Infrastructure.Model.Sync;

    /// <summary>
    /// The pos member level.
    /// </summary>
    [DownloadDataMetaAttribute(DataCode = "MemberLevel", DataName = "会员等级", ApiPath = "memberlevel/incremental/download/list")]
    public class PosMemberLevel : DownloadItem
    {
        #region 折扣方式 Discountmode

        /// <summary>
        /// 折扣方式
        /// </summary>
        public string Discountmode { get; set; }

        #endregion

        #region 折扣率 Discountrate

        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal Discountrate { get; set; }

        #endregion

        #region 备注 Memo

        /// <summary>
        /// 备注（String（行程说明等））
        /// </summary>
        public string Memo { get; set; }

        #endregion

        #region 等级编码 Mlcode

        /// <summary>
        /// 等级编码
        /// </summary>
        public string Mlcode { get; set; }

        #endregion

        #region 等级名称 Mlname

        /// <summary>
        /// 等级名称
        /// </summary>
        public string Mlname { get; set; }

        #endregion

        #region 吸纳积分 MlIntegral

        /// <summary>
        /// 是否可以吸纳积分
        /// </summary>
        public bool MlIntegral { get; set; }

        #endregion

        #region 线上优惠 Onlinetype

        /// <summary>
        ///  线上优惠
        /// </summary>
        public bool Onlinetype { get; set; }

        #endregion

        #region 租户Id 租户POS连接码 TenantID

        /// <summary>
        /// 租户Id
        /// 租户POS连接码
        /// </summary>
        public string TenantID { get; set; }

        #endregion

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createuser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyuser { get; set; }
    }
}
