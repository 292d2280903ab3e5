namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 条码秤组中的一个条码秤地址
    /// </summary>
    public class BalanceAddress
    {
        /// <summary>
        /// 条码秤组Id
        /// </summary>
        public long balanceId { get; set; }

        public string ip { get; set; }

        public string port { get; set; }
    }
}
