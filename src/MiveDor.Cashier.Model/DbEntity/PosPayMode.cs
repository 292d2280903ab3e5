/*
 * Describes a payment method as a flat record: its name, sign, flags for points and for front-desk
 * and recharge statistics, sort order, cash-box and rounding settings. The DownloadDataMeta
 * attribute registers it under the data code PayMode, and a static Empty instance gives a
 * placeholder.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Unlike the warehouse and worker entities, this attribute sets neither ApiPath nor DataScope.
    /// </summary>
    [DownloadDataMeta(DataCode = "PayMode", DataName = "付款方式")]
    public class PosPayMode: PosBase
    {
        //备注
        public string Memo { get; set; }

        public string Pmbackstage { get; set; }

        //是否积分
        public bool Pmintegral { get; set; }

        public string Pmname { get; set; }

        //收款科目
        public string Pmnetreceipts { get; set; }

        //参与前台支付统计
        public bool Pmreception { get; set; }

        //参与充值统计
        public bool Pmrecharge { get; set; }

        public string Pmsign { get; set; }

        //门店ID
        public string StoreID { get; set; }

        //租户ID
        public string TenantID { get; set; }

        //内置数据
        public bool BuiltIn { get; set; }

        public bool DeleteFlag { get; set; }

        /// <summary>
        /// ID is a long, while StoreID and TenantID in this class are strings.
        /// </summary>
        public long ID { get; set; }

        //排序
        public int Sort { get; set; }

        //从卡
        public bool SecondaryCard { get; set; }

        /// <summary>
        /// 打开钱箱
        /// </summary>
        public bool openCashBox { get; set; }

        /// <summary>
        /// 四舍五入保留精度
        /// 0 不保留
        /// 1 百圆          个位保留为0   81.4 --> 80         25.6 -->32
        /// 2 十圆          个位十位保留为0   81.4 --> 1E2 = 100  129.9 --> 1E2 = 100
        /// 3 千分位        个位十位百位保留为0   2187 --> 2E3 = 2000     22.1 --> 0E3 = 0
        /// </summary>
        public int RoundType { get; set; }

        /// <summary>
        /// Empty is one static instance shared by every reader of the field. Its Pmsign and Pmname
        /// are empty strings rather than null, and every other property is left at its default.
        /// </summary>
        public static PosPayMode Empty = new PosPayMode
        {
            Pmsign = "",
            Pmname = ""
        };
    }
}
