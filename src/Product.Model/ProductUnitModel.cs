/*
 * Bindable unit entry whose setters return early on an equal value and otherwise store the value
 * through Prism's SetProperty, which raises PropertyChanged.
 */
using System;
using Prism.Mvvm;

namespace Product.Model
{
    public class ProductUnitModel:BindableBase
    {
        private long _id;
        public long Id
        {
            get { return _id; }
            // SetProperty makes its own equality check, so this early return only skips a second
            // comparison; the other setters follow the same pattern.
            set { if (_id == value) { return; } SetProperty(ref _id, value); }
        }

        private string _unitName;
        public string UnitName
        {
            get { return _unitName; }
            set { if (String.Equals(_unitName, value, StringComparison.Ordinal)) { return; } SetProperty(ref _unitName, value); }
        }

        private int _unitType;
        public int UnitType
        {
            get { return _unitType; }
            set { if (_unitType == value) { return; } SetProperty(ref _unitType, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (_isSelected == value) { return; } SetProperty(ref _isSelected, value); }
        }
    }
}
