/*
 * Builds the member identity shown on screen by picking one field by priority and masking it when
 * the hide-member-info settings require it. Also tells whether a card medium counts as writable.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Member;

namespace MiveDor.Cashier.Service.Common.Context
{
    public static class MemberDataHelper
    {
        //自动处理传参优先级次序
        public static string MaskMemberIdentityAuto(string memberMobile, string memberNo, string memberName = "")
        {
            // The first non-empty field wins, in the order mobile, member number, name. Masking
            // needs both isEnable and that field's own flag, and all three fields use
            // MobileReplace. A missing shared config acts as a default-constructed one. If all
            // three fields are empty, the result is an empty string.
            var memberIdentity = "";
            ReceptionHideMemberInfoConfig config = ShareData.HideMemberInfoConfig ?? new ReceptionHideMemberInfoConfig();
            if (memberMobile.IsNotNullAndEmpty())
            {
                memberIdentity = config.isEnable && config.memberPhone ? CommonMethods.MobileReplace(memberMobile) : memberMobile;
            }
            else if (memberNo.IsNotNullAndEmpty())
            {
                memberIdentity = config.isEnable && config.memberNo ? CommonMethods.MobileReplace(memberNo) : memberNo;
            }
            else if (memberName.IsNotNullAndEmpty())
            {
                memberIdentity = config.isEnable && config.memberName ? CommonMethods.MobileReplace(memberName) : memberName;
            }
            return memberIdentity;
        }

        /// <summary>
        /// Returns an empty string for a null member. The name is offered as the last fallback only
        /// when useMemberName is true.
        /// </summary>
        public static string MaskMemberIdentityAuto(QueryMemberModel member, bool useMemberName = false)
        {
            if (member == null)
            {
                return "";
            }
            string memberName = useMemberName ? member.mname : "";
            return MaskMemberIdentityAuto(member.mobile, member.memberNo, memberName);
        }
        public static bool IsWritableCard(string cardMedia)
        {
            // Only magnetic-stripe and IC media count. They are compared as the enum's numeric value in
            // string form.
            if (cardMedia.IsNotNullAndEmpty())
            {
                return cardMedia == ((int)CardMediaEnum.磁条卡).ToString() || cardMedia == ((int)CardMediaEnum.IC卡).ToString();
            }
            return false;
        }
    }
}
