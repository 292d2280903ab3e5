/*
 * Opens the data download view through NavManager, passing four flags as navigation parameters:
 * whether to reload data, whether to run a full sync, whether the request came from app startup,
 * and whether this is the first login. When the terminal is offline it returns without navigating.
 */
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using System.Windows;
using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Client.Business.DownData
{
    public class DownData
    {
        private readonly NavManager _navManager;

        public DownData(NavManager navManager)
        {
            this._navManager = navManager;
        }

        public void DownLoadData(bool reloadData = true,
                                 bool fullSync = false,
                                 bool isTriggeredFromAppStartup = false,
                                 bool isFirstLogin = false)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return;
            }
            NavigationParameters navigationParameters = new NavigationParameters
            {
                {
                    "_OpenFrom_DataUpdate", reloadData
                },
                {
                    "_OpenFrom_DataFullUpdate", fullSync
                },
                {
                    "_StartupCheckUpdate", isTriggeredFromAppStartup
                },
                {
                    "FirstLogin", isFirstLogin
                }
            };
            // Dispatcher.Invoke runs the navigation on the UI thread, so this can be called from a
            // background thread. It blocks until the delegate finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this._navManager.RequestNavigate<DownDataView>($"{StringLiterals.NAV_DOWN}{GetType().Name}", navigationParameters);
            });
        }
    }
}
