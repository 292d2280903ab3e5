/*
 * Data shapes for picking tasks and warehouses in the server API. A PickTaskList page holds
 * RecordsItem tasks, each task holds DetailVosItem lines, and PickTaskListParam carries the paging
 * and filter values for the task list query. DetailVosItem is the only type that raises change
 * notifications, through its NotifyPropertyChanged base, so views bound to a line can follow its
 * selection and picked quantities. Its sorting-completed flag is derived from pickingQuantity
 * rather than stored.
 */
namespace MiveDor.Cashier.Service.ServerApi.Model
{
    using System;
    using System.Collections.Generic;
    using MiveDor.Cashier.Model;
    using MiveDor.Cashier.Model.Product;
    using MiveDor.Cashier.Model.PurchaseProduct;

    /// <summary>
    /// One line of a picking task. Only IsSelected, IsSortingCompleted, pickingQty and
    /// pickingQuantity call OnPropertyChanged; the other properties change silently, so a bound
    /// view does not refresh when they are reassigned.
    /// </summary>
    public class DetailVosItem : NotifyPropertyChanged
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        private Boolean isSelected;

        /// <summary>
        /// 是否已完成
        /// </summary>
        private Boolean noIsSortingCompleted;

        /// <summary>
        /// 拣货数量
        /// </summary>
        private Decimal noPickingQty;

        /// <summary>
        /// Backing value of pickingQuantity, left public: writing it directly skips the property
        /// setter, so no listener is told that pickingQuantity or IsSortingCompleted changed.
        /// </summary>
        public Decimal noPickingQuantity;

        public Boolean IsSelected
        {
            get { return this.isSelected; }
            set { this.isSelected = value; this.OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// 拣货数量大于零表示已分拣完成
        /// </summary>
        public Boolean IsSortingCompleted
        {
            // Computed on every read: a pickingQuantity of 2 gives true, while 0 or a negative
            // value gives false; pickingQty plays no part.
            get { return this.pickingQuantity > Decimal.Zero; }
            // The assigned value is discarded and the derived result is stored instead. Raising
            // IsSortingCompleted makes listeners re-read the getter, since the pickingQuantity
            // setter notifies only its own name.
            set { this.noIsSortingCompleted = this.pickingQuantity > Decimal.Zero; OnPropertyChanged("IsSortingCompleted"); }
        }

        /// <summary>
        /// Rebuilt from productName and specName through ProductHelper on each read; no
        /// notification is raised when either part changes.
        /// </summary>
        public String FullProductName => ProductHelper.GetShowNameDefault(productName, specName);

        public Int64 askOrderDetailId { get; set; }
        public String barCode { get; set; }
        public Int64 brandId { get; set; }
        public String brandName { get; set; }
        public Int64 categoryId { get; set; }
        public String categoryName { get; set; }
        public Int64 clientId { get; set; }
        public String clientName { get; set; }
        public String clientNo { get; set; }
        public Decimal compositeQty { get; set; }
        public Decimal compositeQuantity { get; set; }
        public Int64 deliveryOrderDetailId { get; set; }
        public Int64 deliveryOrderId { get; set; }
        public String deliveryOrderNo { get; set; }
        public Decimal differenceQuantity { get; set; }
        public Int64 id { get; set; }
        public String managerType { get; set; }
        public String memo { get; set; }
        public String mnemonicCode { get; set; }
        public String orderType { get; set; }

        /// <summary>
        /// Stored apart from pickingQuantity, and nothing here keeps the two in step; only
        /// pickingQuantity drives IsSortingCompleted.
        /// </summary>
        public Decimal pickingQty
        {
            get { return this.noPickingQty; }
            set { this.noPickingQty = value; this.OnPropertyChanged("pickingQty"); }
        }
        public Decimal pickingQuantity
        {
            get { return this.noPickingQuantity; }
            set { this.noPickingQuantity = value; this.OnPropertyChanged("pickingQuantity"); }
        }
        public List<PickingTaskDetailDetailVosItem> pickingTaskDetailDetailVos { get; set; }
        public Int64 productId { get; set; }
        public String productName { get; set; }
        public String productType { get; set; }
        public Int32 purchaseSpec { get; set; }
        public Decimal qty { get; set; }
        public Decimal quantity { get; set; }
        public Int64 specId { get; set; }
        public String specName { get; set; }
        public Decimal stockQuantity { get; set; }
        public String subNo { get; set; }
        public Int64 supplierId { get; set; }
        public String supplierName { get; set; }
        public Int64 unitId { get; set; }
        public String unitName { get; set; }
        public String weightWay { get; set; }
    }

    /// <summary>
    /// Header of one picking task, whose lines are the DetailVosItem entries in detailVos. All
    /// dates are kept as strings.
    /// </summary>
    public class RecordsItem
    {
        public String confirmDate { get; set; }
        public String confirmStatus { get; set; }
        public String confirmUser { get; set; }
        public Int64 confirmUserId { get; set; }
        public String createDate { get; set; }
        public String createUser { get; set; }
        public Int64 createUserId { get; set; }
        public List<DetailVosItem> detailVos { get; set; }
        public Int64 id { get; set; }
        public String memo { get; set; }
        public Int32 orderCount { get; set; }
        public Int64 orderId { get; set; }
        public String orderNo { get; set; }
        public String orderType { get; set; }
        public String pickingGroup { get; set; }
        public Int64 pickingGroupId { get; set; }
        public Decimal pickingRate { get; set; }
        public String pickingUser { get; set; }
        public Int64 pickingUserId { get; set; }
        public Int32 productCount { get; set; }
        public String storeCode { get; set; }
        public Int64 storeId { get; set; }
        public String storeName { get; set; }
        public String taskNo { get; set; }
        public String taskStatus { get; set; }
        public String taskType { get; set; }
        public String warehouseCode { get; set; }
        public Int64 warehouseId { get; set; }
        public String warehouseName { get; set; }
    }

    /// <summary>
    /// One page of the task list: records holds that page's tasks, while current, size, pages and
    /// total place it within the full result.
    /// </summary>
    public class PickTaskList
    {
        public String countId { get; set; }
        public Int32 current { get; set; }
        public String hitCount { get; set; }
        public Int32 maxLimit { get; set; }
        public String optimizeCountSql { get; set; }
        public List<OrdersItem> orders { get; set; }
        public Int32 pages { get; set; }
        public List<RecordsItem> records { get; set; }
        public String searchCount { get; set; }
        public Int32 size { get; set; }
        public Int32 total { get; set; }
    }

    /// <summary>
    /// taskStatus and pickingTaskType are integers while confirmStatus is a string, and both dates
    /// are plain strings.
    /// </summary>
    public class PickTaskListParam
    {
        public Int32 pageNum { get; set; }
        public Int32 pageSize { get; set; }
        public String startDate { get; set; }
        public String endDate { get; set; }
        public Int64 warehouseIds { get; set; }
        public Int32 taskStatus { get; set; }
        public Int32 pickingTaskType { get; set; }
        public String confirmStatus { get; set; }
    }

    /// <summary>
    /// Warehouse record whose identifiers, timestamps and the 0/1 flags isDefault and deleteFlag
    /// are strings, so checks compare against the text "1"; stype and wstatus are Int32.
    /// </summary>
    public class PickWarehose
    {
        public String id { get; set; }
        public String tenantId { get; set; }
        public String createUser { get; set; }
        public String createDate { get; set; }
        public String modifyDate { get; set; }
        public String storeId { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public String contacts { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public String phone { get; set; }

        /// <summary>
        /// 仓库地址
        /// </summary>
        public String address { get; set; }

        /// <summary>
        /// 是否默认仓库：0-非默认，1-默认
        /// </summary>
        public String isDefault { get; set; }

        /// <summary>
        ///  删除状态(0-未删除，1-已删除)
        /// </summary>
        public String deleteFlag { get; set; }

        /// <summary>
        /// 微信号
        /// </summary>
        public String wechatNo { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>
        public String postcode { get; set; }

        /// <summary>
        /// 传真号
        /// </summary>
        public String faxNo { get; set; }

        /// <summary>
        /// 门店名（程序处理添加不对应数据库）
        /// </summary>
        public String storeName { get; set; }

        /// <summary>
        /// 仓库编号
        /// </summary>
        public String wcode { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public String email { get; set; }

        /// <summary>
        /// 1-普通仓，2-良品仓，3-残品仓
        /// </summary>
        public Int32 stype { get; set; }

        /// <summary>
        /// 启用状态(0-停用，1-启用)
        /// </summary>
        public Int32 wstatus { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public String wname { get; set; }
    }

    public class ResultIndicator
    {
        public Boolean result { get; set; }
    }
}
