using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 条码秤组（pos_electronic_balance的一行），同一组可有多个IP地址
    /// </summary>
    public class BarCodeBalanceModel
    {
        public long id { get; set; }

        /// <summary>
        /// 条码秤组Id
        /// </summary>
        public long balanceId { get; set; }

        /// <summary>
        /// 条码秤组名称
        /// </summary>
        public string balanceName { get; set; }

        /// <summary>
        /// 条码秤品牌（BarCodeScaleModel）
        /// </summary>
        public long balanceBrandId { get; set; }

        public string balanceBrandName { get; set; }

        /// <summary>
        /// 连接状态
        /// </summary>
        public int connStatus { get; set; }

        /// <summary>
        /// IP地址列表的Json（pos_electronic_balance.ipAddress）
        /// </summary>
        public string strIpAddress { get; set; }

        /// <summary>
        /// IP地址列表，由strIpAddress解析
        /// </summary>
        public List<BalanceAddress> listAddress { get; set; }

        public string port { get; set; }

        /// <summary>
        /// 传秤状态
        /// </summary>
        public int sendStatus { get; set; }

        public long tenantId { get; set; }

        public string storeId { get; set; }
    }
}
