/*
 * Registers the product and stock services and screens with Prism's container, so that region
 * navigation and the dialog service can build them by name. Prism calls RegisterTypes before
 * OnInitialized. One service is registered as a singleton and every other service as transient.
 * Screens come in two kinds: region views registered for navigation, and dialogs whose view is
 * paired with a view model. OnInitialized does nothing, so loading the module shows no screen by
 * itself.
 */
using Prism.Ioc;
using Prism.Modularity;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Detail.Views;
using Product.Main.CommonHelper;
using Product.Main.ViewModel;
using Product.Main.ViewModel.MultipleSpec;
using Product.Main.ViewModel.Pack;
using Product.Main.Views;
using Product.Main.Views.MultipleSpec;
using Product.Main.Views.Pack;
using Product.Service;
using Product.Service.Http;
using Product.Service.Stock;
using Product.Stock.StockCheck.Views;
using Product.Stock.StockCheckRecord.Views;
using Product.Stock.ViewModels;
using Product.Stock.ViewModels.Bullet;
using Product.Stock.ViewModels.Common;
using Product.Stock.ViewModels.StockCheck;
using Product.Stock.Views;
using Product.Stock.Views.Batch;
using Product.Stock.Views.Betch;
using Product.Stock.Views.Bullet;
using Product.Stock.Views.Common;
using Product.Stock.Views.StockCheck;

namespace Product.Main
{
    [Module(ModuleName = "ProductMainModule")]
    public partial class ProductMainModule : IModule
    {
        /// <summary>
        /// The product services of this assembly, and the product and stock screens under the names
        /// the navigation and dialog calls use (the view's type name).
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Shared: it keeps the navigation journal and the hidden views of the regions.
            containerRegistry.RegisterSingleton<INavRegionManager, NavRegionManager>();
            // Register makes a transient mapping: every resolve builds a new instance, including
            // each injection into a new view model. Anything these services keep lasts only as
            // long as the object that received them, not from one screen to the next.
            containerRegistry.Register<IHttpClientFactory, HttpClientFactory>();
            containerRegistry.Register<IProductDownloadService, ProductDownloadService>();
            containerRegistry.Register<IProductService, ProductService>();
            containerRegistry.Register<IProductAdd, ProductAddService>();
            containerRegistry.Register<IProductMainService, ProductMainService>();
            containerRegistry.Register<IProductCategoryService, ProductCategoryService>();
            // The program's category service, through which the add screens (AddTypeHelper) create categories.
            containerRegistry.Register<ICategoryManagementService, MiveDor.Cashier.Service.Product.CategoryManagementService>();
            containerRegistry.Register<IProductDetailInfoService, ProductDetailInfoService>();
            containerRegistry.Register<IProductStockService, ProductStockService>();
            containerRegistry.Register<IProductStockList, ProductStockListService>();
            containerRegistry.Register<IProductOrderService, ProductOrderService>();
            containerRegistry.Register<IProductOperate, ProductOpService>();
            containerRegistry.Register<IProductPackService, ProductPackService>();
            containerRegistry.Register<IProductAIService, ProductAIService>();
            containerRegistry.Register<IProductDownloadImageService, ProductDownloadImageService>();
            containerRegistry.Register<IDatabaseVersionService, ProductDatabaseService>();
            containerRegistry.Register<IResourceService, ResourceService>();
            containerRegistry.Register<ISystemSetting, SystemSettingService>();

            // Each navigation view is keyed by its class name, so renaming one of these classes
            // changes the string that RequestNavigate callers must pass.
            containerRegistry.RegisterForNavigation<ProductListView>();
            containerRegistry.RegisterForNavigation<AddProductView>();
            containerRegistry.RegisterForNavigation<BatchAddProductView>();
            containerRegistry.RegisterForNavigation<FastAddProductView>();
            containerRegistry.RegisterForNavigation<UpdateProductPriceView>();
            containerRegistry.RegisterForNavigation<LabelPrintingView>();
            containerRegistry.RegisterForNavigation<NumberKeyBoardView>();
            containerRegistry.RegisterForNavigation<MakeAnInventoryView>();
            containerRegistry.RegisterForNavigation<ProductGetOrderView>();
            containerRegistry.RegisterForNavigation<CategorySelectedView>();
            containerRegistry.RegisterForNavigation<SelectedTypeView>();
            containerRegistry.RegisterForNavigation<UnitSelectView>();
            containerRegistry.RegisterForNavigation<CloudProductView>();
            containerRegistry.RegisterForNavigation<UploadImageView>();
            containerRegistry.RegisterForNavigation<SelectImageView>();
            containerRegistry.RegisterForNavigation<AiCreateImageView>();
            containerRegistry.RegisterForNavigation<UnboxingView>();
            // Prism's dialog service opens dialogs by the view's class name, and the view model
            // given here must implement IDialogAware or the service cannot host it. Mixing dialog
            // and navigation registrations in any order is harmless, since nothing is resolved
            // until a screen is requested.
            containerRegistry.RegisterDialog<AddImageView, AddImageViewModel>();
            containerRegistry.RegisterDialog<ClearOrderView, ClearOrderViewModel>();
            containerRegistry.RegisterDialog<SelectedGoodsView, SelectedGoodsViewModel>();
            containerRegistry.RegisterForNavigation<ProductPackMainView>();
            containerRegistry.RegisterForNavigation<ProductPackList>();
            containerRegistry.RegisterForNavigation<AddProductPack>();
            containerRegistry.RegisterForNavigation<MultipleSpecProductListView>();
            containerRegistry.RegisterForNavigation<AddMultiSpecRelationView>();
            containerRegistry.RegisterDialog<AddPackType, AddPackTypeViewModel>();
            containerRegistry.RegisterDialog<SelectAddType, SelectAddTypeViewModel>();

            // The stock screens below live in the Product.Stock namespaces but are registered by
            // this module, so they resolve by name once it is loaded.
            containerRegistry.RegisterForNavigation<ExpireManagementView>();
            containerRegistry.RegisterForNavigation<BatchNoExpireWarnView>();
            containerRegistry.RegisterForNavigation<StockSellByDateWarningView>();
            // Unlike the other navigation entries, this one names its view model, which Prism
            // records for its view-model locator. The other views get their DataContext however
            // they set it themselves.
            containerRegistry.RegisterForNavigation<InvCheckRecordView, InvCheckRecordViewModel>();
            containerRegistry.RegisterDialog<SelectProductView, SelectProductViewModel>();
            containerRegistry.RegisterForNavigation<StockMainView>();
            containerRegistry.RegisterForNavigation<StockListView>();
            containerRegistry.RegisterForNavigation<ReplenishManagementView>();
            containerRegistry.RegisterForNavigation<BetchInStockView>();
            containerRegistry.RegisterForNavigation<BetchOutStockView>();
            containerRegistry.RegisterForNavigation<StockCheckView>();
            containerRegistry.RegisterForNavigation<BatchCancelStockView>();
            containerRegistry.RegisterForNavigation<InventorySettingView>();
            containerRegistry.RegisterForNavigation<RecordsView>();
            containerRegistry.RegisterForNavigation<InStockDetailView>();
            containerRegistry.RegisterForNavigation<InvCheckDetailView>();
            containerRegistry.RegisterForNavigation<InvWasteDetailView>();
            containerRegistry.RegisterForNavigation<TypeSelectedView>();
            containerRegistry.RegisterForNavigation<SupplierSelectedView>();
            // DateSelectedView is opened both in the mask region and as a dialog.
            containerRegistry.RegisterForNavigation<DateSelectedView>();
            // Both registrations use the same class name, so navigation and the dialog service
            // each find this view under "DateSelectedView".
            containerRegistry.RegisterDialog<DateSelectedView, DateSelectedViewModel>();
            containerRegistry.RegisterDialog<BatchSelectedView, BatchSelectedViewModel>();
            containerRegistry.RegisterDialog<BatchInfoView, BatchInfoViewModel>();
            containerRegistry.RegisterDialog<OperationView, OperationViewModel>();
            containerRegistry.RegisterDialog<RegistrationView, RegistrationViewModel>();
            containerRegistry.RegisterDialog<SelectDateTimeView, SelectDateTimeViewModel>();
            containerRegistry.RegisterDialog<AddSupplierView, AddSupplierViewModel>();
            containerRegistry.RegisterDialog<AreaView, AreaViewModel>();
            containerRegistry.RegisterDialog<ConditionAddView, ConditionAddViewModel>();
            containerRegistry.RegisterDialog<AveragePurchasePriceTipView, AveragePurchasePriceTipViewModel>();
        }


        /// <summary>
        /// Runs after the modules' RegisterTypes. It is empty, so no view is resolved or put into a
        /// region at load time, and the screens above are created only when navigation or a dialog
        /// asks for them.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

    }
}
