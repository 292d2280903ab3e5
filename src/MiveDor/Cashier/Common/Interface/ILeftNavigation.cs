/*
 * Selects a left-menu MenuType and reports which one is current.
 */
using MiveDor.Cashier.Common.Model;

namespace MiveDor.Cashier.Common.Interface
{
    public interface ILeftNavigation
    {
        void NavatagionTo(MenuType menuType);
        MenuType GetSelectMenu();
    }

}
