/*
 * Shows and hides a goods-selection overlay in response to SelectedGoodsMessageEvent, which the
 * constructor subscribes to through the Prism event aggregator. Added messages stretch bdGoods
 * over a dimmed backdrop and attach a click handler. Removed messages restore the right alignment
 * and detach it. All only clears the backdrop. A left click outside the goodsBack grid clears the
 * backdrop and the SuperMarket_SelectGoods sub content.
 */
using Prism.Events;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MiveDor.Cashier.Client.Views.Cashier
{
    /// <summary>
    /// SupermarketView.xaml 的交互逻辑
    /// </summary>
    public partial class SupermarketView
    {
        public SupermarketView()
        {
            InitializeComponent();


            GlobalContainer.Resolve<IEventAggregator>().GetEvent<SelectedGoodsMessageEvent>().Subscribe(OnSelectedGoodsExpand);
        }

        private void OnSelectedGoodsExpand(MessageBase obj)
        {
            if (obj == null)
            {
                return;
            }

            switch (obj.OpType)
            {
                case MessageOpType.Added:
                    try
                    {
                        // Dispatcher.Invoke runs the update on the view's UI thread whichever
                        // thread publishes the event; any exception is swallowed.
                        this.Dispatcher.Invoke(() =>
                        {
                            //设置 bdGoods 的背景色
                            bdGoods.HorizontalAlignment = HorizontalAlignment.Stretch;
                            // ARGB string: alpha 0x70, about 44% opacity, over black.
                            bdGoods.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#70000000"));
                            // Each Added message attaches the handler again, and each Removed
                            // message detaches one copy.
                            bdGoods.PreviewMouseLeftButtonUp += BdGoods_MouseLeftButtonDown;
                        });
                    }
                    catch
                    {
                    }
                    break;
                case MessageOpType.Removed:
                    try
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            bdGoods.HorizontalAlignment = HorizontalAlignment.Right;

                            bdGoods.PreviewMouseLeftButtonUp -= BdGoods_MouseLeftButtonDown;

                            bdGoods.Background = null;
                        });
                    }
                    catch 
                    {
                    }
                    break;


                case MessageOpType.All:
                    try
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // Only the backdrop is cleared; the alignment and the click handler
                            // stay as they were.
                            bdGoods.Background = null;
                        });
                    }
                    catch 
                    {
                    }
                    break;
            }

        }

        /// <summary>
        /// 选择商品界面所使用的大背景 Border 的鼠标左键抬起事件
        /// </summary>
        private void BdGoods_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = UiComponentHelper.FindVisualChildItem<Grid>(bdGoods, "goodsBack");
            // The size check skips a grid that is not laid out yet, where zero size would put
            // every click outside it.
            if (item != null && item.Visibility == Visibility.Visible && item.ActualHeight + item.ActualWidth > 0)
            {
                var position = e.GetPosition(item);
                // The position is relative to goodsBack, so on a 400x300 grid (200,150) is inside
                // and (-10,50) is outside, which dismisses the overlay.
                if (position.X < 0 || position.X > item.ActualWidth || position.Y < 0 || position.Y > item.ActualHeight)
                {
                    bdGoods.Background = null;
                    GlobalContainer.ClearSubContent("SuperMarket_SelectGoods");
                }
            }
        }

    }
}
