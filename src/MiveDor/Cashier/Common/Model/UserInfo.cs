/*
 * Models a login result. LoginConfirmResultData carries the flat account, store, terminal and
 * token fields, and UserInfo adds a user list and system endpoints. The store block sits in
 * user_info, and IsAdmin grants manager rights from roleType, userType and user_info.storeType
 * taken together.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Common.Model;

public class UserInfo : LoginConfirmResultData
{
    /// <summary>
    /// These accounts are kept apart from the inherited flat userId and accountName fields, and
    /// IsAdmin never reads this list.
    /// </summary>
    public List<LoginResultData_UserInfo> userList { get; set; }
    public LoginResultData_SystemInfo systemData { get; set; }

    public bool IsAdmin()
    {
        // storeType is read only from user_info, so a missing block means no manager rights and no
        // null dereference below.
        if (user_info == null)
        {
            return false;
        }

        //100-超市零售
        //5-自建店长
        //适配店长：5，门店类型零售：100
        //适配个体户店长：0,门店类型零售：100
        //店长考虑二级账号 1

        if ("100".Equals(user_info.storeType))
        {
            // Every accepted case needs storeType "100" and roleType "5", with userType one of
            // "0", "1", "1260500" or "2260500". For example, roleType "5" with userType "1"
            // returns true, while roleType "5" with userType "3", or roleType "20" with userType
            // "0", falls through to false.
            if (this.roleType == "5" && this.userType == "0")
                return true;

            if (this.roleType == "5" && this.userType == "1")
                return true;

            if (this.roleType == "5" && this.userType == "1260500")
                return true;

            if (this.roleType == "5" && this.userType == "2260500")
                return true;  //门店的二级账号
        }

        // Any other store type, role or user type ends here, null values included, since every
        // string comparison above is exact and ordinal.
        return false;
    }
}

public class LoginResultData_UserInfo
{
    public string accountName { get; set; }
    public string userId { get; set; }
    public string merchantNo { get; set; }

    /// <summary>
    /// 600301票行系统的账号
    /// </summary>
    public string roleName { get; set; }
}

public class LoginResultData_SystemInfo
{
    public string apiUrl { get; set; }
    public string homeUrl { get; set; }
    public string loginUrl { get; set; }
    public string ossUrl { get; set; }
    public string mqttClientId { get; set; }
    public string mqttUser { get; set; }
    public string mqttPassword { get; set; }
}

public class LoginConfirmResultData
{
    public string agentId { get; set; }
    public string brandId { get; set; }
    public string brandNo { get; set; }
    public string merchantNo { get; set; }
    public string merchantName { get; set; }
    public string storeId { get; set; }
    public string storeCode { get; set; }
    public string storeName { get; set; }
    public string terminalNo { get; set; }
    public string terminalToken { get; set; }
    public string userId { get; set; }
    public string accountName { get; set; }
    public string roleName { get; set; }
    public string userType { get; set; } //0代表店长
    public string roleType { get; set; } //1000000或者4000000代表零售管理岗    5代表主管岗  15GM运营 20收银员 2收银员
    public string loginToken { get; set; }
    public string productkey { get; set; }
    public string deviceName { get; set; }
    public string deviceSecret { get; set; }
    public int activationStatus { get; set; }
    public string deviceExpireDate { get; set; }
    public string refreshToken { get; set; }

    public string cashierRoleName { get; set; }
    public LoginCgOldData user_info { get; set; }
    
    public string keySign { get; set; }
    
    public int accessStatus { get; set; }
}

public class LoginCgOldData
{
    public string expireDate { get; set; }
    public string storeCode { get; set; }
    public long storeId { get; set; }
    public string storeName { get; set; }
    public string storeType { get; set; }
    public string systemVersion { get; set; }
    public string tenantCode { get; set; }
    public long tenantId { get; set; }
    public string tenantName { get; set; }
    public string posNo { get; set; }
    public string posToken { get; set; }
}
