/*
 * A single shared, bindable holder for connectivity flags. MiveDorHttpClient and
 * NetworkAccessCounter read IsOnline and stop sending or counting requests while it is false.
 */
using Prism.Mvvm;

namespace MiveDor.Cashier.Common.Global
{
    public class GlobalData : BindableBase
    {
        public static GlobalData Instance => _instance;
        private static readonly GlobalData _instance = new GlobalData();

        private bool _isOnline = true; // 是否可以访问内部
        private bool _isInternetConnected = true; // 网络是否可以使用
        /// <summary>
        /// A plain field, so changing it raises no change notification.
        /// </summary>
        public bool IsUserCheckingNet = false; // 点击在线用户重新获取是否生效

        private GlobalData()
        {
        }

        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                // Returning early on an unchanged value means PropertyChanged fires only on a real
                // change.
                if (_isOnline == value)
                {
                    return;
                }
                _isOnline = value;
                OnPropertyChanged(nameof(IsOnline));
            }
        }
        public bool IsInternetConnected
        {
            get => _isInternetConnected;
            set
            {
                if (_isInternetConnected == value)
                {
                    return;
                }
                _isInternetConnected = value;
                OnPropertyChanged(nameof(IsInternetConnected));
            }
        }
    }
}
