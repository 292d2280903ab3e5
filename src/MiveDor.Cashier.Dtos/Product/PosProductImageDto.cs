/*
 * Holds one image record for a product spec in a store, with an optional brand group id, the
 * storage address, an image type, memo and status. Every setter skips a value equal to the stored
 * one. Otherwise it stores the new value and passes the name from PropertyNames to the inherited
 * OnPropertyChanged, so setting a property to its current value is silent.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class PosProductImageDto : ProductBase
    {
        private long _id;
        private long _storeId;
        private long? _brandGroupId;
        private long _productId;
        private long _specId;
        private string _storageAddress;
        private int _imageType;
        private string _memo;
        /// <summary>
        /// No initializer, so DataStatus starts at 0 here, unlike PosProductBrandDto, which starts
        /// at 1; a fresh instance of each type reports a different status.
        /// </summary>
        private int _dataStatus;

        public long Id
        {
            get => this._id;
            set
            {
                if (this._id == value)
                    return;
                this._id = value;
                this.OnPropertyChanged(PropertyNames.Id);
            }
        }

        public long StoreId
        {
            get => this._storeId;
            set
            {
                if (this._storeId == value)
                    return;
                this._storeId = value;
                this.OnPropertyChanged(PropertyNames.StoreId);
            }
        }

        public long? BrandGroupId
        {
            get => this._brandGroupId;
            set
            {
                // Nullable.Equals compares both presence and value: null to null is silent, while
                // null to 7 or 7 to null notifies.
                if (System.Nullable.Equals(this._brandGroupId, value))
                    return;
                this._brandGroupId = value;
                this.OnPropertyChanged(PropertyNames.BrandGroupId);
            }
        }

        public long ProductId
        {
            get => this._productId;
            set
            {
                // ProductId and SpecId are checked separately, so setting both to new values
                // raises two notifications, one per property.
                if (this._productId == value)
                    return;
                this._productId = value;
                this.OnPropertyChanged(PropertyNames.ProductId);
            }
        }

        public long SpecId
        {
            get => this._specId;
            set
            {
                if (this._specId == value)
                    return;
                this._specId = value;
                this.OnPropertyChanged(PropertyNames.SpecId);
            }
        }

        public string StorageAddress
        {
            get => this._storageAddress;
            set
            {
                // Ordinal compare, so an address that differs only in letter case, such as "A.png"
                // against "a.png", counts as a change.
                if (string.Equals(this._storageAddress, value, System.StringComparison.Ordinal))
                    return;
                this._storageAddress = value;
                this.OnPropertyChanged(PropertyNames.StorageAddress);
            }
        }

        public int ImageType
        {
            get => this._imageType;
            set
            {
                if (this._imageType == value)
                    return;
                this._imageType = value;
                this.OnPropertyChanged(PropertyNames.ImageType);
            }
        }

        public string Memo
        {
            get => this._memo;
            set
            {
                if (string.Equals(this._memo, value, System.StringComparison.Ordinal))
                    return;
                this._memo = value;
                this.OnPropertyChanged(PropertyNames.Memo);
            }
        }

        public int DataStatus
        {
            get => this._dataStatus;
            set
            {
                if (this._dataStatus == value)
                    return;
                this._dataStatus = value;
                this.OnPropertyChanged(PropertyNames.DataStatus);
            }
        }

        /// <summary>
        /// 属性名，属性变更通知使用
        /// </summary>
        private static class PropertyNames
        {
            /// <summary>
            /// Each string equals the name of the property that uses it; if a property is renamed,
            /// its constant must change too or the reported name goes stale.
            /// </summary>
            public const string BrandGroupId = "BrandGroupId";
            public const string DataStatus = "DataStatus";
            public const string Id = "Id";
            public const string ImageType = "ImageType";
            public const string Memo = "Memo";
            public const string ProductId = "ProductId";
            public const string SpecId = "SpecId";
            public const string StorageAddress = "StorageAddress";
            public const string StoreId = "StoreId";
        }
    }
}
