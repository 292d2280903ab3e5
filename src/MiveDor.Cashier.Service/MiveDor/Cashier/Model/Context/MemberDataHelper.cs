/*
 * Turns member identity fields into display text, masking them when the shared hide-member-info
 * settings call for it. It also tells whether a card-medium code is a magnetic-stripe or IC card.
 * The model overload reads the fields from QueryMemberModel and hands them to the string overload.
 */
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.ServerApi;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Model.Context
{
    public static class MemberDataHelper
    {
        /// <summary>
        /// 自动脱敏会员“卡号、手机号、名称”
        /// </summary>
        /// <param name="memberMobile"></param>
        /// <param name="memberNo"></param>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public static string MaskMemberIdentityAuto(string memberMobile, string memberNo, string memberName = "")
        {
            string showInfo = "";
            // When ShareData holds no settings, a default-constructed config is used instead of
            // failing on null.
            ReceptionHideMemberInfoConfig config = ShareData.HideMemberInfoConfig ?? new ReceptionHideMemberInfoConfig();
            // Only the first non-empty field is shown, in the order mobile, member number, name,
            // and all three empty gives "". Masking applies only when isEnable and that field's
            // own flag are both set. Each field is masked with MobileReplace.
            if (memberMobile.IsNotNullAndEmpty())
            {
                showInfo = config.isEnable && config.memberPhone ?
                    CommonMethods.MobileReplace(memberMobile) : memberMobile;
            }
            else if (memberNo.IsNotNullAndEmpty())
            {
                showInfo = config.isEnable && config.memberNo ?
                    CommonMethods.MobileReplace(memberNo) : memberNo;
            }
            else if (memberName.IsNotNullAndEmpty())
            {
                showInfo = config.isEnable && config.memberName ?
                    CommonMethods.MobileReplace(memberName) : memberName;
            }
            return showInfo;
        }

        /// <summary>
        /// 自动脱敏会员“卡号、手机号、名称”
        /// </summary>
        /// <param name="member"></param>
        /// <param name="useMemberName">优先使用会员名称</param>
        /// <returns></returns>
        public static string MaskMemberIdentityAuto(QueryMemberModel member, bool useMemberName = false)
        {
            if (member == null) { return ""; }
            // The name is passed only when useMemberName is set, and even then it shows only if
            // mobile and member number are both empty.
            string memberName = useMemberName ? member.mname : "";
            return MaskMemberIdentityAuto(member.mobile, member.memberNo, memberName);
        }

        /// <summary>
        /// 判断卡类型是否为实体卡
        /// </summary>
        public static bool IsWritableCard(string cardMedia)
        {
            if (cardMedia.IsNotNullAndEmpty())
            {
                // cardMedia holds the enum's integer value as text, so it is compared with the 磁条卡
                // and IC卡 values converted to strings. Null or empty gives false.
                return cardMedia == ((int)CardMediaEnum.磁条卡).ToString() ||
                       cardMedia == ((int)CardMediaEnum.IC卡).ToString();
            }
            return false;
        }

    }
}
