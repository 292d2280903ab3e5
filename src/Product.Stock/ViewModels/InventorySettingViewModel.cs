/*
 * Shows and saves the inventory settings. On navigation it returns early when
 * OnlineValidUtil.RequireOnline is false; otherwise it fetches the configuration. On success it
 * also stores the product permission in Global and refreshes the inventory cache. On failure it
 * falls back to a mapped copy of Global.InventoryCache. Save skips the request when the edited
 * settings match that cache, and refreshes the cache after a successful save.
 */
using Mapster;
using Prism.Commands;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Infrastructure.Utils;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model.Inventory;
using MiveDor.Cashier.Common.Model.Setting;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Threading.Tasks;
using System.Windows;
using Prism.Services.Dialogs;
using System.Windows.Input;

namespace Product.Stock.ViewModels;

public class InventorySettingViewModel : Product.Model.ProductBaseViewModel, INavigationAware
{
    private readonly ISystemSetting _inventorySetting;
    private readonly IDialogService _dialogService;

    #region 库存设置
    /// <summary>
    /// 库存设置
    /// </summary>
    private InventoryConfigDto _inventoryConfig;

    /// <summary>
    /// Raises a change notification only when the new value is not Equal to the current one.
    /// </summary>
    public InventoryConfigDto InventoryConfig
    {
        get { return _inventoryConfig; }
        set
        {
            if (Equals(_inventoryConfig, value))
                return;

            _inventoryConfig = value;
            OnPropertyChanged(nameof(InventoryConfig));
        }
    }
    #endregion

    #region 构造注入
    public InventorySettingViewModel(ISystemSetting inventorySetting, IDialogService dialogService)
    {
        _inventorySetting = inventorySetting;
        _dialogService = dialogService;
    }
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {

    }

    public async void OnNavigatedTo(NavigationContext navigationContext)
    {
        if (!OnlineValidUtil.RequireOnline())
        {
            return;
        }

        // The loading overlay is closed in finally, so it is removed even when the query throws.
        LoadingWindowHelper.ShowLoading();
        BasePermissionModel res;
        try
        {
            res = await _inventorySetting.QueryInventoryConfigAsync();
        }
        finally
        {
            LoadingWindowHelper.CloseLoading();
        }

        // On failure with no cached settings, the server message is shown and the current settings
        // stay as they are. With a cache, the cached settings are mapped with Adapt and shown.
        if (!res.Success)
        {
            if (Global.InventoryCache == null)
            {
                Toast.Show(res.Message, MessageBoxImage.None);
                return;
            }

            InventoryConfig = Global.InventoryCache.Adapt<InventoryConfigDto>();
            return;
        }
        // On success the fetched settings are shown, the product permission goes into
        // Global.ProductSetting and the cache is refreshed to match.
        InventoryConfig = res.ActualData.InventoryAuthorityResp;
        Global.ProductSetting = res.ActualData.ProductPermission;
        _inventorySetting.UpdateInventoryCache(InventoryConfig);
    }

    #endregion

    #region 保存
    /// <summary>
    /// 保存
    /// </summary>
    private DelegateCommandAsync _saveCommand;

    /// <summary>
    /// The command is created on first read and the same instance is reused afterwards.
    /// </summary>
    public DelegateCommandAsync SaveCommand =>
        _saveCommand ?? (_saveCommand = new DelegateCommandAsync(Save));

    async Task Save()
    {
        // When CompareWithMapping finds the edited settings equal to the cached ones, success is
        // reported without sending a request.
        if (ObjectCompare.CompareWithMapping(InventoryConfig, Global.InventoryCache, null))
        {
            Toast.Show("保存成功", MessageBoxImage.None);
            return;
        }
        var res = await _inventorySetting.InventoryConfigAsync(InventoryConfig);
        // A null response and a failed response are reported separately; a failure shows the
        // server message, or a fallback text when that message is blank.
        if (res == null)
        {
            Toast.Show("服务异常", MessageBoxImage.None);
            return;
        }

        if (!res.Success)
        {
            Toast.Show(string.IsNullOrWhiteSpace(res.Message) ? "保存失败" : res.Message, MessageBoxImage.None);
            return;
        }

        //设置成功后更新本地缓存
        _inventorySetting.UpdateInventoryCache(InventoryConfig);
        Toast.Show("保存成功", MessageBoxImage.None);
    }
    #endregion

    #region 平均进价规则说明
    /// <summary>
    /// 平均进价规则说明
    /// </summary>
    public ICommand Explain => new DelegateCommand(PerformExplain);
    private void PerformExplain()
    {
        // Opens the average purchase price explanation dialog with no parameters and no callback.
        _dialogService.ShowDialog("AveragePurchasePriceTipView",null, null);
    }
    #endregion
}
