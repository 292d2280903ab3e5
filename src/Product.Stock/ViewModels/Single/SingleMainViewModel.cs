/*
 * Shows one of four stock-operation panels for a single product and switches between them by
 * operation type. Setting OpType runs OpTypeChanged, which resolves the matching view and view
 * model from the Prism container on first use, binds them and publishes the view through
 * OpChildContent. It then passes the current product back through InitProduct so the newly shown
 * panel gets it. InitProduct hands the product's Tag and the last-price flag to the view model for
 * the current operation.
 */
using System.Windows.Controls;
using Product.Infrastructure.Enums;
using Prism.Ioc;
using Product.Model;
using Product.Model.Stock;
using Product.Stock.Views.Single;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Stock.ViewModels.Single
{
    public class SingleMainViewModel : ProductBaseViewModel
    {
        private readonly IContainerProvider _containerProvider;

        /// <summary>
        /// Each operation type has a cached view and view model pair. A pair stays null until its
        /// type is first shown and is set back to null by UnLoad, so switching back to a type
        /// reuses the same instances and whatever state they hold.
        /// </summary>
        private WarehouseInViewModel warehouseInVM;
        private WarehouseInView warehouseInView;
        private WarehouseOutViewModel warehouseOutVM;
        private WarehouseOutView warehouseOutView;
        private WarehouseCheckViewModel warehouseCheckVM;
        private WarehouseCheckView warehouseCheckView;
        private WarehouseCancelViewModel warehouseCancelVM;
        private WarehouseCancelView warehouseCancelView;

        private StockListInfo _current;
        public StockListInfo Current
        {
            get { return _current; }
            set
            {
                if (object.Equals(_current, value))
                    return;
                _current = value;
                OnPropertyChanged(nameof(Current));
            }
        }

        private bool _isLastPrice;
        private FenverelStoreOpType _opType;
        public FenverelStoreOpType OpType
        {
            get { return _opType; }
            set
            {
                // An equal value returns early, so setting the current type again neither raises
                // PropertyChanged nor rebuilds the panel; Init calls OpTypeChanged directly for
                // that case.
                if (_opType == value)
                    return;
                _opType = value;
                OnPropertyChanged("OpType");

                OpTypeChanged();
            }
        }

        private UserControl _opChildContent;
        public UserControl OpChildContent
        {
            get { return _opChildContent; }
            set
            {
                if (object.Equals(_opChildContent, value))
                    return;
                _opChildContent = value;
                OnPropertyChanged(nameof(OpChildContent));
            }
        }

        public SingleMainViewModel(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
        }

        private void OpTypeChanged()
        {
            // Each case resolves only the fields that are still null, then reassigns DataContext
            // every time because the view and view model are cached in separate fields. Any other
            // enum value clears the content.
            switch (_opType)
            {
                case FenverelStoreOpType.Make:
                    if (warehouseInView == null)
                        warehouseInView = _containerProvider.Resolve<WarehouseInView>();
                    if (warehouseInVM == null)
                        warehouseInVM = _containerProvider.Resolve<WarehouseInViewModel>();
                    warehouseInView.DataContext = warehouseInVM;
                    OpChildContent = warehouseInView;
                    break;
                case FenverelStoreOpType.Remove:
                    if (warehouseOutView == null)
                        warehouseOutView = _containerProvider.Resolve<WarehouseOutView>();
                    if (warehouseOutVM == null)
                        warehouseOutVM = _containerProvider.Resolve<WarehouseOutViewModel>();
                    warehouseOutView.DataContext = warehouseOutVM;
                    OpChildContent = warehouseOutView;
                    break;
                case FenverelStoreOpType.Check:
                    if (warehouseCheckView == null)
                        warehouseCheckView = _containerProvider.Resolve<WarehouseCheckView>();
                    if (warehouseCheckVM == null)
                        warehouseCheckVM = _containerProvider.Resolve<WarehouseCheckViewModel>();
                    warehouseCheckView.DataContext = warehouseCheckVM;
                    OpChildContent = warehouseCheckView;
                    break;
                case FenverelStoreOpType.Abnormal:
                    if (warehouseCancelView == null)
                        warehouseCancelView = _containerProvider.Resolve<WarehouseCancelView>();
                    if (warehouseCancelVM == null)
                        warehouseCancelVM = _containerProvider.Resolve<WarehouseCancelViewModel>();
                    warehouseCancelView.DataContext = warehouseCancelVM;
                    OpChildContent = warehouseCancelView;
                    break;
                default:
                    OpChildContent = null;
                    break;
            }

            // Passes the current product and flag again, e.g. switching from Make to Check calls
            // warehouseCheckVM.Init with the same Tag and isLastPrice.
            InitProduct(Current, _isLastPrice);
        }

        /// <summary>
        /// Relies on OpTypeChanged having resolved the view model for the current OpType, because
        /// the matching field is used without a null check.
        /// </summary>
        public void InitProduct(StockListInfo product, bool isLastPrice)
        {
            _isLastPrice = isLastPrice;
            Current = product;

            ProductStockExtendDto taget = null;
            if (Current != null)
            {
                // The Tag is read with a type test, so a null product or a Tag of another type
                // sends null to the child Init.
                taget = product.Tag as ProductStockExtendDto;
            }
            switch (_opType)
            {
                case FenverelStoreOpType.Make:
                    warehouseInVM.Init(taget, isLastPrice);
                    break;
                case FenverelStoreOpType.Remove:
                    warehouseOutVM.Init(taget, isLastPrice);
                    break;
                case FenverelStoreOpType.Check:
                    warehouseCheckVM.Init(taget, isLastPrice);
                    break;
                case FenverelStoreOpType.Abnormal:
                    warehouseCancelVM.Init(taget, isLastPrice);
                    break;
                default:
                    OpChildContent = null;
                    break;
            }
        }

        /// <summary>
        /// Builds and initialises the panel for the current OpType even when the type has not
        /// changed, which the OpType setter alone would skip.
        /// </summary>
        public void Init()
        {
            OpTypeChanged();
        }

        public void UnLoad()
        {
            // The type is reset before the caches are cleared. If it was not already Make, the
            // setter builds and initialises the Make panel, which is then dropped with the rest,
            // and the next Init resolves fresh instances.
            OpType = FenverelStoreOpType.Make;

            warehouseInVM = null;
            warehouseInView = null;
            warehouseOutVM = null;
            warehouseOutView = null;

            warehouseCheckVM = null;
            warehouseCheckView = null;
            warehouseCancelVM = null;
            warehouseCancelView = null;
        }
    }
}
