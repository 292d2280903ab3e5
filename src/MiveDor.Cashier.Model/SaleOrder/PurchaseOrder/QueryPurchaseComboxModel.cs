/*
 * Combo-box item that reports changes to its values. Each setter returns early when the new value
 * equals the stored one. Otherwise it stores the value and raises change notifications through
 * BaseModel's OnPropertyChanged.
 */
using System;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.SaleOrder.PurchaseOrder
{
    public class QueryPurchaseComboxModel : BaseModel
    {
        private string _Name;
        private long _ID;
        private string _Uno;
        private int _index;

        public string Name
        {
            get => _Name;
            set
            {
                // The comparison is ordinal, so a change only in letter case still counts as a
                // change; null compared with null raises nothing.
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Name = value;
                // ShowText is computed from Name, ID and Uno, so it is announced too; otherwise
                // listeners of ShowText would miss the change.
                OnPropertyChanged(nameof(ShowText));
                OnPropertyChanged(nameof(Name));
            }
        }

        public long ID
        {
            get => _ID;
            set
            {
                if (_ID == value)
                {
                    return;
                }
                _ID = value;
                OnPropertyChanged(nameof(ShowText));
                OnPropertyChanged(nameof(ID));
            }
        }

        public string Uno
        {
            get => _Uno;
            set
            {
                if (string.Equals(_Uno, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Uno = value;
                OnPropertyChanged(nameof(ShowText));
                OnPropertyChanged(nameof(Uno));
            }
        }

        public int Index
        {
            get => _index;
            set
            {
                if (_index == value)
                {
                    return;
                }
                _index = value;
                // Index does not feed ShowText, so only Index itself is announced.
                OnPropertyChanged(nameof(Index));
            }
        }

        public string ShowText => ID == 0 ? Name ?? "" : $"{Uno}-{Name}";
    }
}
