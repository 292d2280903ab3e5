/*
 * Bindable item for a drop-down list, with a string Id, a display Name and an IsCheck flag. Each
 * setter returns on an unchanged value, with strings compared ordinally, and otherwise stores and
 * notifies through SetProperty.
 */
using Prism.Mvvm;
using System;

namespace Product.Model
{
    /// <summary>
    /// 下拉组件
    /// </summary>
    public class ComboxItemModel : BindableBase
    {
        /// <summary>
        /// 值编码
        /// </summary>
        private string _id;
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _id, value);
            }
        }


        /// <summary>
        /// 名称
        /// </summary>
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _name, value);
            }
        }

        /// <summary>
        /// 是否已选
        /// </summary>
        private bool _isCheck;
        /// <summary>
        /// Check state of this item only; it does not clear other items, so any single-choice rule
        /// is up to the list owner.
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return _isCheck;
            }
            set
            {
                if (_isCheck == value)
                {
                    return;
                }
                SetProperty(ref _isCheck, value);
            }
        }
    }
}
