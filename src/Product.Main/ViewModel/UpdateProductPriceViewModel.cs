/*
 * Edits a product's sale, VIP and average purchase prices, taking the product from navigation and
 * showing the gross margin as the prices change. OnNavigatedTo fills the text properties while
 * IsInit is set, so the Price setter skips the margin calculation. IsInit is cleared before
 * Averageprice is assigned, so the first margin is computed once, from the loaded sale price.
 * Confirming parses the texts back into productInfo, passes it to the static ResultCallback, sends
 * the price update request and publishes RefreshProductListEvent. Leaving the view publishes
 * GoodGetFocusEvent.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Model;
using Product.Model.Request;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Product.Main.ViewModel
{
    public class UpdateProductPriceViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Read from the "IsVipPrice" navigation parameter on every navigation, even one that
        /// carries no product.
        /// </summary>
        public bool IsVipPrice;
        /// <summary>
        /// While true, the Price and Averageprice setters store the value without recalculating the
        /// margin.
        /// </summary>
        public bool IsInit;
        private Visibility isShowTip = Visibility.Collapsed;

        public Visibility IsShowTip
        {
           get
            {
                return isShowTip;
            }
                set
            {
                if (isShowTip == value)
                {
                    return;
                }
                isShowTip = value;
                OnPropertyChanged("IsShowTip");
            }
        }


        private readonly INavRegionManager _navRegionManager;
        private readonly IProductDetailInfoService _productDetailInfoService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the navigation parameter object. UpdateProductInfo writes the parsed prices into
        /// it and then sends it to ResultCallback.
        /// </summary>
        ProductInfo productInfo;
        string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name");
            }
        }
        List<string> barcode;
        public List<string> BarCode
        {
            get
            {
                return barcode;
            }
            set
            {
                if (Equals(barcode, value))
                {
                    return;
                }
                barcode = value;
                OnPropertyChanged("BarCode");
            }
        }

        public static Action<ProductInfo> ResultCallback
        {
            get;
            set;
        }
        string selectbarcode;

        public string SelectBarCode
        {
            get
            {
                return selectbarcode;
            }
            set
            {
                if (string.Equals(selectbarcode, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectbarcode = value;
                OnPropertyChanged("SelectBarCode");
            }
        }
        string price;
        public string Price
        {
            get
            {
                return price;
            }
            set
            {
                if (string.Equals(price, value, StringComparison.Ordinal))
                {
                    return;
                }
                price = value;
                OnPropertyChanged("Price");
                // Recalculates only outside initialisation and only for non-empty text. While the
                // field is cleared, GrossProfit keeps its last value.
                if (!IsInit && !string.IsNullOrEmpty(Price))
                {
                    changeGrossProfit();
                }
            }
        }
        string imagesource;
        public string ImageSource
        {
            get
            {
                return imagesource;
            }
            set
            {
                if (string.Equals(imagesource, value, StringComparison.Ordinal))
                {
                    return;
                }
                imagesource = value;
                OnPropertyChanged("ImageSource");
            }
        }

        string viparitce;

        public string VipPrice
        {
            get
            {
                return viparitce;
            }
            set
            {
                // Unlike Price and Averageprice, a VIP price change never recalculates the margin.
                if (viparitce == value)
                {
                    return;
                }
                viparitce = value;
                OnPropertyChanged("VipPrice");
            }
        }

        string averageprice;
        public string Averageprice
        {
            get
            {
                return averageprice;
            }
            set
            {
                if (string.Equals(averageprice, value, StringComparison.Ordinal))
                {
                    return;
                }
                averageprice = value;
                OnPropertyChanged("Averageprice");
                if (!IsInit && !string.IsNullOrEmpty(Averageprice))
                {
                    changeGrossProfit();
                }
            }
        }
        string grossProfit;

        public string GrossProfit
        {
            get
            {
                return grossProfit;
            }
            set
            {
                if (string.Equals(grossProfit, value, StringComparison.Ordinal))
                {
                    return;
                }
                grossProfit = value;
                OnPropertyChanged("GrossProfit");
            }
        }

        DelegateCommand closeCommand;
        public DelegateCommand CloseCommand
        {
            get
            {
                return closeCommand;
            }
            set
            {
                if (Equals(closeCommand, value))
                {
                    return;
                }
                closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }

        DelegateCommand comfireCommand;
        public DelegateCommand ComfireCommand
        {
            get
            {
                return comfireCommand;
            }
            set
            {
                if (Equals(comfireCommand, value))
                {
                    return;
                }
                comfireCommand = value;
                OnPropertyChanged("ComfireCommand");
            }
        }

        public UpdateProductPriceViewModel(INavRegionManager navRegionManager, IProductDetailInfoService productDetailInfoService, IEventAggregator eventAggregator)
        {
            _navRegionManager = navRegionManager;
            _productDetailInfoService = productDetailInfoService;
            _eventAggregator = eventAggregator;
            // The commands are created through their setters, which raise change notifications.
            InitCommand();
        }

        private void InitCommand()
        {
            CloseCommand = new DelegateCommand(CloseMethod);
            ComfireCommand = new DelegateCommand(ComfireMethod);

        }

        void CloseMethod()
        {
            // Closes without saving. The edited texts are left in this view model and are not
            // written to productInfo.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "UpdateProductPriceView",true);
        }

        private void ComfireMethod()
        {

            try
            {
                // UpdateProductInfo is async void, so this call returns at its first await. The
                // region closes and the success toast shows before the server update completes.
                UpdateProductInfo();
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "UpdateProductPriceView",true);
                Toast.Show("修改商品信息成功", MessageBoxImage.None);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async void UpdateProductInfo()
        {

            // decimal.Parse uses the current culture and throws FormatException on text such as
            // "12.5a". Price and VipPrice are parsed unconditionally. Averageprice is parsed only
            // when non-empty, so an empty field keeps the product's earlier purchase price.
            productInfo.SalePrice = decimal.Parse(Price);

            if (!string.IsNullOrEmpty(Averageprice))
            {
                productInfo.AveragePurchasePrice = decimal.Parse(Averageprice);
            }
            productInfo.VipPrice = decimal.Parse(VipPrice);

            // The callback gets the updated object before the request is sent, so the receiver
            // sees the new prices whatever the server returns.
            if (ResultCallback != null)
            {
                ResultCallback(productInfo);
            }

            UpdateProductPriceReq updateProductPriceReq = new UpdateProductPriceReq();
            updateProductPriceReq.SalePrice = productInfo.SalePrice;
            updateProductPriceReq.VipPrice = productInfo.VipPrice;
            updateProductPriceReq.PurPrice = productInfo.AveragePurchasePrice;
            updateProductPriceReq.ProductId = productInfo.Id;
            await _productDetailInfoService.UpdateProductInfoPrice(updateProductPriceReq);
            // Published with false only after the awaited update request returns.
            _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(false);
        }
        #region NavigationAware
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Published with no payload whenever the view is navigated away from.
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;
            var Product = parameters.GetValue<ProductInfo>("PM_ProductDateGridModel");
            if (Product != null)
            {
                // Suppresses margin updates while Name, Price and VipPrice load. All three are
                // formatted with "F2", so a sale price of 10 appears as "10.00".
                IsInit = true;
                Name = Product.Name;
                Price = Product.SalePrice.ToString("F2");

                VipPrice = Product.VipPrice.ToString("F2");
                IsInit = false;

                // Assigned after IsInit is cleared, so its setter computes the opening margin. For
                // example, sale "10.00" and average "8.00" give (10 − 8) × 100 / 10 = 20.00%.
                Averageprice = Product.AveragePurchasePrice.ToString("F2");

                ImageSource = Product.GoodsBitmapImage;
                SelectBarCode = Product.SelectBarCode;
                productInfo = Product;
                
            }
            
            // Read whether or not a product was supplied.
            IsVipPrice = parameters.GetValue<bool>("IsVipPrice");

        }

        /// <summary>
        /// Returns without changes when Averageprice is empty. Otherwise it writes the margin as a
        /// percentage string with two decimals and shows or hides the warning tip.
        /// </summary>
        void changeGrossProfit()
        {
            if (!string.IsNullOrEmpty(Averageprice))
            {
                decimal salePrice = decimal.Parse(Price);
                decimal num = Decimal.Zero;
                // A zero sale price would divide by zero, so the margin stays 0. That shows
                // "0.00%", and because 0 is below 0.2 the tip is also shown.
                if (salePrice!= Decimal.Zero)
                {
                    num = (decimal.Parse(Price) - decimal.Parse(Averageprice)) * 100 / decimal.Parse(Price);
                }
                GrossProfit = num.ToString("F2") + "%";
                // num is already a percentage, so the threshold is 0.2 percent. For example, sale
                // 10 and average 9.99 give 0.10%, and the tip becomes visible.
                if (num < 0.2M)
                {
                    IsShowTip = Visibility.Visible;
                }
                else
                {
                    IsShowTip = Visibility.Collapsed;
                }
              
            }
        }

        #endregion NavigationAware
    }
}
