/*
 * Holds a store's hot-product settings as a change-notifying model, plus a plain record type for
 * one product row. Each setter in HotProductModel compares the incoming value with its backing
 * field and, only when they differ, stores it and calls OnPropertyChanged with the property's
 * name, so assigning the same value again raises nothing. HotProductData has only auto-properties
 * and sends no notifications.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Dtos;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class HotProductModel : BaseModel
    {
        public HotProductModel()
        {
        }

        #region Properties

        private long _tenantId;
        private string _storeId;
        private bool _enable;
        /// <summary>
        /// With these defaults a new model starts with custom selection on, sales-volume counting
        /// off and a 30-day window, while Enable starts false and Products starts null.
        /// </summary>
        private bool _customHotProduct = true;
        private bool _salesVolume;
        private int _days = 30;
        private List<PosProductModelDto> _products;

        #endregion

        #region 热销商品设置开关

        /// <summary>
        /// 租户
        /// </summary>
        public long TenantId
        {
            get { return _tenantId; }
            set
            {
                if (_tenantId == value) return;
                _tenantId = value;
                OnPropertyChanged(nameof(TenantId));
            }
        }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId
        {
            get { return _storeId; }
            set
            {
                // string.Equals is ordinal and case-sensitive and treats two nulls as equal, so
                // changing only the letter case of the id still notifies.
                if (string.Equals(_storeId, value)) return;
                _storeId = value;
                OnPropertyChanged(nameof(StoreId));
            }
        }

        /// <summary>
        /// 是否启用热销商品
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set
            {
                if (_enable == value) return;
                _enable = value;
                OnPropertyChanged(nameof(Enable));
            }
        }

        /// <summary>
        /// 自定义热销商品
        /// </summary>
        public bool CustomHotProduct
        {
            get { return _customHotProduct; }
            set
            {
                if (_customHotProduct == value) return;
                _customHotProduct = value;
                OnPropertyChanged(nameof(CustomHotProduct));
            }
        }

        /// <summary>
        /// 销量统计热销商品
        /// </summary>
        public bool SalesVolume
        {
            get { return _salesVolume; }
            set
            {
                if (_salesVolume == value) return;
                _salesVolume = value;
                OnPropertyChanged(nameof(SalesVolume));
            }
        }

        /// <summary>
        /// 统计天数
        /// </summary>
        public int Days
        {
            get { return _days; }
            set
            {
                if (_days == value) return;
                _days = value;
                OnPropertyChanged(nameof(Days));
            }
        }

        /// <summary>
        /// 热销商品集合
        /// </summary>
        public List<PosProductModelDto> Products
        {
            get { return _products; }
            set
            {
                // List<T> keeps reference equality, so only assigning a different list instance
                // notifies; adding or removing items in the current list raises nothing for
                // Products.
                if (Equals(_products, value)) return;
                _products = value;
                OnPropertyChanged(nameof(Products));
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries product fields under lower-case names with no change notification, unlike
    /// HotProductModel.
    /// </summary>
    public class HotProductData
    {
        public string barCode { get; set; }
        public string pname { get; set; }
        public long productId { get; set; }
        public string puName { get; set; }
        public decimal salePrice { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public string subNo { get; set; }
    }
}
