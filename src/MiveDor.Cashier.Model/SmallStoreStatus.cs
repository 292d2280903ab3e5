/*
 * One flat status record for a store's mini program, with ids, dates and opening hours as strings,
 * money values as decimals and coordinates as doubles; it has no logic.
 */
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 小店小程序状态列表
    /// </summary>
    public class SmallStoreStatus
    {
        public string id { get; set; }
        public string tenantId { get; set; }
        public string createUser { get; set; }
        public string createDate { get; set; }
        public string modifyUser { get; set; }
        public string modifyDate { get; set; }
        public decimal balanceRate { get; set; }
        public decimal postPrice { get; set; }
        public decimal postAddRate { get; set; }
        public decimal memberManage { get; set; }
        public int buyType { get; set; }
        /// <summary>
        /// expireDate and the opening hours are text, so any date or time comparison needs parsing
        /// first.
        /// </summary>
        public string expireDate { get; set; }
        public string contacts { get; set; }
        public string mobile { get; set; }
        public string postcode { get; set; }
        /// <summary>
        /// lng and lat are double, so they carry binary floating-point rounding.
        /// </summary>
        public double lng { get; set; }
        public double lat { get; set; }
        /// <summary>
        /// mallEnabled, buyType, stype and sstatus are ints, not bools or enums, and nothing here
        /// defines what their values mean.
        /// </summary>
        public int mallEnabled { get; set; }
        public string openingHoursBegin { get; set; }
        public string openingHoursEnd { get; set; }
        public bool businessStore { get; set; }
        public bool receivingOrder { get; set; }
        public string provinceId { get; set; }
        public string cityId { get; set; }
        public string countyId { get; set; }
        public string detailAddress { get; set; }
        public string address { get; set; }
        public int posLimit { get; set; }
        public string scode { get; set; }
        public string sname { get; set; }
        public int stype { get; set; }
        public int sstatus { get; set; }
    }
}
