namespace MiveDor.Cashier.Infrastructure.Model
{
    /// <summary>
    /// 隐藏会员信息
    /// </summary>
    public class ReceptionHideMemberInfoConfig
    {
        /// <summary>
        /// 会员卡号
        /// </summary>
        public bool memberNo { get; set; } = true;
        /// <summary>
        /// 会员卡号 - 手机号
        /// </summary>
        public bool memberPhone { get; set; } = true;
        /// <summary>
        /// 会员卡号 - 会员姓名
        /// </summary>
        public bool memberName { get; set; } = true;
        /// <summary>
        /// 是否开启 隐藏会员信息
        /// </summary>
        public bool isEnable { get; set; } = true;
    }
}
