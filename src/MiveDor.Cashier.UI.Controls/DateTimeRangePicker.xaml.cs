/*
 * Provides a date-range picker whose two DateTime dependency properties, StartTimeString and
 * EndTimeString, hold the chosen range, beside properties for the look of its pick buttons, icons
 * and split marker. A combo box of named presets drives the range. On each selection, the preset's
 * Name from Days goes to CommonMethods.StartToEndTime, and the returned pair is written to both
 * properties. StartTime and EndTime expose the same two values read-only.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Helper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using NLog;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// DateTimeRangePicker.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimeRangePicker : System.Windows.Controls.UserControl
    {
        #region DependencyProperty
        /// <summary>
        /// Defaults in these registrations are evaluated once, in the static initializers, so all
        /// instances share them rather than getting fresh ones.
        /// </summary>
        public static readonly DependencyProperty IconPaddingProperty = DependencyProperty.Register("IconPadding", typeof(Thickness), typeof(DateTimeRangePicker), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty PickBtn1ShowProperty = DependencyProperty.Register("PickBtn1Show", typeof(Visibility), typeof(DateTimeRangePicker), new PropertyMetadata(Visibility. Visible));
        public static readonly DependencyProperty PickBtn2ShowProperty = DependencyProperty.Register("PickBtn2Show", typeof(Visibility), typeof(DateTimeRangePicker), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// The default is one BitmapImage loaded from a pack URI. Every instance that leaves the
        /// icon unset shares that same object.
        /// </summary>
        public static readonly DependencyProperty PickBtnIconProperty = DependencyProperty.Register("PickBtnIcon", typeof(ImageSource), typeof(DateTimeRangePicker), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/TextBoxDropDown_icon.png", UriKind.Absolute))));
        public static readonly DependencyProperty PickBtnIcon2Property = DependencyProperty.Register("PickBtnIcon2", typeof(ImageSource), typeof(DateTimeRangePicker), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/TextBoxDropDown_icon.png", UriKind.Absolute))));
        public static readonly DependencyProperty ShowSplitProperty = DependencyProperty.Register("ShowSplit", typeof(Visibility), typeof(DateTimeRangePicker), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Despite the String suffix, the value is a DateTime. Its default is DateTime.Today as
        /// read when the type was initialized, not when each control is created.
        /// </summary>
        public static readonly DependencyProperty StartTimeStringProperty = DependencyProperty.Register("StartTimeString", typeof(DateTime), typeof(DateTimeRangePicker), new PropertyMetadata(System.DateTime.Today));
        public static readonly DependencyProperty EndTimeStringProperty = DependencyProperty.Register("EndTimeString", typeof(DateTime), typeof(DateTimeRangePicker), new PropertyMetadata(System.DateTime.Today.Add(Consts.OneDayTimeSpan)));
        #endregion
        public DateTimeRangePicker()
        {
            InitializeComponent();
            // dayComBox is created by InitializeComponent, so selecting the first preset has to
            // come after it.
            dayComBox.SelectedIndex = 0;
        }

        public Thickness IconPadding{get { return (Thickness)GetValue(IconPaddingProperty); }set { SetValue(IconPaddingProperty, value); }}

        public Visibility PickBtn1Show
        {
            get { return (Visibility)GetValue(PickBtn1ShowProperty); }
            set { SetValue(PickBtn1ShowProperty, value); }
        }

        public Visibility PickBtn2Show
        {
            get { return (Visibility)GetValue(PickBtn2ShowProperty); }
            set { SetValue(PickBtn2ShowProperty, value); }
        }
        public ImageSource PickBtnIcon
        {
            get { return (ImageSource)GetValue(PickBtnIconProperty); }
            set { SetValue(PickBtnIconProperty, value); }
        }

        public ImageSource PickBtnIcon2
        {
            get { return (ImageSource)GetValue(PickBtnIcon2Property); }
            set { SetValue(PickBtnIcon2Property, value); }
        }

        public Visibility ShowSplit
        {
            get { return (Visibility)GetValue(ShowSplitProperty); }
            set { SetValue(ShowSplitProperty, value); }
        }


        public DateTime StartTimeString
        {
            get { return (DateTime)GetValue(StartTimeStringProperty); }
            set { SetValue(StartTimeStringProperty, value); }
        }

        public DateTime EndTimeString
        {
            get { return (DateTime)GetValue(EndTimeStringProperty); }
            set { SetValue(EndTimeStringProperty,  value);}
        }

        /// <summary>
        /// Read-only views over the two dependency properties; they never write anything.
        /// </summary>
        public DateTime StartTime { get { return StartTimeString; } }

        public DateTime EndTime { get { return EndTimeString; } }

        /// <summary>
        /// Each preset's Name is handed to CommonMethods.StartToEndTime. The Index values run 0 to
        /// 5 and then 7, but the selection handler looks entries up by list position, so the
        /// seventh entry is Days[6] whatever its Index holds.
        /// </summary>
        public static readonly List<IdNameModel>Days=new List<IdNameModel>{
        new IdNameModel{Index=0,Name="今天"},new IdNameModel{Index=1,Name="昨天"}
        ,new IdNameModel{Index=2,Name="本周"},new IdNameModel{Index=3,Name="上周"}
        ,new IdNameModel{Index=4,Name="本月"},new IdNameModel{Index=5,Name="上月"}
        ,new IdNameModel{Index=7,Name="今年"},
    };

        private void dayComBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. The check below skips that case and
            // leaves the range as it was.
            var index = dayComBox.SelectedIndex;
            if (index > -1)
            {
                var times = CommonMethods.StartToEndTime(Days[index].Name);
                // A null result also leaves both properties unchanged.
                if (times != null)
                {
                    // Start is written before end, so anything bound to both briefly sees the new
                    // start paired with the old end.
                    StartTimeString = times.Item1.ToDateTime();
                    EndTimeString = times.Item2.ToDateTime();
                    LogManager.GetCurrentClassLogger().Info("ChangeTimeRange");
                }
            }
        }
    }
}
