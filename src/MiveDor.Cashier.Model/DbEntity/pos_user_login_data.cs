namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Saved login details. rememberAccount is a short, where 1 keeps the account and 0 does not.
    /// </summary>
    public class pos_user_login_data
    {
        /// <summary>
        /// 登陆类型 userName 用户名登陆 verify 验证码登陆
        /// </summary>
        public string loginType { get; set; }
        public string userid { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 密码或验证码 你想输入啥就输入啥
        /// </summary>

        public string verifyTxt { get; set; }

        /// <summary>
        /// 记住账户 1记住 0不记住
        /// </summary>
        public short rememberAccount { get; set; }
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNo { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminalNo { get; set; }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string storeNo { get; set; }
        public int apiver { get; set; }
        /// <summary>
        /// system_data and user_data are stored as plain strings. Their format is set by whatever
        /// writes them.
        /// </summary>
        public string system_data { get; set; }
        public string user_data { get; set; }
        /// <summary>
        /// The update date is text, not DateTime, like the other dates in these records.
        /// </summary>
        public string update_date { get; set; }

        /// <summary>
        /// 保存一段时间特殊的权限
        /// </summary>
        public string authorities { get; set; }

        /// <summary>
        /// 保存临时特殊的权限
        /// </summary>
        public string specialAuth { get; set; }


        public string defultPassword { get; set; }

    }
}
