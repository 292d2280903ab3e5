/*
 * Bindable record for one system setting entry, carrying tenant and audit fields, a parent link, a
 * type string, and a name, key and value. Every property follows the same guard: an equal value
 * returns early; otherwise the field is updated and OnPropertyChanged receives the
 * ModelPropertyNames key named like the property. Strings are compared ordinally and the two
 * integers with ==. No property validates, trims or parses its value.
 */
using MiveDor.Cashier.Infrastructure.Model;
using System;
using System.ComponentModel.DataAnnotations;
namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 系统设置(model)
    /// </summary>
    public class SystemSettingModel : BaseModel
    {
        /// <summary>
        /// Every field starts unset: strings are null and the two integers are 0 until a setter
        /// assigns them.
        /// </summary>
        private string _id;
        private string _tenantid;
        private string _memo;
        private string _createuser;
        private string _createdate;
        private string _modifyuser;
        private string _modifydate;
        private string _markid;
        private string _parentid;
        private string _systype;
        private string _basename;
        private string _basekey;
        private string _basevalue;
        private int _shownumber;
        private int _marktype;

        public string id
        {
            get { return _id; }
            set
            {
                // Ordinal comparison treats null and "" as different, so setting an empty string
                // over a null id triggers OnPropertyChanged even though both may look blank on
                // screen.
                if (string.Equals(_id, value, StringComparison.Ordinal))
                    return;
                _id = value;
                OnPropertyChanged(ModelPropertyNames.id);
            }
        }
        public string tenantId
        {
            get { return _tenantid; }
            set
            {
                if (string.Equals(_tenantid, value, StringComparison.Ordinal))
                    return;
                _tenantid = value;
                OnPropertyChanged(ModelPropertyNames.tenantId);
            }
        }
        public string memo
        {
            get { return _memo; }
            set
            {
                if (string.Equals(_memo, value, StringComparison.Ordinal))
                    return;
                _memo = value;
                OnPropertyChanged(ModelPropertyNames.memo);
            }
        }
        public string createUser
        {
            get { return _createuser; }
            set
            {
                if (string.Equals(_createuser, value, StringComparison.Ordinal))
                    return;
                _createuser = value;
                OnPropertyChanged(ModelPropertyNames.createUser);
            }
        }
        /// <summary>
        /// The creation and modification stamps are kept as plain strings, so two texts that mean
        /// the same moment but are formatted differently still count as a change.
        /// </summary>
        public string createDate
        {
            get { return _createdate; }
            set
            {
                if (string.Equals(_createdate, value, StringComparison.Ordinal))
                    return;
                _createdate = value;
                OnPropertyChanged(ModelPropertyNames.createDate);
            }
        }
        public string modifyUser
        {
            get { return _modifyuser; }
            set
            {
                if (string.Equals(_modifyuser, value, StringComparison.Ordinal))
                    return;
                _modifyuser = value;
                OnPropertyChanged(ModelPropertyNames.modifyUser);
            }
        }
        public string modifyDate
        {
            get { return _modifydate; }
            set
            {
                if (string.Equals(_modifydate, value, StringComparison.Ordinal))
                    return;
                _modifydate = value;
                OnPropertyChanged(ModelPropertyNames.modifyDate);
            }
        }
        public string markId
        {
            get { return _markid; }
            set
            {
                if (string.Equals(_markid, value, StringComparison.Ordinal))
                    return;
                _markid = value;
                OnPropertyChanged(ModelPropertyNames.markId);
            }
        }
        /// <summary>
        /// parentId is only stored; the class does not check that it refers to another entry or
        /// that it differs from id.
        /// </summary>
        public string parentId
        {
            get { return _parentid; }
            set
            {
                if (string.Equals(_parentid, value, StringComparison.Ordinal))
                    return;
                _parentid = value;
                OnPropertyChanged(ModelPropertyNames.parentId);
            }
        }
        public string sysType
        {
            get { return _systype; }
            set
            {
                if (string.Equals(_systype, value, StringComparison.Ordinal))
                    return;
                _systype = value;
                OnPropertyChanged(ModelPropertyNames.sysType);
            }
        }
        public string baseName
        {
            get { return _basename; }
            set
            {
                if (string.Equals(_basename, value, StringComparison.Ordinal))
                    return;
                _basename = value;
                OnPropertyChanged(ModelPropertyNames.baseName);
            }
        }
        /// <summary>
        /// baseKey is compared case-sensitively, so "Color" and "color" are distinct values here.
        /// </summary>
        public string baseKey
        {
            get { return _basekey; }
            set
            {
                if (string.Equals(_basekey, value, StringComparison.Ordinal))
                    return;
                _basekey = value;
                OnPropertyChanged(ModelPropertyNames.baseKey);
            }
        }
        /// <summary>
        /// baseValue is held as raw text whatever sysType says, and the class never converts it, so
        /// "10" stays the string "10".
        /// </summary>
        public string baseValue
        {
            get { return _basevalue; }
            set
            {
                if (string.Equals(_basevalue, value, StringComparison.Ordinal))
                    return;
                _basevalue = value;
                OnPropertyChanged(ModelPropertyNames.baseValue);
            }
        }
        public int showNumber
        {
            get { return _shownumber; }
            set
            {
                // Integer fields use value equality, so assigning 0 to a fresh entry is not a
                // change and calls nothing, while any other number, negative included, is stored.
                if (_shownumber == value)
                    return;
                _shownumber = value;
                OnPropertyChanged(ModelPropertyNames.showNumber);
            }
        }
        public int markType
        {
            get { return _marktype; }
            set
            {
                // markType accepts any int; the class keeps no list of allowed values.
                if (_marktype == value)
                    return;
                _marktype = value;
                OnPropertyChanged(ModelPropertyNames.markType);
            }
        }
    }
}
