/*
 * Holds one downloaded payment method row as the sync process fills it. The attribute ties it to
 * the PayMode data code and its download path. Its identity and change tracking come from
 * DownloadItem, while these members carry display, statistics, cash-box and rounding settings.
 * StoreID and TenantID are strings here.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 下载的付款方式，与PosPayMode同存于pos_pay_mode
    /// </summary>
    [DownloadDataMeta(DataCode = "PayMode", DataName = "付款方式", ApiPath = "pay/master/incremental/download/listpaymaster")]
    public class DownloadPayModel : DownloadItem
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

        /// <summary>
        /// ConvertToPaymentMethod maps this sign to MiveDorPaymentMethod: an empty sign gives None,
        /// and a sign that matches no Code gives Other.
        /// </summary>
        public string Pmsign { get; set; }

        //门店ID
        public string StoreID { get; set; }

        //租户ID
        public string TenantID { get; set; }

        //内置数据
        public bool BuiltIn { get; set; }

        /// <summary>
        /// Deleted methods remain as rows marked by this flag.
        /// </summary>
        public bool DeleteFlag { get; set; }

        //排序
        public int Sort { get; set; }

        //从卡
        public bool SecondaryCard { get; set; }

        //打开钱箱
        public bool openCashBox { get; set; }

        //四舍五入保留精度
        public int RoundType { get; set; }
    }
}
