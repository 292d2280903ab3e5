/*
 * Switches the main screen for a menu type and keeps the side bar's checked state in step.
 * NavatagionTo first closes a category menu left in the mask host. It then either opens a
 * goods-module page directly in the main work region under a new MenuModel, or maps the type to a
 * side bar item and runs that item's command. GetSelectMenu reads the current menu back from the
 * shared MenuManager.
 */
using System.Linq;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Client.Business.Model;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.NavigationBar;
using Prism.Regions;

namespace MiveDor.Cashier.Client.Business.Menu
{
    /// <summary>
    /// 左侧导航：按菜单类型切换主界面页面
    /// </summary>
    public class LeftNavigation : ILeftNavigation
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly MenuManager _menuManager;
        private readonly IRegionManager _regionManager;
        private readonly NavManager _navManager;

        public LeftNavigation(MenuManager menuManager, IRegionManager regionManager, NavManager navManager)
        {
            _menuManager = menuManager;
            _regionManager = regionManager;
            _navManager = navManager;
        }

        /// <summary>
        /// 切换到菜单类型对应的页面并选中该菜单
        /// </summary>
        public void NavatagionTo(MenuType menuType)
        {
            // Before the side bar has loaded its menus nothing is selected yet; loading selects
            // the checkout menu by itself.
            if (_menuManager.CurrentMenu == null)
            {
                return;
            }

            // 从分类菜单（遮罩层）选择时关闭菜单
            if (_navManager.GetContentByName(NavNames.MaskHost) is CategoryMenuView)
            {
                _navManager.CloseMask(NavNames.MaskHost);
            }

            // 商品、库存是商品模块的主界面（模块按视图类型名登记导航），在主工作区打开
            var moduleView = ToModuleViewName(menuType);
            if (moduleView != null)
            {
                // No side bar item stands for these pages, so every item is unchecked.
                foreach (var item in _menuManager.GetAll())
                {
                    item.IsChecked = false;
                }

                // A fresh MenuModel that is not one of the side bar items becomes current, so
                // GetSelectMenu reports Goods or Inventory.
                _menuManager.SetCurrentMenu(new MenuModel { Type = menuType, ViewName = moduleView });
                _regionManager.RequestNavigate(NavRegion.MainViewRegion, moduleView);
                return;
            }

            // Example: MenuType.Sale maps to MenuType.收银 and that item's command runs. A type the
            // side bar already uses maps to itself.
            var target = ToSideMenuType(menuType);
            var menu = _menuManager.GetAll().FirstOrDefault(o => o.Type == target);
            // A category menu may already have been closed by this point; a missing item or
            // command only logs a warning.
            if (menu?.Command == null)
            {
                _logger.Warn($"侧边栏没有{menuType}对应的菜单");
                return;
            }

            foreach (var item in _menuManager.GetAll())
            {
                item.IsChecked = ReferenceEquals(item, menu);
            }

            // The item passes itself as the command parameter.
            menu.Command.Execute(menu);
        }

        /// <summary>
        /// 当前选中的菜单类型
        /// </summary>
        public MenuType GetSelectMenu()
        {
            // Falls back to MenuType.收银 while no menu is current.
            return _menuManager.CurrentMenu?.Type ?? MenuType.收银;
        }

        /// <summary>
        /// 商品模块的主界面：商品列表、库存
        /// </summary>
        private static string ToModuleViewName(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Goods:
                    return "ProductListView";
                case MenuType.Inventory:
                    return "StockMainView";
                default:
                    return null;
            }
        }

        /// <summary>
        /// 页面类的菜单类型对应到侧边栏的菜单
        /// </summary>
        private static MenuType ToSideMenuType(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Cashier:
                case MenuType.Sale:
                    return MenuType.收银;
                case MenuType.Order:
                    return MenuType.订单;
                case MenuType.Member:
                    return MenuType.会员;
                case MenuType.ChangeShift:
                    return MenuType.交班;
                case MenuType.Setting:
                    return MenuType.设置;
                case MenuType.Statistics:
                    return MenuType.报表;
                default:
                    return menuType;
            }
        }
    }
}
