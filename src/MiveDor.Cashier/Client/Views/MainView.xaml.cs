/*
 * Code-behind for the main cashier window. It wires raw input to the rest of the app: key presses
 * are assembled into barcodes and sent to the shell's scan command, and a swipe from the left edge
 * opens the category menu. Clicks on the mask content close whichever overlay is showing, and
 * print messages trigger a blinking side tip. A draggable thumb either opens the AI panel when
 * tapped briefly or snaps back to the nearest side when dragged. State is shared through the flags
 * showtip and IsAIOpen and the static ShareData and PayConfig values.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views.FreshWeight;
using MiveDor.Cashier.Client.Views.MemberView.New;
using MiveDor.Cashier.Client.Views.OperationArea;
using MiveDor.Cashier.Client.Views.Pay;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.BarCode;
using MiveDor.Cashier.UI;
using Point = System.Windows.Point;

namespace MiveDor.Cashier.Client.Views;

/// <summary>
/// MainView.xaml 的交互逻辑
/// </summary>
public partial class MainView
{
    /// <summary>
    /// Services are resolved from the container at each use, not cached at construction.
    /// </summary>
    private readonly IContainerProvider _containerProvider;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// 扫码枪输入：主窗体收到的按键拼成条码
    /// </summary>
    private readonly BarcodeScanner _barcodeScanner = new BarcodeScanner();

    /// <summary>
    /// Set when a tap on the thumb opens the AI panel and cleared only by the CloseAi callback;
    /// while it is set the thumb ignores drags.
    /// </summary>
    private bool IsAIOpen;

    /// <summary>
    /// 需要消息提示的宽,高
    /// </summary>
    private double RectWidth = 500;

    /// <summary>
    /// RectWidth and RectHeight place the AI panel: it sits RectHeight above the thumb and, on the
    /// right side, RectWidth from the window's right edge.
    /// </summary>
    private double RectHeight = 350;

    /// <summary>
    /// True while the print tip animation runs; while it is set, no swipe can start.
    /// </summary>
    private bool showtip;
    /// <summary>
    /// A default (0,0) startPoint means no swipe is in progress.
    /// </summary>
    private Point startPoint;
    private Point endPoint;
    /// <summary>
    /// Horizontal travel must exceed vertical travel times this factor: with dx 100 and dy 20, 100
    /// &gt; 80 and the menu opens; with dy 30, 100 &lt; 120 and nothing happens.
    /// </summary>
    private int multiple = 4;
    /// <summary>
    /// Only a scratch value inside Thumb_DragDelta.
    /// </summary>
    private double initialX;


    public MainView(IContainerProvider containerProvider, IEventAggregator eventAggregator)
    {
        _containerProvider = containerProvider;
        _eventAggregator = eventAggregator;
        InitializeComponent();
        Loaded += MainView_Loaded;
        _barcodeScanner.BarcodeScanned += OnBarcodeScanned;
        if (!ApplicationConfig.Debug.ShowFullScreen)
        {
            WindowState = WindowState.Normal;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        // Queries WMI video controllers; if any caption matches, rendering switches to
        // software-only for the whole process, not just this window.
        var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
        foreach (ManagementObject item in searcher.Get())
            if (item["Caption"]?.ToString() == "Intel(R) HD Graphics Family")
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
        
        // The helper hooks SourceInitialized, the point at which the window's native handle
        // exists.
        SourceInitialized += new WindowsMessageHelper(this).MainView_SourceInitialized;

    }


    /// <summary>
    /// The thumb setup waits for Loaded because it needs the thumb width and the window's
    /// DesiredSize.
    /// </summary>
    private void MainView_Loaded(object sender, RoutedEventArgs e)
    {
        _eventAggregator.GetEvent<ShellMessageEvent>().Subscribe(OnTipShow);


        var d = dragThumb.Width / 3;
        // Tucks a third of the thumb past the left edge at 80% of the window height; for example,
        // a thumb 60 wide gets a left margin of -20.
        dragThumb.Margin = new Thickness(-d, this.DesiredSize.Height*0.8, 0, 0);


    }

    /// <summary>
    /// PreviewKeyDown tunnels, so the scanner sees each key before any focused control handles it.
    /// </summary>
    private void MainWin_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        _barcodeScanner.ProcessKeyInput(e.Key);
    }

    /// <summary>
    /// A scanned barcode goes to the shell's scan command, which publishes it to the screen shown.
    /// </summary>
    private void OnBarcodeScanned(string barcode)
    {
        if (DataContext is ShellViewModel viewModel)
            viewModel.ScanCommand.Execute(barcode);
    }

    /// <summary>
    /// Any exception from DragMove is swallowed, so a failed drag never reaches the dispatcher.
    /// </summary>
    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
            try
            {
                DragMove();
            }
            catch (Exception)
            {
            }
    }


    private void OnTipShow(MessageBase message)
    {
        // Only Print messages show the tip.
        if (message == null) return;
        if (message.OpType == MessageOpType.Print)
        {
            // This method only sets ShowMenuTip, so later print messages are ignored until other
            // code clears it.
            if (ShareData.ShowMenuTip) return;
            showtip = true;
            ShareData.ShowMenuTip = true;
            Task.Run(() =>
            {
                // The async lambda runs on the UI thread; each await yields, so the window stays
                // responsive during the blinking.
                Dispatcher.BeginInvoke(new Action(async () =>
                {
                    plRightSlide.Margin = new Thickness(0, 0, 0, 0);
                    var deta = 90;

                    // Each pass ramps opacity up and back down with nine 90 ms waits and one 180
                    // ms wait, 990 ms in all, so three passes take about three seconds.
                    for (var i = 0; i < 3; i++)
                    {
                        plRightSlide.Opacity = 0.2;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.4;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.6;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.8;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 1;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.8;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.6;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.4;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0.2;
                        await Task.Delay(deta);
                        plRightSlide.Opacity = 0;
                        await Task.Delay(deta * 2);
                    }

                    // Slides the panel off-screen by its own width and restores full opacity, so
                    // the next show starts visible.
                    plRightSlide.Margin = new Thickness(-plRightSlide.Width, 0, 0, 0);
                    plRightSlide.Opacity = 1;

                    // Cleared last, which re-enables swipes only after the animation ends.
                    showtip = false;
                }));
            });
        }
    }

    private void MainWin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (showtip) return;

        if (ctrleft.Visibility == Visibility.Visible) return;

        var currentPosition = e.GetPosition(this);
        // A swipe starts only from within 8 px of the left edge and between Y 234 and 534; any
        // other press clears the start point.
        if (currentPosition.X <= 8 && currentPosition.Y > 234 && currentPosition.Y < 534)
            startPoint = currentPosition;
        else
            startPoint = new Point();
    }

    private void MainWin_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // Tracks the swipe only while it started at the left edge and the button is held.
        if (startPoint == default(Point) || e.LeftButton != MouseButtonState.Pressed) return;
        endPoint = e.GetPosition(this);
    }

    private void MainWin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (startPoint == default(Point)) return;
        // startPoint is reset before navigating, so each press yields at most one menu open.
        endPoint = e.GetPosition(this);
        var dx = endPoint.X - startPoint.X;
        var dy = Math.Abs(endPoint.Y - startPoint.Y);
        startPoint = new Point();
        // A swipe to the right from the left edge, mostly horizontal, opens the side menu.
        if (dx > 0 && dx > dy * multiple)
            _containerProvider.Resolve<NavManager>().RequestNavigate<NavigationBar.CategoryMenuView>("MaskHost");
    }

    /// <summary>
    /// The checks run in order and the first match wins: a payment in progress only publishes
    /// PayingCloseEvent, an active PayUnanswerView ignores the click, and a QR payment only replays
    /// its animation.
    /// </summary>
    private void ContentControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (PayConfig.IsPayInProgress)
        {
            _eventAggregator.GetEvent<PayingCloseEvent>().Publish();
            return;
        }

        var regionManager = _containerProvider.Resolve<IRegionManager>();
        if (regionManager.Regions.ContainsRegionWithName("PayMain"))
        {
            var region = regionManager.Regions["PayMain"];
            var activeViews = region.ActiveViews;
            if (activeViews.Any())
                if (activeViews.FirstOrDefault()?.GetType() == typeof(PayUnanswerView))
                    return;
        }

        if (PayConfig.IsQRCodePay)
        {
            _eventAggregator.GetEvent<OfflineCodeAnimationEvent>().Publish();
            return;
        }

        var senderContentControl = sender as ContentControl;
        if (senderContentControl != null)
        {
            if (senderContentControl.Content is OperationAreaMainView)
            {
                _eventAggregator.GetEvent<OperationCloseEvent>().Publish();
                return;
            }

            if (senderContentControl.Content is FreshMemberMainView &&
                GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.UnLimit)
            {
                //会员关闭视图
                _eventAggregator.GetEvent<MemberCloseEvent>().Publish();
                return;
            }

            // Without a return, a DeviceInfoView close also falls through to the general close
            // path below.
            if (senderContentControl.Content is DeviceInfoView)
                _eventAggregator.GetEvent<DeviceInfoViewCloseEvent>().Publish();
            if (senderContentControl.Content is FW_GetOrderView)
            {
                // This view is removed from MaskHost directly instead of via CloseMask, and the
                // return skips the quick-order drop.
                _containerProvider.Resolve<IRegionManager>().Regions["MaskHost"].Remove(senderContentControl.Content);
                _eventAggregator.GetEvent<FreshCancelPayEvent>().Publish();
                _eventAggregator.GetEvent<MainMessageEvent>()
                    .Publish(new MessageBase(MessageOpType.MaskClosed));
                return;
            }
        }

        // The general path: a quick order is dropped before the mask closes, then the cancel and
        // MaskClosed messages are published.
        if (OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.IsQuickOrder) OrderViewModel.Instance.DropOrder();
        _containerProvider.Resolve<NavManager>().CloseMask("MaskHost");
        _eventAggregator.GetEvent<FreshCancelPayEvent>().Publish();
        _eventAggregator.GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.MaskClosed));
    }

    /// <summary>
    /// Only a SelectRegisterModelView frame closes OverlayRegion.
    /// </summary>
    private void Frame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var frame = sender as Frame;
        if (frame != null)
            if (frame.Content is SelectRegisterModelView)
                _containerProvider.Resolve<NavManager>().CloseMask("OverlayRegion");
    }

    private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // A press outside the bdShopping border's bounds hides the payment search.
        var bdShopping = (sender as Grid).FindVisualChildItem<Border>("bdShopping");
        if (bdShopping != null)
        {
            var position = e.GetPosition(bdShopping);
            if (position.X < 0 || position.X > bdShopping.ActualWidth || position.Y < 0 ||
                position.Y > bdShopping.ActualHeight)
                _containerProvider.Resolve<PayMentViewModel>()
                    .SearchVisibility = Visibility.Collapsed;
        }
    }

    private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
        if (IsAIOpen) return;
        // The vertical position is clamped to [0, height - 80]. If the new left falls outside [0,
        // width - thumb width], the whole move is dropped, including its vertical part.
        initialX = dragThumb.Margin.Left;
        var newLeft = initialX + e.HorizontalChange;
        var newTop = dragThumb.Margin.Top + e.VerticalChange;
        newTop = Math.Max(0, newTop);
        newTop = Math.Min(DesiredSize.Height - 80, newTop);
        if (newLeft >= 0)
            if (newLeft <= DesiredSize.Width - dragThumb.Width)
                dragThumb.Margin = new Thickness(newLeft, newTop, 0, 0);
    }

    private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        if (IsAIOpen) return;
        Console.WriteLine(DateTime.Now - AIDateTime);
        // AIDateTime is set when the thumb's image is pressed; a drag that completes within 200 ms
        // counts as a tap.
        if (DateTime.Now - AIDateTime < TimeSpan.FromMilliseconds(200))
        {
            if (DataContext is ShellViewModel viewModel)
            {
                var thickness = new Thickness(0, 0, 0, 0);

                // A thumb left of 100 puts the panel at 100; otherwise the panel is right-aligned.
                if (dragThumb.Margin.Left < 100)
                {
                    thickness.Left = 100;
                }
                else
                {
                    thickness.Left = DesiredSize.Width - RectWidth;
                }

                // The panel top is the thumb's top minus RectHeight, floored at 20; a thumb at 300
                // gives -50, so the panel sits at 20.
                var top = dragThumb.Margin.Top - RectHeight;
                top = Math.Max(20, top);
                thickness.Top = top;
                viewModel.OpenAI(CloseAi, thickness);
                IsAIOpen = true;

                // The thumb moves 50 px inward so it stays clear of the window edge while the
                // panel is open.
                if (dragThumb.Margin.Left < 100)
                {
                    dragThumb.Margin = new Thickness(dragThumb.Margin.Left + 50, dragThumb.Margin.Top, 0, 0);
                }
                else
                {
                    dragThumb.Margin = new Thickness(dragThumb.Margin.Left - 50, dragThumb.Margin.Top, 0, 0);
                }
            }

            return;
        }

     
        

        // A real drag snaps the thumb to whichever half it ended in, tucked a third past that
        // edge.
        var initialLeft = dragThumb.Margin.Left;
        var half = this.DesiredSize.Width  / 2;
        var d = dragThumb.Width / 3;

        if (initialLeft < half)
        {
            dragThumb.Margin = new Thickness(-d, dragThumb.Margin.Top, 0, 0);
        }
        else
        {
            dragThumb.Margin = new Thickness(DesiredSize.Width - dragThumb.Width+d, dragThumb.Margin.Top,0, 0);
        }
    }

    /// <summary>
    /// Passed to OpenAI as the close callback; it re-enables dragging and snaps the thumb to a
    /// side.
    /// </summary>
    private void CloseAi()
    {
        IsAIOpen = false;
        var initialLeft = dragThumb.Margin.Left;
        var half = this.Width / 2;
        var d = dragThumb.Width / 3;

        if (initialLeft < half)
        {
            dragThumb.Margin = new Thickness(-d, dragThumb.Margin.Top, 0, 0);
        }
        else
        {
            dragThumb.Margin = new Thickness(DesiredSize.Width - dragThumb.Width+d, dragThumb.Margin.Top, 0, 0);
        }
    }

    /// <summary>
    /// Any press in the AI region closes its mask.
    /// </summary>
    private void AIPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        _containerProvider.Resolve<NavManager>().CloseMask("AiRegion");
    }

    private void ContentControl_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
    {
        _containerProvider.Resolve<NavManager>().CloseMask("DownData");
    }
    /// <summary>
    /// This stays DateTime.MinValue until the image is first pressed, so the difference is huge and
    /// no tap is detected before then.
    /// </summary>
    DateTime AIDateTime;
    private void Image_MouseDown(object sender, MouseButtonEventArgs e)
    {
        AIDateTime = DateTime.Now;
    }
}
