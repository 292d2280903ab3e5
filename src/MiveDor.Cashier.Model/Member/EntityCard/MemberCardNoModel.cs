namespace MiveDor.Cashier.Model.Member.EntityCard
{
    /// <summary>
    /// 会员卡号
    /// </summary>
    public class MemberCardNoModel
    {
        /// <summary>
        /// 账户可用额度
        /// </summary>
        public decimal accountLimit { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal balanceAmount { get; set; }
        /// <summary>
        /// 卡介质
        /// </summary>
        public string cardMedia { get; set; }
        /// <summary>
        /// 卡号  
        /// </summary>
        public string cardNo { get; set; }
        /// <summary>
        /// 转钱包保持本金
        /// </summary>
        public decimal changePurseAmount { get; set; }
        /// <summary>
        /// 芯片号   
        /// </summary>
        public string chipNo { get; set; }
        /// <summary>
        /// 创建日期  
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal cutAmount { get; set; }
        /// <summary>
        /// 折扣积分
        /// </summary>
        public decimal cutPoint { get; set; }
        /// <summary>
        /// 到期日期  
        /// </summary>
        public string expiryDate { get; set; }
        /// <summary>
        /// 赠送本金
        /// </summary>
        public decimal giftAmount { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal giftPoint { get; set; }
        /// <summary>
        /// 为了服务器和pos端表结构统一不要用
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 绑定会员卡
        /// </summary>
        public long makeId { get; set; }
        /// <summary>
        /// 为了服务器和pos端表结构统一不要用
        /// </summary>
        public long memberId { get; set; }
        /// <summary>
        /// 备注  
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 修改日期  
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 其他金额
        /// </summary>
        public decimal otherAmount { get; set; }
        /// <summary>
        /// 其他积分
        /// </summary>
        public decimal otherPoint { get; set; }
        /// <summary>
        /// 积分     
        /// </summary>
        public decimal point { get; set; }
        /// <summary>
        /// 发卡日期  
        /// </summary>
        public string sendDate { get; set; }
        /// <summary>
        /// 发卡状态（0表示未发卡，1表示已发卡） 
        /// </summary>
        public string sendStatus { get; set; }
        /// <summary>
        /// 门店编号 
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 企业编号（根据会员信息是客户端传入，若企业信息不存在则报错） 
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 总计金额账户
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 总需返金额
        /// </summary>
        public decimal totalGiftAmount { get; set; }
        /// <summary>
        /// 总需返积分
        /// </summary>
        public decimal totalGiftPoint { get; set; }
        /// <summary>
        /// 总计积分
        /// </summary>
        public decimal totalPoint { get; set; }
    }
}
