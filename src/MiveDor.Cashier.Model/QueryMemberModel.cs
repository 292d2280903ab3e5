/*
 * Carries one member's record as a plain data holder: identity and status, stored-value balances
 * and points, and PLUS membership terms with their specially priced products. It has no logic, and
 * every property is an auto-property. So any relation between values, such as the total balance
 * against the principal and gift balances, is whatever the producer sets and is not enforced here.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.PLUSMember;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 会员查询结果（会员信息）
    /// </summary>
    public class QueryMemberModel
    {
        #region 基本信息

        /// <summary>
        /// Numeric key of the member, separate from the string memberNo and cardNo. As a long it
        /// reads 0 when never set.
        /// </summary>
        public long id { get; set; }

        //会员号
        public string memberNo { get; set; }

        //会员姓名
        public string mname { get; set; }

        //手机号
        public string mobile { get; set; }

        //会员卡号
        public string cardNo { get; set; }

        //生日
        public string birthday { get; set; }

        //会员状态 0 正常 2 冻结
        public string mstatus { get; set; }

        //会员等级
        public long memberLevelId { get; set; }

        //是否设置了支付密码
        public bool HasPassword { get; set; }

        //是否新客
        public bool orderFreshman { get; set; }

        /// <summary>
        /// 是否通过实体卡等介质识别
        /// </summary>
        public bool HasIdentifiedByMedia { get; set; }

        /// <summary>
        /// 脱敏后的会员标识
        /// </summary>
        public string MaskedUniqueNo { get; set; }

        #endregion

        #region 余额与积分

        //储值本金余额
        public decimal balanceAmount { get; set; }

        //储值赠送余额
        public decimal giftAmount { get; set; }

        //储值总余额
        public decimal totalBalanceAmount { get; set; }

        //积分
        public decimal point { get; set; }

        //总积分
        public int totalPoint { get; set; }

        #endregion

        #region PLUS会员

        /// <summary>
        /// Named exactly like ModelPropertyNames.isPlusMember, so that constant can announce
        /// changes to it.
        /// </summary>
        public bool isPlusMember { get; set; }

        //是否享受PLUS会员价
        public bool isPlusMemberPrice { get; set; }

        //PLUS会员价类型
        public PlusVipPriceType plusMemberPriceType { get; set; }

        //PLUS会员折扣（百分比）
        public decimal plusDiscount { get; set; }

        //PLUS会员单品优惠金额
        public decimal plusMemberDiscountAmount { get; set; }

        //PLUS会员每月优惠上限
        public decimal plusMonthlyDiscountLimit { get; set; }

        public long plusSchemeId { get; set; }

        public PlusSchemeDetail plusSchemeDetail { get; set; }

        //是否周期购买特价商品
        public bool isFixedCycleBuySpecialProduct { get; set; }

        /// <summary>
        /// Starts as null, since no list is created here. Readers must handle a missing list.
        /// </summary>
        public List<PlusMemberPriceProductsItem> plusMemberPriceProducts { get; set; }

        public string plusMemberBeginDateStr { get; set; }

        /// <summary>
        /// A DateTime, unlike the string start date above it, so it reads DateTime.MinValue when
        /// never set.
        /// </summary>
        public DateTime plusMemberEndDate { get; set; }

        //PLUS会员剩余天数
        public int DaysRemaining { get; set; }

        #endregion
    }
}
