/*
 * A slideshow control that swaps image1 through the paths in Images every 3000 ms between
 * StartPlay and StopPlay. The System.Timers.Timer raises Elapsed off the UI thread, so the handler
 * marshals onto the Dispatcher before touching any element. Two radio buttons act as position
 * markers and are shown only when there is more than one image.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.UI.Util;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// ImageLoopPlay.xaml 的交互逻辑
    /// </summary>
    public partial class ImageLoopPlay
    {
        private readonly Timer _timer = new Timer();
        private int _imageIndex;

        public ImageLoopPlay()
        {
            InitializeComponent();
            _timer = new Timer()
            {
                Interval = 3000
            };
            _timer.Elapsed += Timer_Elapsed;
            Loaded += ImageLoopPlay_Loaded;
        }

        private void ImageLoopPlay_Loaded(object sender, RoutedEventArgs e)
        {
            var visibale = (Images != null) && (Images.Count > 1) ? Visibility.Visible : Visibility.Collapsed;
            radBtn2.Visibility = visibale;
            radBtn1.Visibility = visibale;
            ShowNextImage();
        }

        /// <summary>
        /// The default collection is one instance shared by every control that never sets Images.
        /// </summary>
        public static readonly DependencyProperty ImagesProperty = DependencyProperty.Register("Images",
            typeof(ObservableCollection<string>), typeof(ImageLoopPlay), new PropertyMetadata(new ObservableCollection<string>()));

        public ObservableCollection<string> Images
        {
            get { return (ObservableCollection<string>)GetValue(ImagesProperty); }
            set { SetValue(ImagesProperty, value); }
        }

        public void StartPlay()
        {
            _timer.Start();
        }

        public void StopPlay()
        {
            _timer.Stop();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                ShowNextImage();
                // There are only two markers, so an index of 2 or more leaves both unchecked.
                radBtn1.IsChecked = _imageIndex == 0;
                radBtn2.IsChecked = _imageIndex == 1;
            });
        }

        private void ShowNextImage()
        {
            // 如果图片集合为空则直接返回 
            if (Images.IsNullOrEmpty())
                return;

            // The test uses the index from before the increment, so with three images it runs 0,
            // 1, 2, 0. Because it starts at 0, the first image shown on load is Images[1]. With a
            // single image the index stays at 0.
            if (_imageIndex++ >= Images.Count - 1) _imageIndex = 0;

            image1.Source = ResourceUtil.BuilditmapImage(Images[_imageIndex]);
        }
    }
}
