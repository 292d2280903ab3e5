namespace MiveDor.Cashier.Model.DbEntity
{
    using MiveDor.Cashier.Infrastructure.Attr;
    using MiveDor.Cashier.Infrastructure.Model;
    using MiveDor.Cashier.Infrastructure.Model.Sync;


    /// <summary>
    /// 会员积分规则详情
    /// </summary>
    [DownloadDataMeta(DataCode = "MemberPointRuleDetail", DataName = "积分规则详情")]
    public class PosMemberPointRuleDetail : PosBase 
    {
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        ///得分积分
        /// </summary>
        public decimal Point { get; set; }

        /// <summary>
        ///参与积分的币种ID
        /// </summary>
        public string MarkID { get; set; }

        /// <summary>
        ///1.按金额累计 2.按笔数累计
        /// </summary>
        public int Marktype { get; set; }

        /// <summary>
        ///主表ID
        /// </summary>
        public string MasterID { get; set; }

        /// <summary>
        ///备注 (String行程说明等)
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 租户Id
        /// 租户POS连接码
        /// </summary>
        public string TenantID { get; set; }
    }
}
