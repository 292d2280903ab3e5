using Prism.Commands;
using Prism.Mvvm;
using MiveDor.Cashier.Common.Model;

namespace MiveDor.Cashier.Client.Business.Model
{
    /// <summary>
    /// 侧边栏菜单项
    /// </summary>
    public class MenuModel : BindableBase
    {
        /// <summary>
        /// 菜单类型
        /// </summary>
        public MenuType Type { get; set; }

        /// <summary>
        /// 菜单对应的视图名
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// 图标（灰）
        /// </summary>
        public string Source_W { get; set; }

        /// <summary>
        /// 图标（白）
        /// </summary>
        public string Source_B { get; set; }

        /// <summary>
        /// 图标（选中）
        /// </summary>
        public string Source_S { get; set; }

        /// <summary>
        /// 始终显示，不能从常用菜单移除
        /// </summary>
        public bool AllwaysExist { get; set; }

        /// <summary>
        /// 不能选中
        /// </summary>
        public bool CanNotSelected { get; set; }

        /// <summary>
        /// 点击菜单的命令
        /// </summary>
        public DelegateCommand<MenuModel> Command { get; set; }

        private bool _isChecked;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
    }
}
