/*
 * Wraps a Data value with a check flag. The setter calls the OnCheckedChanged callback with the
 * item itself on every assignment, even when the value does not change.
 */
using MiveDor.Cashier.Infrastructure.Model;
using System;
using System.Windows;

namespace MiveDor.Cashier.UI.Controls
{
    public class CheckedItem<T> : BaseModel
    {
        public Action<CheckedItem<T>> OnCheckedChanged;
        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                OnCheckedChanged?.Invoke(this);
            }
        }

        public T Data { get; set; }
    }
}
