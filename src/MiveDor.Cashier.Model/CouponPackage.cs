/*
 * Data shapes for coupon packages: CouponPackageDetail is one package with a list of
 * CouponPackageDetailVosItem coupon entries and a list of StoresItem sale-store entries, and
 * CouponPackageRstParameter is a paged lookup input. None of these types has logic.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 小程序 一次卡详情项目
    /// </summary>
    public class CouponPackageDetailVosItem
    {
        /// <summary>
        /// cmode uses the CouponMode enum, while ctype below is a plain int.
        /// </summary>
        public CouponMode cmode { get; set; }
        public string condition { get; set; }
        public long couponId { get; set; }
        public string couponName { get; set; }
        public long couponPackageId { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public long createUserId { get; set; }
        public bool deleteFlag { get; set; }
        public decimal faceAmount { get; set; }
        public long id { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public long modifyUserId { get; set; }
        /// <summary>
        /// Nothing here keeps remainingQuantity within quantity; both are plain ints set by whoever
        /// builds the object.
        /// </summary>
        public int quantity { get; set; }
        public bool releaseFlag { get; set; }
        public int remainingQuantity { get; set; }
        public long tenantId { get; set; }
        /// <summary>
        /// 天数
        /// </summary>
        public string validity { get; set; }
        public int ctype { get; set; }
    }

    /// <summary>
    /// 礼包详情门店对象
    /// </summary>
    public class StoresItem
    {
        /// <summary>
        /// Ids are int here but long in CouponPackageDetailVosItem, and deleteFlag is a string here
        /// but a bool there, so values cannot be copied between the two types without conversion.
        /// </summary>
        public int couponPackageId { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int createUserId { get; set; }
        public string deleteFlag { get; set; }
        public int id { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public int modifyUserId { get; set; }
        public int saleStoreId { get; set; }
        public string saleStoreName { get; set; }
        public string saleStoreNo { get; set; }
        public int tenantId { get; set; }
    }
    /// <summary>
    /// 小程序 获取一次卡详情的返回实体类 
    /// </summary>
    public class CouponPackageDetail
    {
        public List<CouponPackageDetailVosItem> couponPackageDetailVos { get; set; }
        public string couponsPackageName { get; set; }
        public string couponsPackageNo { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int createUserId { get; set; }
        public string enabled { get; set; }
        public int id { get; set; }
        public string image { get; set; }
        public string isAllStore { get; set; }
        public string memo { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// salePrice is an int, so it holds no fractional part, unlike the decimal faceAmount of
        /// each detail item.
        /// </summary>
        public int salePrice { get; set; }
        public List<StoresItem> stores { get; set; }
    }
    /// <summary>
    /// 获取总部 券礼包 
    /// </summary>
    public class CouponPackageRstParameter
    {
        /// <summary>
        /// The defaults ask for page 1 with up to 2000 rows, so a caller that sets only param or id
        /// still sends a full page request.
        /// </summary>
        public int pageNum { get; set; } = 1;
        public int pageSize { get; set; } = 2000;
        public string param { get; set; }
        public long id { get; set; }
    }



}
