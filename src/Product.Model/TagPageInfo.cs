/*
 * Bindable tag entry. Name and TagNo check for equality and then call OnPropertyChanged directly,
 * while IsChecked stores its value through SetProperty. Each raises PropertyChanged only on a real
 * change.
 */
using System;
using Prism.Mvvm;

namespace Product.Model
{
    public class TagPageInfo:BindableBase
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { if (String.Equals(_name, value, StringComparison.Ordinal)) { return; } _name = value; OnPropertyChanged(); }
        }

        private int _tagNo;
        public int TagNo
        {
            get { return _tagNo; }
            set { if (_tagNo == value) { return; } _tagNo = value; OnPropertyChanged(); }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { if (isChecked == value) { return; } SetProperty(ref isChecked, value); }
        }
    }
}
