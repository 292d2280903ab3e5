/*
 * Holds one brand record for a tenant and store, with name, codes, built-in flag, optional return
 * rate and number, memo and a status. Each setter returns early when the new value equals the
 * stored one, and otherwise stores it and passes the name from PropertyNames to OnPropertyChanged
 * inherited from ProductBase. A change is therefore reported only when the value really changes.
 * The class sits in the Product.Model.Product namespace, which is why the base class is written
 * with its full name.
 */
using System;
using MiveDor.Cashier.Dtos;

namespace Product.Model.Product
{
    public class PosProductBrandDto : MiveDor.Cashier.Dtos.Product.ProductBase
    {
        private long _id;
        private long _tenantId;
        private long _storeId;
        private string _pbName;
        private string _pbCode;
        private string _mnemonicCode;
        private int _builtIn;
        private int? _returnRate;
        private int? _pbNumber;
        private string _memo;
        /// <summary>
        /// Starts at 1, so a new brand reports DataStatus as 1, and setting it to 1 raises no
        /// notification until it has been changed.
        /// </summary>
        private int _dataStatus = 1;

        public long Id
        {
            get => _id;
            set
            {
                // Plain value compare: Id going from 0 to 5 notifies, while setting 5 again over 5
                // does not.
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(PropertyNames.Id);
            }
        }

        public long TenantId
        {
            get => _tenantId;
            set
            {
                if (_tenantId == value)
                    return;
                _tenantId = value;
                OnPropertyChanged(PropertyNames.TenantId);
            }
        }

        public long StoreId
        {
            get => _storeId;
            set
            {
                if (_storeId == value)
                    return;
                _storeId = value;
                OnPropertyChanged(PropertyNames.StoreId);
            }
        }

        public string PbName
        {
            get => _pbName;
            set
            {
                // Ordinal compare is case-sensitive and culture-free, so changing "abc" to "ABC"
                // notifies, while null to null does not.
                if (string.Equals(_pbName, value, StringComparison.Ordinal))
                    return;
                _pbName = value;
                OnPropertyChanged(PropertyNames.PbName);
            }
        }

        public string PbCode
        {
            get => _pbCode;
            set
            {
                if (string.Equals(_pbCode, value, StringComparison.Ordinal))
                    return;
                _pbCode = value;
                OnPropertyChanged(PropertyNames.PbCode);
            }
        }

        public string MnemonicCode
        {
            get => _mnemonicCode;
            set
            {
                if (string.Equals(_mnemonicCode, value, StringComparison.Ordinal))
                    return;
                _mnemonicCode = value;
                OnPropertyChanged(PropertyNames.MnemonicCode);
            }
        }

        public int BuiltIn
        {
            get => _builtIn;
            set
            {
                if (_builtIn == value)
                    return;
                _builtIn = value;
                OnPropertyChanged(PropertyNames.BuiltIn);
            }
        }

        public int? ReturnRate
        {
            get => _returnRate;
            set
            {
                // Nullable.Equals treats null and 0 as different, so clearing a rate of 0 to null
                // notifies, while null to null stays silent.
                if (System.Nullable.Equals(_returnRate, value))
                    return;
                _returnRate = value;
                OnPropertyChanged(PropertyNames.ReturnRate);
            }
        }

        public int? PbNumber
        {
            get => _pbNumber;
            set
            {
                if (System.Nullable.Equals(_pbNumber, value))
                    return;
                _pbNumber = value;
                OnPropertyChanged(PropertyNames.PbNumber);
            }
        }

        public string Memo
        {
            get => _memo;
            set
            {
                if (string.Equals(_memo, value, StringComparison.Ordinal))
                    return;
                _memo = value;
                OnPropertyChanged(PropertyNames.Memo);
            }
        }

        public int DataStatus
        {
            get => _dataStatus;
            set
            {
                if (_dataStatus == value)
                    return;
                _dataStatus = value;
                OnPropertyChanged(PropertyNames.DataStatus);
            }
        }

        /// <summary>
        /// 属性名，属性变更通知使用
        /// </summary>
        private static class PropertyNames
        {
            /// <summary>
            /// Each constant equals its property's name; renaming a property means changing its
            /// constant here too, or the notified name will no longer match.
            /// </summary>
            public const string BuiltIn = "BuiltIn";
            public const string DataStatus = "DataStatus";
            public const string Id = "Id";
            public const string Memo = "Memo";
            public const string MnemonicCode = "MnemonicCode";
            public const string PbCode = "PbCode";
            public const string PbName = "PbName";
            public const string PbNumber = "PbNumber";
            public const string ReturnRate = "ReturnRate";
            public const string StoreId = "StoreId";
            public const string TenantId = "TenantId";
        }
    }
}
