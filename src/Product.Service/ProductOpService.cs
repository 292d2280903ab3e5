/*
 * Opens product screens by asking the injected navigation manager to load a named view into a
 * named region, passing a fresh NavigationParameters each time.
 */
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;


namespace Product.Service
{
    public class ProductOpService : IProductOperate
    {

        private IRegionManager _regionManager;
        private readonly INavRegionManager _navRegionManager;

        public ProductOpService(IRegionManager regionManager,INavRegionManager navRegionManager)
        {
            _regionManager = regionManager;
            _navRegionManager = navRegionManager;
        }

        public void AddProduct()
        {
           
            NavigationParameters param = new NavigationParameters();

            // Loads AddProductView into MainSecondRegion, headed "新增商品", with empty parameters.
            _navRegionManager.NavProductRegion("MainSecondRegion", "新增商品","AddProductView","","",param);
        }

        public void AddBetchProduct()
        {
        }

        /// <summary>
        /// 商品关系
        /// </summary>
        public void PackingMainView()
        {
            NavigationParameters param = new NavigationParameters();
            // The Title parameter repeats the heading passed to the navigation call, for the view
            // shown in MaskHost.
            param.Add("Title", "商品关系");
            _navRegionManager.NavProductRegion("MaskHost", "商品关系", "ProductPackMainView", "","",
                 param);
        }
    }
}
