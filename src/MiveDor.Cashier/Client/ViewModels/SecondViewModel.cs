/*
 * Backs the frame of a second-level page: it shows a title passed in navigation parameters and
 * offers a return command that closes the second-level region.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 二级页面框架：标题取自导航参数"Title"，页面本身导航到 MainSecondWorkRegion
    /// </summary>
    public class SecondViewModel : BindableBase, INavigationAware
    {
        public SecondViewModel(NavManager navManager)
        {
            // 返回关闭整个二级页面，与分类管理的返回（ClassificationViewModel.CancelMethod）相同
            ReturnCommand = new DelegateCommand(() => navManager.CloseSubNavigate("MainSecondRegion"));
        }

        /// <summary>
        /// 返回
        /// </summary>
        public DelegateCommand ReturnCommand { get; }

        private string _title;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Set on each navigation, so a reused instance shows the title of the latest request.
            Title = navigationContext.Parameters.GetValue<string>("Title");
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance rather than create a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
