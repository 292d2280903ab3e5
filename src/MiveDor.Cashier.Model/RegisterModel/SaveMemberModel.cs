/*
 * Bindable member record used for registration. Every property stores its value in a private
 * backing field and, when the new value differs, calls the inherited OnPropertyChanged with its
 * own name through nameof. Assigning an equal value returns early and raises nothing, so repeated
 * writes from a form produce no extra notifications. A few fields start with set values:
 * memberStatus and siteType are "1", meetingAge is 1 and isSolar is false; the rest begin as null
 * or zero. MemberAddressVosItem is a plain address row with no change notification, and SignMap
 * has no members.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.RegisterModel
{
    public class SaveMemberModel:BaseModel
    {
        private string _address;
        public string address { get => _address; set 
            {
                // String setters compare with ==, which checks string values: writing "A" over an
                // existing "A" returns early, and so does writing null over null.
                if(value== _address)return;
                _address = value;
                OnPropertyChanged(nameof(address));
            }
        }
        private string _ageGroup;
        public string ageGroup { get => _ageGroup; set 
            { 
                if(_ageGroup == value)return;
                _ageGroup = value;
                OnPropertyChanged(nameof(ageGroup));
            } 
        }
        /// <summary>
        /// birthday, birthdayStr and birthdayYear are three separate strings. Setting one does not
        /// update the others, so a caller that changes birthday must also set the other two if they
        /// should agree.
        /// </summary>
        private string _birthday;
        public string birthday { get => _birthday; set
            {
                if(value == _birthday )return;
                _birthday = value;
                OnPropertyChanged(nameof(birthday));
            } 
        }
        private string _birthdayStr;
        public string birthdayStr { get => _birthdayStr; set
            { 
                if(value == _birthdayStr)return;
                _birthdayStr = value;
                OnPropertyChanged(nameof(birthdayStr));
            }
        }
        private string _birthdayYear;
        public string birthdayYear { get => _birthdayYear; set
            {
                if(value == _birthdayYear) return;
                _birthdayYear = value;
                OnPropertyChanged(nameof(birthdayYear));
            }
        }
        /// <summary>
        /// cardNo, memberNo and cardId sit alongside the numeric id. Each is stored and notified on
        /// its own, with no link between them.
        /// </summary>
        private string _cardNo;
        public string cardNo { get => _cardNo; set
            {
                if(value== _cardNo) return;
                _cardNo = value;
                OnPropertyChanged(nameof(cardNo));
            } 
        }
        private string _cardMedia;
        public string cardMedia { get => _cardMedia; set 
            {
                if (value == _cardMedia) return;
                _cardMedia = value;
                OnPropertyChanged(nameof(cardMedia));
            } 
        }
        private string _cryNo;
        public string cryNo { get => _cryNo; set
            {
                if(_cryNo == value) return;
                _cryNo = value;
                OnPropertyChanged(nameof(cryNo));
            }
        }
        private string _cryType;
        public string cryType { get => _cryType; set 
            {
                if(value == _cryType ) return;
                _cryType= value;
                OnPropertyChanged(nameof(cryType));
            }
        }
        private string _email;
        public string email { get => _email; set
            {
                if(value == _email) return;
                _email = value;
                OnPropertyChanged(nameof(email));
            } 
        }
        private string _expiryDate;
        public string expiryDate { get => _expiryDate; set
            {
                if(value == _expiryDate) return;
                _expiryDate= value;
                OnPropertyChanged(nameof(expiryDate));
            }
        }
        /// <summary>
        /// expiryDate and ExpiryDateDisplay are independent fields; nothing here derives the
        /// display text from the date.
        /// </summary>
        private string _ExpiryDateDisplay;
        public string ExpiryDateDisplay { get => _ExpiryDateDisplay; set 
            {
                if(value == _ExpiryDateDisplay ) return;
                _ExpiryDateDisplay = value;
                OnPropertyChanged(nameof(ExpiryDateDisplay));
            } 
        }
        private long _id;
        public long id { get => _id; set
            {
                // Long setters compare numerically. Because the field starts at 0, assigning 0 to
                // a new instance raises no notification.
                if(_id == value) return;
                _id= value;
                OnPropertyChanged(nameof(id));
            } 
        }
        /// <summary>
        /// Starts false, so a first write of false is ignored and only a write of true notifies.
        /// </summary>
        private bool _isSolar = false;
        public bool isSolar {
            get => _isSolar;
            set
            {
                if (_isSolar == value) return;

                _isSolar = value;
                OnPropertyChanged(nameof(isSolar));
            }
        }

        private List<MemberAddressVosItem> _memberAddressVos;
        public List<MemberAddressVosItem> memberAddressVos { get => _memberAddressVos; set
            {
                // object.Equals on two List instances compares references. Assigning a new list
                // with the same contents still notifies, while adding or removing items in the
                // current list raises nothing here. Assigning null when the field is already null
                // returns early.
                if (object.Equals(_memberAddressVos, value)) return;
                _memberAddressVos = value;
                OnPropertyChanged(nameof(memberAddressVos));
            }
        }
        private long _memberLevelId;
        public long memberLevelId { get => _memberLevelId; set 
            { 
                // Held as a long; 0 is the starting value and is what an unset level reads as.
                if(_memberLevelId == value) return;
                _memberLevelId = value;
                OnPropertyChanged(nameof(memberLevelId));
            }
        }
        private string _memberNo;
        public string memberNo { get => _memberNo; set 
            {
                if (value == _memberNo) return;
                _memberNo = value;
                OnPropertyChanged(nameof(memberNo));
            } 
        }
        /// <summary>
        /// Defaults to "1", so a new record already carries that status, and writing "1" back
        /// raises nothing.
        /// </summary>
        private string _memberStatus ="1";
        public string memberStatus {
            get => _memberStatus;
            set
            {
                if (value == _memberStatus) return;
                _memberStatus = value;
                OnPropertyChanged(nameof(memberStatus));
            }
        }
        private string _memo;
        public string memo { get => _memo; set
            { 
                if( value == _memo) return;
                _memo = value;
                OnPropertyChanged(nameof(memo));
            } 
        }
        private string _mname;
        public string mname { get => _mname; set 
            { 
                if(_mname == value) return;
                _mname = value; 
                OnPropertyChanged(nameof(mname));
            } 
        }
        private string _mobile;
        public string mobile { get => _mobile; set 
            {
                if(_mobile == value) return;
                _mobile = value;
                OnPropertyChanged(nameof(mobile));
            } 
        }
        /// <summary>
        /// nonce, sign and timestamp are plain strings stored exactly as given; nothing in this
        /// class computes them.
        /// </summary>
        private string _nonce;
        public string nonce { get => _nonce; set 
            {
                if (_nonce == value) return;
                _nonce = value;
                OnPropertyChanged(nameof(nonce));
            }
        }
        private string _pwd;
        public string pwd { get => _pwd; set 
            { 
                if( value == _pwd ) return;
                _pwd = value;
                OnPropertyChanged(nameof(pwd));
            } 
        }
        private string _sex;
        public string sex { get => _sex; set 
            {
                if(value == _sex) return;
                _sex = value;
                OnPropertyChanged(nameof(sex));
            } 
        }
        private string _sign;
        public string sign { get => _sign; set
            {
                if (_sign == value) return;
                _sign = value;
                OnPropertyChanged(nameof(sign));
            }
        }

        private SignMap _signMap;
        public SignMap signMap { get => _signMap; set
            {
                // SignMap declares no Equals override, so this check compares references: a
                // different empty SignMap instance still counts as a change.
                if (object.Equals(_signMap, value)) return;
                _signMap = value;
                OnPropertyChanged(nameof(signMap));
            }
        }
        /// <summary>
        /// Defaults to "1" like memberStatus, so a caller that never sets it keeps that value.
        /// </summary>
        private string _siteType = "1";
        public string siteType { get => _siteType; set
            {
                if(_siteType == value ) return;
                _siteType = value;
                OnPropertyChanged(nameof(siteType));
            } 
        }
        private string _sourceType;
        public string sourceType { get => _sourceType; set 
            { 
                if(value == _sourceType) return;
                _sourceType = value;
                OnPropertyChanged(nameof(sourceType));
            }
        }
        private string _storeId;
        public string storeId { get => _storeId; set
            {
                if (_storeId == value) return;
                _storeId = value;
                OnPropertyChanged(nameof(storeId));
            }
        }
        private string _timestamp;
        public string timestamp { get => _timestamp; set
            {
                if(value == _timestamp) return;
                _timestamp = value;
                OnPropertyChanged(nameof(timestamp));
            }
        }
        private string _weChat;
        public string weChat { get => _weChat; set
            {
                if(_weChat == value ) return;
                _weChat = value;
                OnPropertyChanged(nameof(weChat));
            } 
        }
        /// <summary>
        /// Starts at 1 rather than 0, so assigning 0 notifies, while assigning 1 to a fresh
        /// instance does not.
        /// </summary>
        private long _meetingAge = 1;
        public long meetingAge { get => _meetingAge; set 
            { 
                if(value == _meetingAge) return;
                _meetingAge= value;
                OnPropertyChanged(nameof(meetingAge));
            } 
        }
        private long _cardId;
        public long cardId
        {
            get => _cardId; set
            {
                if (_cardId == value) return;
                _cardId = value;
                OnPropertyChanged(nameof(cardId));
            }
        }
    }
    public class SignMap
    {

    }
    /// <summary>
    /// Plain address row built from auto-properties, so edits to its fields raise no change
    /// notification. Ids are longs, gender is an int, coordinates are doubles and dates are
    /// strings.
    /// </summary>
    public class MemberAddressVosItem
    {
        public long cityId { get; set; }
        public string cityName { get; set; }
        public string contactMobile { get; set; }
        public string contactName { get; set; }
        public long countyId { get; set; }
        public string countyName { get; set; }
        public string createDate { get; set; }
        public long createUserId { get; set; }
        public string detailAddress { get; set; }
        public string fullAddress { get; set; }
        public int gender { get; set; }
        public long id { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public long memberId { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public long modifyUserId { get; set; }
        public long provinceId { get; set; }
        public string provinceName { get; set; }
        public string selected { get; set; }
        public long streetId { get; set; }
        public long tenantId { get; set; }
    }
}
