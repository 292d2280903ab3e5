/*
 * Backs the page for choosing a scale model. ScaleModels is built once from the descriptions of
 * BarCodeScaleModel, leaving out None. SelectCommand sends the chosen item as the "ScaleModel"
 * navigation parameter to the manual-add page, whose OnNavigatedTo reads it under that same key.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 按型号新增条码秤页的视图模型：列出可用的条码秤厂家型号，选中后填写地址
    /// </summary>
    public class AddBarCodeScaleViewModel : MiveDorViewModelBase
    {
        private readonly NavManager _navManager;

        public AddBarCodeScaleViewModel(NavManager navManager)
        {
            _navManager = navManager;
            SelectCommand = new DelegateCommand<KeyValueItem>(model =>
            {
                var parameters = new NavigationParameters();
                // The key "ScaleModel" must match the one
                // AddBarCodeScaleManualViewModel.OnNavigatedTo reads, or the model arrives as
                // null.
                parameters.Add("ScaleModel", model);
                _navManager.RequestNavigate<AddBarCodeScaleManualView>(NavNames.MaskHost, parameters, false);
            });
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        /// <summary>
        /// 条码秤厂家型号（键为BarCodeScaleModel的值），即条码秤工厂能创建驱动的型号
        /// </summary>
        public static List<KeyValueItem> ScaleModels { get; } = EnumUtil.GetValueDescriptions(typeof(BarCodeScaleModel))
            .Where(o => o.Key != ((int)BarCodeScaleModel.None).ToString())
            .ToList();

        public List<KeyValueItem> Models => ScaleModels;

        /// <summary>
        /// 选中型号
        /// </summary>
        public DelegateCommand<KeyValueItem> SelectCommand { get; }

        public DelegateCommand BackCommand { get; }
    }
}
