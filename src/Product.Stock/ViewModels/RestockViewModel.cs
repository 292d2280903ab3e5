/*
 * A navigation target for the scan-restock view that holds no state and does nothing on
 * navigation.
 */
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Events;
using Product.Model;

namespace Product.Stock.ViewModels
{
    /// <summary>
    /// 扫码补货
    /// </summary>
    public class RestockViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Returning true makes Prism reuse this instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
           
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            
        }
    }
}
