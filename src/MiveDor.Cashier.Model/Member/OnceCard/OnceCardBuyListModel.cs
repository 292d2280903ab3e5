/*
 * Bindable model for one limited-use card offered for sale. Each setter ignores an unchanged
 * value, stores the new one and raises a change notification through OnPropertyChanged, inherited
 * from BaseModel, using the names held in ProNames. Setting effectType or limitedCardType also
 * sets a matching display string, which raises its own notification afterwards. Toggling IsChecked
 * also calls the static ExchangedCheckedAction, a single callback shared by every instance, so one
 * subscriber can react to selection changes across the whole list.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    /// <summary>
    /// 限次卡列表
    /// </summary>
    public class OnceCardBuyListModel : BaseModel
    {
        /// <summary>
        /// 限次卡选中改变调用
        /// </summary>
        public static Action ExchangedCheckedAction;
        #region 属性
        /// <summary>
        /// effectTypeStr is derived from this value only inside the setter, so writing _effectType
        /// directly leaves the display text stale.
        /// </summary>
        private string _effectType;
        /// <summary>
        /// 生效类型：0购买当天生效 ,1首次使用生效
        /// </summary>
        public string effectType
        {
            get
            {
                return _effectType;
            }

            set
            {
                // The comparison is ordinal, so values that differ only in case count as a change.
                // Setting the same value again returns here, before the display text is refreshed.
                if (String.Equals(_effectType, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _effectType = value;
                // The effectType notification fires before effectTypeStr is updated, so a handler
                // that reads effectTypeStr at that moment still sees the previous text.
                OnPropertyChanged(ProNames.effectType);
                // Only the exact string 0 maps to same-day activation, and every other value,
                // including null, maps to first-use activation.
                if (value == "0")
                {
                    effectTypeStr = "购买当天生效";
                }
                else
                {
                    effectTypeStr = "首次使用生效";
                }
            }
        }
        private string _effectTypeStr;
        /// <summary>
        /// Display text for effectType. It is normally written by that setter but is public and can
        /// be overwritten directly.
        /// </summary>
        public string effectTypeStr
        {
            get
            {
                return _effectTypeStr;
            }

            set
            {
                if (String.Equals(_effectTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _effectTypeStr = value;
                OnPropertyChanged(ProNames.effectTypeStr);
            }
        }

        /// <summary>
        /// Stored and compared as text with an ordinal check, and never converted to a flag here.
        /// </summary>
        private string _enabled;
        /// <summary>
        /// 是否启用  0 启用  1 未启用
        /// </summary>
        public string enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                if (String.Equals(_enabled, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _enabled = value;
                OnPropertyChanged(ProNames.enabled);
            }
        }

        private string _id;
        public string id
        {
            get
            {
                return _id;
            }

            set
            {
                if (String.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _id = value;
                OnPropertyChanged(ProNames.id);
            }
        }

        private string _isAllStore;
        /// <summary>
        /// 是否全部门店
        /// </summary>
        public string isAllStore
        {
            get
            {
                return _isAllStore;
            }

            set
            {
                if (String.Equals(_isAllStore, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _isAllStore = value;
                OnPropertyChanged(ProNames.isAllStore);
            }
        }

        /// <summary>
        /// The three store-sale flags are independent strings, and nothing in this class keeps them
        /// consistent with isAllStore or with each other.
        /// </summary>
        private string _isAllStoreSale;
        /// <summary>
        /// 是否全部门店销售
        /// </summary>
        public string isAllStoreSale
        {
            get
            {
                return _isAllStoreSale;
            }

            set
            {
                if (String.Equals(_isAllStoreSale, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _isAllStoreSale = value;
                OnPropertyChanged(ProNames.isAllStoreSale);
            }
        }

        private string _isMallStoreSale;
        /// <summary>
        /// 是否线上门店销售
        /// </summary>
        public string isMallStoreSale
        {
            get
            {
                return _isMallStoreSale;
            }

            set
            {
                if (String.Equals(_isMallStoreSale, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _isMallStoreSale = value;
                OnPropertyChanged(ProNames.isMallStoreSale);
            }
        }

        private string _isStoreSale;
        /// <summary>
        /// 是否线下门店销售
        /// </summary>
        public string isStoreSale
        {
            get
            {
                return _isStoreSale;
            }

            set
            {
                if (String.Equals(_isStoreSale, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _isStoreSale = value;
                OnPropertyChanged(ProNames.isStoreSale);
            }
        }

        private List<OnceCardProjectList> _itemList;
        /// <summary>
        /// 卡内容项目列表
        /// </summary>
        public List<OnceCardProjectList> itemList
        {
            get
            {
                return _itemList;
            }

            set
            {
                // Equals on a List compares references. Assigning the same list instance raises
                // nothing, and adding or removing items inside it raises no notification either.
                if (Equals(_itemList, value))
                {
                    return;
                }
                
                _itemList = value;
                OnPropertyChanged(ProNames.itemList);
            }
        }

        /// <summary>
        /// limitNumber and limited are separate quotas, one per card and one per card type. Each is
        /// compared as an int, so setting the same number again raises nothing.
        /// </summary>
        private int _limitNumber;
        /// <summary>
        /// 可限额张数（单张）0表示无额度
        /// </summary>
        public int limitNumber
        {
            get
            {
                return _limitNumber;
            }

            set
            {
                if (_limitNumber == value)
                {
                    return;
                }
                
                _limitNumber = value;
                OnPropertyChanged(ProNames.limitNumber);
            }
        }

        private string _limitType;
        /// <summary>
        /// 消费限额类型 用code
        /// </summary>
        public string limitType
        {
            get
            {
                return _limitType;
            }

            set
            {
                if (String.Equals(_limitType, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _limitType = value;
                OnPropertyChanged(ProNames.limitType);
            }
        }

        private int _limited;
        /// <summary>
        /// 可限额张数（整类）0表示无额度
        /// </summary>
        public int limited
        {
            get
            {
                return _limited;
            }

            set
            {
                if (_limited == value)
                {
                    return;
                }
                
                _limited = value;
                OnPropertyChanged(ProNames.limited);
            }
        }

        private string _limitedCardName;
        public string limitedCardName
        {
            get
            {
                return _limitedCardName;
            }

            set
            {
                if (String.Equals(_limitedCardName, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _limitedCardName = value;
                OnPropertyChanged(ProNames.limitedCardName);
            }
        }

        private string _limitedCardNo;
        public string limitedCardNo
        {
            get
            {
                return _limitedCardNo;
            }

            set
            {
                if (String.Equals(_limitedCardNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _limitedCardNo = value;
                OnPropertyChanged(ProNames.limitedCardNo);
            }
        }

        private string _limitedCardType;
        /// <summary>
        /// 卡类型：
        /// 0_次卡
        /// 1_月卡 
        /// 2_季卡
        /// 3_半年卡
        /// 4_一年卡
        /// </summary>
        public string limitedCardType
        {
            get
            {
                return _limitedCardType;
            }

            set
            {
                if (String.Equals(_limitedCardType, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _limitedCardType = value;
                // As with effectType, this notification fires before the display name below is
                // updated.
                OnPropertyChanged(ProNames.limitedCardType);
                // Codes 0 through 4 each set a display name. Any other value leaves
                // limitedCardTypeStr holding whatever it had before.
                if (value == "0")
                {
                    limitedCardTypeStr = "次卡";
                }
                else if (value == "1")
                {
                    limitedCardTypeStr = "月卡";
                }
                else if (value == "2")
                {
                    limitedCardTypeStr = "季卡";
                }
                else if (value == "3")
                {
                    limitedCardTypeStr = "半年卡";
                }
                else if (value == "4")
                {
                    limitedCardTypeStr = "一年卡";
                }
            }
        }
        /// <summary>
        /// The limitedCardType setter fills this field through limitedCardTypeStr only for the five
        /// known codes.
        /// </summary>
        private string _limitedCardTypeStr;
        public string limitedCardTypeStr
        {
            get
            {
                return _limitedCardTypeStr;
            }

            set
            {
                if (String.Equals(_limitedCardTypeStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _limitedCardTypeStr = value;
                OnPropertyChanged(ProNames.limitedCardTypeStr);
            }
        }

        private string _memo;
        public string memo
        {
            get
            {
                return _memo;
            }

            set
            {
                if (String.Equals(_memo, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                _memo = value;
                OnPropertyChanged(ProNames.memo);
            }
        }

        private decimal _salePrice;
        public decimal salePrice
        {
            get
            {
                return _salePrice;
            }

            set
            {
                // The unchanged check compares the incoming unrounded value with the stored
                // rounded one. Setting 12.345 twice stores 12.34 both times but raises the
                // notification on each call.
                if (decimal.Equals(_salePrice, value))
                {
                    return;
                }
                
                // Math.Round to two places uses round-half-to-even by default: 12.345 becomes
                // 12.34 and 12.355 becomes 12.36.
                _salePrice = Math.Round(value, 2);
                OnPropertyChanged(ProNames.salePrice);
            }
        }

        /// <summary>
        /// Plain int with no derived text, unlike effectType and limitedCardType.
        /// </summary>
        private int _validityDays;
        /// <summary>
        /// 期效天数
        /// </summary>
        public int validityDays
        {
            get
            {
                return _validityDays;
            }

            set
            {
                if (_validityDays == value)
                {
                    return;
                }
                
                _validityDays = value;
                OnPropertyChanged(ProNames.validityDays);
            }
        }

        /// <summary>
        /// Selection flag for this row on the sale screen. Unlike the other fields, it carries no
        /// card data and drives the shared callback.
        /// </summary>
        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }

            set
            {
                if (isChecked == value)
                {
                    return;
                }

                // The field is updated before the notification and callback run, so both see the
                // new value.
                isChecked = value;
                OnPropertyChanged(ProNames.IsChecked);
                // The callback runs after the notification and takes no arguments, so a subscriber
                // has to inspect the list itself to learn which card changed. It is skipped when
                // no subscriber is set.
                ExchangedCheckedAction?.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// 属性名，属性变更通知使用
        /// </summary>
        private static class ProNames
        {
            /// <summary>
            /// Each constant must match its property name exactly, case included (IsChecked is
            /// capitalized, unlike the rest), because the notification identifies the property by
            /// this text.
            /// </summary>
            public const string effectType = "effectType";
            public const string effectTypeStr = "effectTypeStr";
            public const string enabled = "enabled";
            public const string id = "id";
            public const string isAllStore = "isAllStore";
            public const string isAllStoreSale = "isAllStoreSale";
            public const string IsChecked = "IsChecked";
            public const string isMallStoreSale = "isMallStoreSale";
            public const string isStoreSale = "isStoreSale";
            public const string itemList = "itemList";
            public const string limited = "limited";
            public const string limitedCardName = "limitedCardName";
            public const string limitedCardNo = "limitedCardNo";
            public const string limitedCardType = "limitedCardType";
            public const string limitedCardTypeStr = "limitedCardTypeStr";
            public const string limitNumber = "limitNumber";
            public const string limitType = "limitType";
            public const string memo = "memo";
            public const string salePrice = "salePrice";
            public const string validityDays = "validityDays";
        }
    }
}
