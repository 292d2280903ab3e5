/*
 * Holds one print on/off switch that defaults to on and notifies bindings only when the value
 * actually changes.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class OpenPrintSwitchSetting : BaseModel
    {
        private bool _isOpenPrint = true;

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsOpenPrint
        {
            get { return _isOpenPrint; }
            set
            {
                if (_isOpenPrint == value) return;
                _isOpenPrint = value;
                OnPropertyChanged(nameof(IsOpenPrint));
            }
        }
    }
}
