/*
 * Flat store record for stores where a limited card is sold. It carries a subset of StoresList's
 * fields, without coordinates, name or store code, and ends at orderTel. Values are kept as
 * received, with flags, dates and codes held as strings.
 */
namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class SaleStoresList
    {
        /// <summary>
        /// 门店面积
        /// </summary>
        public int acreage { get; set; }
        /// <summary>
        /// 门店地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 存根比例
        /// </summary>
        public int balanceRate { get; set; }
        /// <summary>
        /// 批量上传人
        /// </summary>
        public string batchBusinessStore { get; set; }
        /// <summary>
        /// batchEnabled, mallEnabled and deleteFlag are strings rather than bools, so any check
        /// against them is a text comparison.
        /// </summary>
        public string batchEnabled { get; set; }
        public string batchOpeningHoursBegin { get; set; }
        public string batchOpeningHoursEnd { get; set; }
        public string businessStore { get; set; }
        /// <summary>
        /// 采购方式  001是统仓统配 002是分散采购
        /// </summary>
        public string buyType { get; set; }
        public string dealType { get; set; }
        public string deleteFlag { get; set; }
        public string description { get; set; }
        public string detailAddress { get; set; }
        public int districtId { get; set; }
        public string districtName { get; set; }
        public string districtNo { get; set; }
        public string districtPath { get; set; }
        public string email { get; set; }
        public string expireDate { get; set; }
        public string fax { get; set; }
        /// <summary>
        /// The store id is an int here, so matching it against string ids needs a conversion first.
        /// </summary>
        public int id { get; set; }
        public string mallEnabled { get; set; }
        public string memberManage { get; set; }
        public string memo { get; set; }
        public string mobile { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public string openingHoursBegin { get; set; }
        public string openingHoursEnd { get; set; }
        public string orderTel { get; set; }
    }
}
