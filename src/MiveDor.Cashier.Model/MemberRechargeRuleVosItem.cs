/*
 * Plain data holder for one member recharge rule. Amounts and bonuses are decimals, ids are longs,
 * dates are plain strings, and nested member levels and rule details sit in lists. There is no
 * validation or change notification, and every list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    public class MemberRechargeRuleVosItem
    {

        /// <summary>
        /// 适用全部会员true/false
        /// </summary>
        public bool allMemberLevel { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal amount { get; set; }

        public string createDate { get; set; }

        public string createUser { get; set; }

        public List<string> deleteId { get; set; }

        /// <summary>
        /// endDate and endDateStr, like startDate and startDateStr, are separate strings; setting
        /// one never updates the other.
        /// </summary>
        public string endDate { get; set; }

        public string endDateStr { get; set; }

        public long id { get; set; }

        /// <summary>
        /// memberLevelId is a single long while memberLevelIdList holds strings; nothing here keeps
        /// the two consistent.
        /// </summary>
        public long memberLevelId { get; set; }

        public List<string> memberLevelIdList { get; set; }

        public string memberLevelName { get; set; }

        public List<MemberLevelsItem> memberLevels { get; set; }

        public List<MemberRechargeRuleDetailVosItem> memberRechargeRuleDetailVos { get; set; }

        public string memo { get; set; }

        public decimal minimumAmount { get; set; }

        public bool minimumAmountSwitch { get; set; }

        public string modifyDate { get; set; }

        public string modifyUser { get; set; }

        public bool onlineStore { get; set; }

        public bool physicalStore { get; set; }

        public long rechargeSchemeId { get; set; }

        public int returnAmountTimes { get; set; }

        public string returnAmountType { get; set; }

        public decimal sendAmount { get; set; }

        /// <summary>
        /// 赠送优惠券switch:true|false
        /// </summary>
        public bool sendCoupon { get; set; }

        public decimal sendPoint { get; set; }

        public string startDate { get; set; }

        public string startDateStr { get; set; }

        public long tenantId { get; set; }
    }
}
