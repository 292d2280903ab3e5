/*
 * Drives the pay screen's header and close button. The constructor subscribes to aggregator events
 * for title text, close-button visibility, header colour and merged-payment amount, and each
 * handler copies its payload into a bindable property. Arriving on the view resets the close
 * button, merged header and background. Leaving it publishes end-of-merge and secondary-screen
 * messages and closes the "PayMain" mask. The close command uses the quick-order flag, the
 * business version and the active "PayMain" view to choose between stepping back inside the pay
 * flow and closing the whole "MaskHost" mask.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enum;
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.ViewModels.Pay
{
    public class PayMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IRegionManager _regionManager;

        private readonly IEventAggregator _eventAggregator;

        private DelegateCommand closeCmd;

        private readonly NavManager _navManager;

        private readonly IContainerProvider _containerProvider;

        public PayMainViewModel(IRegionManager regionManager, IContainerProvider containerProvider, IEventAggregator eventAggregator, NavManager navManager) : base(null)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navManager = navManager;
            _containerProvider = containerProvider;
            // The subscriptions are made once per instance, at construction, so the header tracks
            // these events from the moment the view model exists, not only while it is the
            // navigation target.
            _eventAggregator.GetEvent<PayTitleChangedEvent>().Subscribe(OnTitleChanged);
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Subscribe(OnCloseVisChange);
            _eventAggregator.GetEvent<PayTitleBackgroundChangedEvent>().Subscribe(OnTitleBackgroundChanged);
            _eventAggregator.GetEvent<PayTitleMergeChangedEvent>().Subscribe(OnTitleMergeChanged);
        }


        // 标题栏拼行
        private void OnTitleMergeChanged(decimal obj)
        {
            // Zero is the signal to hide the merged header. For example, publishing 0 hides it and
            // clears the amount, while publishing 12.50 shows it with the text "12.50" in the
            // current culture's number format.
            if (obj == decimal.Zero)
            {
                MergePayTitleVis = false;
                MergeAmountReceivable = string.Empty;
                return;
            }
            MergePayTitleVis = true;
            MergeAmountReceivable = obj.ToString();
        }

        private void OnTitleBackgroundChanged(string obj)
        {
            // The string must be something ColorConverter can turn into a colour, such as
            // "#FFFFFF". Any other text makes this line throw before the background is changed.
            this.PayTitleBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(obj));
        }

        private void OnCloseVisChange(bool obj)
        {
            CloseVis = obj;
        }

        private void OnTitleChanged(string newTitle)
        {
            this.Title = newTitle;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this one instance on every navigation to the view,
            // so the constructor's subscriptions are not repeated by new instances.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Three messages go out in this order before the mask is closed: merged payment has
            // ended, the secondary screen's VIP code image is replaced with an empty BitmapImage,
            // and the secondary screen's upload-pay element is switched with false.
            _eventAggregator.GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.MergePayEnd));// 通知结束拼单
            _eventAggregator.GetEvent<ViceScreenMessageEvent>().Publish(new MessageBase(MessageOpType.UpdateVipCode, false, new System.Windows.Media.Imaging.BitmapImage()));
            _eventAggregator.GetEvent<ViceScreenMessageEvent>().Publish(new MessageBase(MessageOpType.UploadPayVisiable, false));
            _navManager.CloseMask("PayMain");
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Because the instance is reused, these header defaults are restored on each visit.
            // Title is not reset and keeps the last published text.
            CloseVis = true;
            MergePayTitleVis = false;
            PayTitleBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        }

        public ICommand CloseCmd
        {
            get
            {

                // The command is created on first read and then cached in closeCmd, so bindings
                // always get the same instance.
                return closeCmd ?? (closeCmd = new DelegateCommand(PerformCloseCmd));

            }
        }

        private void PerformCloseCmd()
        {
            // Quick orders have their pay amount zeroed first, whichever branch follows.
            var currOrder = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;
            if (currOrder.IsQuickOrder)
            {
                _eventAggregator.GetEvent<UpdatePayAmountEvent>().Publish(decimal.Zero);
            }

            // The Standard business version closes the whole mask at once. It skips the
            // active-view check and does not publish FreshCancelPayEvent. Here NavManager is
            // resolved from the container rather than taken from _navManager.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Standard)
            {
                _containerProvider.Resolve<NavManager>().CloseMask("MaskHost");
                return;
            }

            // Only the first active view in the "PayMain" region is examined.
            var view = _regionManager.Regions["PayMain"].ActiveViews.FirstOrDefault();

            if (view != null)
            {
                var scanMainView = view as ScanMainView;

                if (scanMainView != null)
                {
                    var scanMainViewModel = scanMainView.DataContext as ViewModels.Pay.Scan.ScanMainViewModel;

                    if (scanMainViewModel != null)
                    {
                        // The flow steps back only when the active view is a ScanMainView whose
                        // DataContext is a ScanMainViewModel, and either that payment was merged
                        // into scanning or the order is a quick order. For example, a quick order
                        // on the scan view has its amount zeroed, goes back, and gets its title
                        // restored. A normal order that was not merged falls through to closing.
                        if (scanMainViewModel?.IsMergePayToScan == true || currOrder.IsQuickOrder)
                        {
                            _navManager.NavigateGoBack("PayMain");
                            if (currOrder.IsQuickOrder)
                            {
                                _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("快速收银");
                            }
                            return;
                        }
                    }
                }
            }
            // This handles every remaining case: the whole mask closes and listeners are told the
            // payment was cancelled.
            _navManager.CloseMask("MaskHost");
            _eventAggregator.GetEvent<FreshCancelPayEvent>().Publish();
        }


        #region 属性
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                SetProperty(ref title, value);

            }
        }

        private bool closeVis;

        /// <summary>
        /// 关闭按钮可见性
        /// </summary>
        public bool CloseVis
        {
            get { return closeVis; }
            set
            {
                if (closeVis == value)
                {
                    return;
                }
                closeVis = value;
                OnPropertyChanged(nameof(this.CloseVis));
            }
        }

        private Brush payTitleBackground;

        /// <summary>
        /// 标题栏颜色
        /// </summary>
        public Brush PayTitleBackground
        {
            get { return payTitleBackground; }
            set
            {
                // Brushes are DependencyObjects, whose Equals is reference equality. So each new
                // SolidColorBrush from OnTitleBackgroundChanged or OnNavigatedTo counts as a
                // change, even when it has the same colour.
                if (object.Equals(payTitleBackground, value))
                {
                    return;
                }
                this.SetProperty(ref payTitleBackground, value);
            }
        }

        private bool mergePayTitleVis;
        /// <summary>
        /// 合并支付标题可见性
        /// </summary>
        public bool MergePayTitleVis
        {
            get { return mergePayTitleVis; }
            set
            {
                if (mergePayTitleVis == value)
                {
                    return;
                }
                mergePayTitleVis = value;
                OnPropertyChanged(nameof(this.MergePayTitleVis));
            }
        }
        private string mergeAmountReceivable;
        /// <summary>
        /// 合并标题实收金额
        /// </summary>
        public string MergeAmountReceivable
        {
            get { return mergeAmountReceivable; }
            set
            {
                if (string.Equals(mergeAmountReceivable, value, StringComparison.Ordinal))
                    return;
                // This holds the amount as text, and is empty whenever the merged header is
                // hidden.
                SetProperty(ref mergeAmountReceivable, value);

            }
        }
        #endregion

    }
}
