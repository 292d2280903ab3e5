namespace MiveDor.Cashier.Model.Member.OnceCard
{
    /// <summary>
    /// Full store record; code fields such as buyType, sstatus and stype are zero-padded strings
    /// and must be compared as text.
    /// </summary>
    public class StoresList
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
        public string batchEnabled { get; set; }
        public string batchOpeningHoursBegin { get; set; }
        public string batchOpeningHoursEnd { get; set; }
        public string businessStore { get; set; }
        /// <summary>
        /// 采购方式  001是统仓统配 002是分散采购
        /// </summary>
        public string buyType { get; set; }
        public int cityId { get; set; }
        public string contacts { get; set; }
        public int countyId { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int creditLimit { get; set; }
        /// <summary>
        /// 经销模式
        /// </summary>
        public string dealType { get; set; }
        public string deleteFlag { get; set; }
        public string description { get; set; }
        public string detailAddress { get; set; }
        /// <summary>
        /// 行政区域ID
        /// </summary>
        public int districtId { get; set; }
        public string districtName { get; set; }
        public string districtNo { get; set; }
        public string districtPath { get; set; }
        public string email { get; set; }
        public string expireDate { get; set; }
        public string fax { get; set; }
        public int id { get; set; }
        /// <summary>
        /// 门店纬度、经度
        /// </summary>
        public double lat { get; set; }
        public double lng { get; set; }
        /// <summary>
        /// 门店是否开启进线上商城
        /// </summary>
        public string mallEnabled { get; set; }
        public string memberManage { get; set; }
        public string memo { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string mobile { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        /// <summary>
        /// 营业开始时间
        /// </summary>
        public string openingHoursBegin { get; set; }
        /// <summary>
        /// 营业结束时间
        /// </summary>
        public string openingHoursEnd { get; set; }
        /// <summary>
        /// 订货修改价格
        /// </summary>
        public string orderTel { get; set; }
        public string outerStoreId { get; set; }
        /// <summary>
        /// 合作伙伴类型
        /// </summary>
        public string partnerType { get; set; }
        /// <summary>
        /// -1表示不限制
        /// </summary>
        public int posLimit { get; set; }
        /// <summary>
        /// 赠送积分比例
        /// </summary>
        public int postAddRate { get; set; }
        public string postPrice { get; set; }
        public string postcode { get; set; }
        public int provinceId { get; set; }
        /// <summary>
        /// 订货接单方式
        /// </summary>
        public string receivingOrder { get; set; }
        /// <summary>
        /// Credit figures are int; this class enforces no relation among creditLimit, usedCredit
        /// and remainingCredit.
        /// </summary>
        public int remainingCredit { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string scode { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string sname { get; set; }
        /// <summary>
        /// 门店状态 001开通002暂停禁用
        /// </summary>
        public string sstatus { get; set; }
        /// <summary>
        /// 仓库地址
        /// </summary>
        public string storageAddress { get; set; }
        /// <summary>
        /// 门店类型编码 001直营 002加盟 003经销商 004超市 005百货 006专卖店 007专柜009其它
        /// </summary>
        public string stype { get; set; }
        /// <summary>
        /// 门店电话（固定电话）
        /// </summary>
        public string tel { get; set; }
        public int tenantId { get; set; }
        public int usedCredit { get; set; }
    }
}
