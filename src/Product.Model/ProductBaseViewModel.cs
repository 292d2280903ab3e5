/*
 * Bindable base for product views holding an open flag and a tip text; each setter skips unchanged
 * values and otherwise raises notification through Prism's lambda form of OnPropertyChanged.
 */
using Prism.Mvvm;

namespace Product.Model
{
    public class ProductBaseViewModel : BindableBase
    {
        private bool isOpen;

        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                OnPropertyChanged(() => IsOpen);
            }
        }

        private string tipText;

        /// <summary>
        /// 提示文本
        /// </summary>
        public string TipText
        {
            get { return tipText; }
            set
            {
                // The comparison is ordinal and null differs from "", so setting "" over null
                // still notifies.
                if (string.Equals(tipText, value))
                {
                    return;
                }
                tipText = value;
                OnPropertyChanged(() => TipText);
            }
        }
    }
}
