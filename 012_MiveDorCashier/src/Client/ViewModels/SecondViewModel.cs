using Prism.Mvvm;
using Prism.Regions;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 二级页面框架：标题取自导航参数"Title"，页面本身导航到 MainSecondWorkRegion
    /// </summary>
    public class SecondViewModel : BindableBase, INavigationAware
    {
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
            Title = navigationContext.Parameters.GetValue<string>("Title");
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
