/*
 * User record with identity, store, role and permission data, held as plain data with no
 * behaviour.
 */
namespace MiveDor.Cashier.Model.SaleOrder.PurchaseOrder
{
    public class Purchaser
    {

        public long id { get; set; }
        public long tenantId { get; set; }
        /// <summary>
        /// Audit users and dates are raw strings with no parsing.
        /// </summary>
        public string createUser { get; set; }
        public string createDate { get; set; }

        public string modifyUser { get; set; }
        public string modifyDate { get; set; }
        public long storeId { get; set; }
        public string pwd { get; set; }
        /// <summary>
        /// Role is held both as roleId and roleType and as the string fields admin through
        /// supervisor; nothing here ties them together.
        /// </summary>
        public long roleId { get; set; }
        public int roleType { get; set; }
        public int sex { get; set; }
        public string mobile { get; set; }
        public string admin { get; set; }
        public string birthdayYear { get; set; }
        public string shopManager { get; set; }
        public string cashier { get; set; }
        public string assistant { get; set; }
        public string purchase { get; set; }
        public string batch { get; set; }
        public string supervisor { get; set; }
        public string deleteFlag { get; set; }
        public string existPermissionCard { get; set; }
        /// <summary>
        /// productPermissionFlag is an int while storePermissionFlag is a string, so the two flags
        /// must be read differently.
        /// </summary>
        public int productPermissionFlag { get; set; }
        public string productPermissionValue { get; set; }
        public string storePermissionFlag { get; set; }
        public string storePermissionValue { get; set; }
        public string openId { get; set; }
        public string unionId { get; set; }
        public string uno { get; set; }
        public string uname { get; set; }
        public int ustatus { get; set; }

    }


}
