/*
 * Offers two ways to add a barcode scale, each navigating the mask host with no parameters to its
 * own view, AddBarCodeScaleView or AddBarCodeScaleManualView, plus a back command for the same
 * host.
 */
using Prism.Commands;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 选择条码秤的新增方式页的视图模型：按型号选择，或手动填写
    /// </summary>
    public class SelectBarCodeScaleAddTypeViewModel : MiveDorViewModelBase
    {
        private readonly NavManager _navManager;

        public SelectBarCodeScaleAddTypeViewModel(NavManager navManager)
        {
            _navManager = navManager;
            ByTypeCommand = new DelegateCommand(() => _navManager.RequestNavigate<AddBarCodeScaleView>(NavNames.MaskHost, null, false));
            ManualCommand = new DelegateCommand(() => _navManager.RequestNavigate<AddBarCodeScaleManualView>(NavNames.MaskHost, null, false));
            // Back goes to the previous entry in the mask host's navigation, not to a fixed view.
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        /// <summary>
        /// 按型号新增
        /// </summary>
        public DelegateCommand ByTypeCommand { get; }

        /// <summary>
        /// 手动新增
        /// </summary>
        public DelegateCommand ManualCommand { get; }

        public DelegateCommand BackCommand { get; }
    }
}
