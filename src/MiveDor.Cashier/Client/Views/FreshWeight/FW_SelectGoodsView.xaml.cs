/*
 * Code-behind for a goods selection view with a scrollable first-level category list. On unload it
 * publishes false on SelectGoodsViewChangedEvent and turns off AI recognition in the shared Pos
 * data. The up and down buttons move the category list by 48 pixels per click, and each is enabled
 * only while there is room to scroll that way. The scroll-button strip is shown only when the
 * category panel is taller than 96 pixels.
 */
using Newtonsoft.Json;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Service.Sys.Setting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views.FreshWeight
{
    /// <summary>
    /// FW_SelectGoodsView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_SelectGoodsView : UserControl
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly PosSettingService _posSettingService = new PosSettingService();

        /// <summary>
        /// 构造函数（支持依赖注入）
        /// </summary>
        public FW_SelectGoodsView(IEventAggregator eventAggregator,
            IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;

            InitializeComponent();
            // 添加事件处理
            this.Unloaded += FW_SelectGoodsView_Unloaded;

        }

        /// <summary>
        /// 页面关闭
        /// </summary>
        private void FW_SelectGoodsView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Subscribers are told the view is gone before recognition is switched off. The flag
            // lives on the shared Pos.Instance data, so the change is visible outside this view.
            _eventAggregator.GetEvent<SelectGoodsViewChangedEvent>().Publish(false);
            Pos.Instance.Data.AiRecognizeSetting.Enabled = false;
        }


        #region 一级分类滚动

        private void Up_Click(object sender, MouseButtonEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                this.oneLevelScroll.ScrollToVerticalOffset(this.oneLevelScroll.VerticalOffset - 48);
            });
        }

        private void Down_Click(object sender, MouseButtonEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                this.oneLevelScroll.ScrollToVerticalOffset(this.oneLevelScroll.VerticalOffset + 48);
            });
        }

        private void SetUpDownStatus(double offset)
        {
            Dispatcher.Invoke(() =>
            {
                // At offset 0 only Down is enabled, and at offset equal to ScrollableHeight only
                // Up is. A list that does not overflow has ScrollableHeight 0, so both buttons are
                // disabled.
                DownBtn.IsEnabled = offset < oneLevelScroll.ScrollableHeight;
                UpBtn.IsEnabled = offset > 0;
            });
        }

        private void oneLevelScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SetUpDownStatus(oneLevelScroll.VerticalOffset);
            });
        }
        private void oneLevelScroll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // The strip depends on the category panel's actual height, not on
                // ScrollableHeight. For example, a panel 90 pixels tall hides it.
                bdScroll.Visibility = firstCategory.ActualHeight > 96 ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        #endregion
    }
}
