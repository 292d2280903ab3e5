/*
 * Holds the price tag settings as bindable properties: a record id, a tag brand, identifiers and
 * keys for the brand-specific services, an address, and weight-unit options. Every property
 * follows one pattern. The getter returns its backing field. The setter returns early when the new
 * value equals the stored one; otherwise it stores the value and calls OnPropertyChanged from
 * BaseModel with the property's own name. Strings are compared ordinally, so a change in letter
 * case counts as a change. No property reads or updates another, so they can be set in any order.
 */
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Model
{
    public class PriceTagSetting : BaseModel
    {
        private long id;

        private PriceTagBrand tagBrand;
        private string uID;
        private string seed;
        private string xiaoFeiBranchNo;
        private string address;
        /// <summary>
        /// Initialised here so that weightUnit returns this unit string on a new instance before
        /// anything assigns it, while every other string field starts as null.
        /// </summary>
        private string weightUnitValue = "斤";
        /// <summary>
        /// Starts false, so on a new instance the first assignment of false returns early and only
        /// an assignment of true calls OnPropertyChanged.
        /// </summary>
        private bool isCheckWeightUnit=false;
        private string handshowMerchantCode;
        private string handshowStoreCode;
        private string handshowCertFilePath;
        private string handshowCertKeypass;
        private string egetongAppIDCode;
        private string egetongAppScret;

        public long Id
        {
            get
            {
                return id;
            }

            set
            {
                // The early return means assigning the id the object already holds never calls
                // OnPropertyChanged.
                if (id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public PriceTagBrand TagBrand
        {
            get
            {
                return tagBrand;
            }

            set
            {
                // Enum values compare by their underlying number, so reassigning the current brand
                // changes nothing and sends no notification.
                if (tagBrand == value)
                {
                    return;
                }
                tagBrand = value;
                OnPropertyChanged(nameof(TagBrand));
            }
        }
        public string UID
        {
            get
            {
                return uID;
            }
            set
            {
                // string.Equals treats two nulls as equal but null and an empty string as
                // different, so moving UID from null to "" stores the empty string and notifies.
                if (string.Equals(uID, value, StringComparison.Ordinal))
                {
                    return;
                }
                uID = value;
                OnPropertyChanged(nameof(UID));
            }
        }

        public string Seed
        {
            get
            {
                return this.seed;
            }

            set
            {
                // Ordinal comparison matches character codes exactly, so "abc" replacing "ABC" is
                // a change that is stored and notified.
                if (string.Equals(this.seed, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.seed = value;
                OnPropertyChanged(nameof(Seed));
            }
        }
        public string XiaoFeiBranchNo
        {
            get
            {
                return this.xiaoFeiBranchNo;
            }

            set
            {
                if (string.Equals(this.xiaoFeiBranchNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.xiaoFeiBranchNo = value;
                OnPropertyChanged(nameof(XiaoFeiBranchNo));
            }
        }

        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                if (string.Equals(this.address, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        /// <summary>
        /// The property name starts with a lowercase letter, so nameof(weightUnit) passes
        /// "weightUnit" to OnPropertyChanged, and anything matching on the name must use that
        /// casing.
        /// </summary>
        public string weightUnit
        {
            get
            {
                return this.weightUnitValue;
            }

            set
            {
                if (string.Equals(this.weightUnitValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                // The value is stored as given, with no check against a list of allowed units, so
                // any string, including null, replaces the default.
                this.weightUnitValue = value;
                OnPropertyChanged(nameof(weightUnit));
            }
        }

        public bool IsCheckWeightUnit
        {
            get
            {
                return isCheckWeightUnit;
            }

            set
            {
                if (isCheckWeightUnit == value)
                {
                    return;
                }
                // Only a real flip reaches this line: setting true twice notifies once.
                isCheckWeightUnit = value;
                OnPropertyChanged(nameof(IsCheckWeightUnit));
            }
        }
        /// <summary>
        /// 易通卡掌信商户号
        /// </summary>
        public string HandshowMerchantCode
        {
            get
            {
                return handshowMerchantCode;
            }

            set
            {
                if (string.Equals(handshowMerchantCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Kept as given; the setter does no trimming, so a trailing space makes the value
                // differ ordinally and triggers a notification.
                handshowMerchantCode = value;

                OnPropertyChanged(nameof(HandshowMerchantCode));

            }
        }

        /// <summary>
        /// 易通卡掌信门店号
        /// </summary>
        public string HandshowStoreCode
        {
            get
            {
                return handshowStoreCode;
            }

            set
            {
                if (string.Equals(handshowStoreCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                handshowStoreCode = value;

                OnPropertyChanged(nameof(HandshowStoreCode));

            }
        }

        /// <summary>
        /// 易通证书路径
        /// </summary>
        public string HandshowCertFilePath
        {
            get
            {
                return handshowCertFilePath;
            }

            set
            {
                if (string.Equals(handshowCertFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Only the path string is stored; nothing here opens the file or checks that it
                // exists.
                handshowCertFilePath = value;

                OnPropertyChanged(nameof(HandshowCertFilePath));

            }
        }

        /// <summary>
        /// 易通卡掌信证书口令
        /// </summary>
        public string HandshowCertKeypass
        {
            get
            {
                return handshowCertKeypass;
            }

            set
            {
                if (string.Equals(handshowCertKeypass, value, StringComparison.Ordinal))
                {
                    return;
                }
                handshowCertKeypass = value;

                OnPropertyChanged(nameof(HandshowCertKeypass));

            }
        }

        public string EgetongAppIDCode
        {
            get
            {
                return egetongAppIDCode;
            }

            set
            {
                // Same guard as the other string properties: only a value that differs ordinally
                // from the stored one reaches the field and OnPropertyChanged.
                if (string.Equals(egetongAppIDCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                egetongAppIDCode = value;

                OnPropertyChanged(nameof(EgetongAppIDCode));

            }
        }

        public string EgetongAppScret
        {
            get
            {
                return egetongAppScret;
            }

            set
            {
                if (string.Equals(egetongAppScret, value, StringComparison.Ordinal))
                {
                    return;
                }
                // After this assignment the getter returns the new value unchanged, and the
                // notification that follows carries the name "EgetongAppScret", spelled as the
                // property is.
                egetongAppScret = value;

                OnPropertyChanged(nameof(EgetongAppScret));

            }
        }
    }
}
