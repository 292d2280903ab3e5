/*
 * Member lookup kinds, each with an EnumMeta Code string. None is -1 with an empty code, and Id
 * through CardNo are 0 to 3.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 搜索会员类型
    /// </summary>
    public enum MemberSearchType
    {
        [EnumMeta(Code = "")] None = -1,//未知
        [EnumMeta(Code = "id")] Id = 0,
        [EnumMeta(Code = "mobile")] Mobile,
        [EnumMeta(Code = "memberNo")] MemberNo,
        [EnumMeta(Code = "cardNo")] CardNo
    }
}
