/*
 * Opens the quick product-creation view for a barcode. The barcode is passed as the
 * Consts.ProductBarCode navigation parameter, and INavRegionManager sends the MaskHost region to
 * FastAddProductView under a fixed title.
 */
using Prism.Regions;
using Product.Core.Interfaces;

using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Interfaces.Product;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Client.Business.Product
{
    public class ProductManager : IProduct
    {
        private readonly INavRegionManager _navManager;

        public ProductManager(INavRegionManager navManager)
        {
            _navManager = navManager;
        }

        public void AddProduct(string barCode)
        {
            var navigationParameters = new NavigationParameters
            {
                {Consts.ProductBarCode, barCode}
            };
            _navManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "",
                navigationParameters);
        }
    }
}
