/*
 * Drives the cart control's search box and order list through PayMentViewModel. Typing starts a
 * product search once input pauses for 300ms. Enter runs an operation check and then submits the
 * trimmed text through DoEnter. Arrow and page keys move the list selection. On Loaded it
 * subscribes to two event-aggregator events that put focus back in the box, except in the
 * restaurant business version. The order list is refreshed on the UI thread whenever the order
 * reports a data change. Keystrokes are swallowed while a payment is in progress.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;
using Prism.Events;
using MiveDor.Cashier.Client.Business.Product;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Modules.Resources.Assests;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// ShoppingCartView.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingCartView : UserControl
    {
        /// <summary>
        /// Resolved once in the constructor and shared by every handler below; its Order is also
        /// the source of the refresh subscription.
        /// </summary>
        readonly PayMentViewModel _payMentViewModel;
        static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        static readonly UserService userService = GlobalContainer.Resolve<UserService>();
        public ShoppingCartView()
        {
            InitializeComponent();
            Loaded += ShoppingCartView_Loaded;
            _payMentViewModel = GlobalContainer.Resolve<PayMentViewModel>();
            txt.PreviewKeyDown += Txt_PreviewKeyDown;
            txt.TextChanged += Txt_TextChanged;
            // 购物车行是订单里原地修改的普通List，订单变化后在UI线程重新生成列表，新行和新金额才会显示
            _payMentViewModel.Order.OnOrderDataChanged += order => Dispatcher.BeginInvoke(new Action(() => posOrderItem.Items.Refresh()));
        }
        private DateTime _lastKeyDown;
        /// <summary>
        /// Token of the pending debounced search, replaced on each text change.
        /// </summary>
        private CancellationTokenSource _searchCts;

        /// <summary>
        /// 输入框文字改变时实时搜索商品（首字母/名称/条码），停止输入300ms后查询，扫码枪连续输入只查最后一次
        /// </summary>
        private async void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Cancelling the previous token makes its Delay throw TaskCanceledException, so an
            // earlier keystroke never reaches SearchReal. For example, a scanner typing 13
            // characters within 300ms produces one search.
            _searchCts?.Cancel();
            _searchCts = new CancellationTokenSource();
            try
            {
                await Task.Delay(300, _searchCts.Token);
                // The token only guards the delay, so cancellation stops a search before it starts
                // but not once SearchReal is running.
                await _payMentViewModel.SearchReal(txt.Text);
            }
            catch (TaskCanceledException)
            {
            }
        }

        private void ShoppingCartView_Loaded(object sender, RoutedEventArgs e)
        {
            var lastButton = btns.Items[0];
            txt.Focus();

            // MainMessageEvent messages are filtered by OpType in OnGetFocus, while
            // MainGetFocusEvent refocuses directly.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<MainMessageEvent>().Subscribe(OnGetFocus);
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<MainGetFocusEvent>().Subscribe(OnModulesGetFocus);
        }
        /// <summary>
        /// 鼠标离开主界面获得焦点
        /// </summary>
        private void OnModulesGetFocus()
        {
            // In the restaurant business version the box does not take focus back.
            if (GlobalObject.SaleConfig.BusinessVersion == Infrastructure.Model.BusinessVersion.Restaurant)
            {
                return;
            }

            // Focus is posted through the Dispatcher rather than set inline, so it runs on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                txt.Focus();
            }));
        }
        /// <summary>
        /// 当需要销售焦点时，顶推获取销售焦点
        /// </summary>
        /// <param name="message"></param>
        void OnGetFocus(MessageBase message)
        {
            if (message.OpType == Model.Enum.MessageOpType.ObtainFocus)
            {
                OnModulesGetFocus();
            }
        }
        /// <summary>
        /// 点击就让当前输入框获得焦点 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            txt.Focus();
        }

        /// <summary>
        /// 输入条金额触发对应键盘事件 --
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When the box is empty, any key other than the four navigation keys closes the pay
            // result view. This runs before the payment check, so it happens even during payment.
            if (string.IsNullOrEmpty(txt.Text)
                && e.Key != Key.Up
                && e.Key != Key.PageUp
                && e.Key != Key.Down
                && e.Key != Key.PageDown
               )
            {
                _payMentViewModel.ClosePayResultView();
            }

            //处理重复扣库存问题
            if (PayConfig.IsPayInProgress)
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($"正在付款中，忽略本次按键[{e.Key}]操作");
                }
                e.Handled = true;
                return;
            }

            // The text is captured before the async dispatch, so the value submitted is what was
            // typed at the keypress even though the box is cleared afterwards.
            var txtvalue = txt.Text.Trim();
            if (e.Key == Key.Return)
            {
                InvocationHelper.DispatchInUiThreadAsync(async () =>
                {
                    await GlobalContainer.Resolve<Interfaces.IOperationCheck>().ActivetionCheck(Model.OperationType.Barcode);
                    var val = txtvalue;
                    // 清空输入框，下一次扫码不会接在这次的条码后面；清空不再触发搜索，搜索结果由DoEnter处理
                    txt.Clear();
                    _searchCts?.Cancel();
                    _payMentViewModel.DoEnter(val);
                   
                    e.Handled = true;
                });
                return;
            }
            // Up/PageUp and Down/PageDown map to the same view-model moves, and Handled keeps the
            // TextBox from acting on them.
            if (e.Key == Key.Up || e.Key == Key.PageUp)
            {
                _payMentViewModel.MoveUpMethod();
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down || e.Key == Key.PageDown)
            {
                _payMentViewModel.MoveDownMethod();
                e.Handled = true;
            }
        }

        private void posOrderItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxStyleHelper.ListBoxSelectionChanged(sender as ListBox);

            //竖向滚动条
            if ((sender as ListBox)?.SelectedIndex >= 0 && posOrderItem.Items.Count > 6)
            {
                // Scrolling only applies when a row is selected and the list holds more than six
                // rows. A selection among the first six scrolls to the top. Any later selection
                // scrolls to the bottom: for example, extent 600 and viewport 360 give 240, and
                // the offset requested is 320.
                if (posOrderItem.Parent is PosScrollViewer scrollViewer)
                {
                    if ((sender as ListBox)?.SelectedIndex < 6)
                    {
                        scrollViewer.ScrollToVerticalOffset(0);
                    }
                    else
                    {
                        double ScrollValue = Math.Abs(scrollViewer.ExtentHeight - scrollViewer.ViewportHeight);
                        scrollViewer.ScrollToVerticalOffset(ScrollValue + 80);
                    }
                }
            }
        }
    }
}
