using System.Linq;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using BusinessMenuType = MiveDor.Cashier.Client.Business.Model.MenuType;

namespace MiveDor.Cashier.Client.Business.Menu
{
    /// <summary>
    /// 左侧导航：按菜单类型切换主界面页面
    /// </summary>
    public class LeftNavigation : ILeftNavigation
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly MenuManager _menuManager;

        public LeftNavigation(MenuManager menuManager)
        {
            _menuManager = menuManager;
        }

        /// <summary>
        /// 切换到菜单类型对应的页面并选中该菜单
        /// </summary>
        public void NavatagionTo(MenuType menuType)
        {
            var target = ToBusinessMenuType(menuType);
            if (target == null)
            {
                _logger.Warn($"侧边栏没有{menuType}对应的菜单");
                return;
            }

            // Before the side bar has loaded its menus nothing is selected yet; loading selects
            // the checkout menu by itself.
            if (_menuManager.CurrentMenu == null)
            {
                return;
            }

            var menu = _menuManager.GetAll().FirstOrDefault(o => o.Type == target.Value);
            if (menu?.Command == null)
            {
                return;
            }

            foreach (var item in _menuManager.GetAll())
            {
                item.IsChecked = ReferenceEquals(item, menu);
            }

            menu.Command.Execute(menu);
        }

        /// <summary>
        /// 当前选中的菜单类型
        /// </summary>
        public MenuType GetSelectMenu()
        {
            switch (_menuManager.CurrentMenu?.Type)
            {
                case BusinessMenuType.订单:
                    return MenuType.Order;
                case BusinessMenuType.会员:
                    return MenuType.Member;
                case BusinessMenuType.交班:
                    return MenuType.ChangeShift;
                case BusinessMenuType.设置:
                    return MenuType.Setting;
                case BusinessMenuType.报表:
                    return MenuType.Statistics;
                default:
                    return MenuType.Cashier;
            }
        }

        private static BusinessMenuType? ToBusinessMenuType(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Cashier:
                    return BusinessMenuType.收银;
                case MenuType.Order:
                    return BusinessMenuType.订单;
                case MenuType.Member:
                    return BusinessMenuType.会员;
                case MenuType.ChangeShift:
                    return BusinessMenuType.交班;
                case MenuType.Setting:
                    return BusinessMenuType.设置;
                case MenuType.Statistics:
                    return BusinessMenuType.报表;
                default:
                    return null;
            }
        }
    }
}
