/*
 * Exposes a goods-item panel's data and texts to its owner as dependency properties, so a view can
 * bind a list, its selection, a style for each item, four title strings and a clear-all command.
 * The code-behind only loads its markup and stores values. No property registers a change
 * callback, so nothing in this class reacts when a value changes.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class MiveDorCommonGoodsItemModule : UserControl
    {
        public MiveDorCommonGoodsItemModule()
        {
            // Loads the markup half of this partial class; the properties below keep their
            // defaults until a binding or setter changes them.
            InitializeComponent();
        }

       
        /// <summary>
        /// BindsTwoWayByDefault makes a plain binding on ItemsSource write back to its source
        /// without Mode=TwoWay; the value stays null until something is bound or set.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(MiveDorCommonGoodsItemModule),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Two-way by default like ItemsSource, so a selection stored here flows back to a bound
        /// source; it takes any object, and null means none.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
       DependencyProperty.Register("SelectedItem", typeof(object), typeof(MiveDorCommonGoodsItemModule),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Defaults to -1, the value list controls use for no selection; the registered type is
        /// int, so the getter's cast always sees an int.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
       DependencyProperty.Register("SelectedIndex", typeof(int), typeof(MiveDorCommonGoodsItemModule),
               new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so it starts null and binds one way unless a binding asks
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty ItemControlStyleProperty =
      DependencyProperty.Register("ItemControlStyle", typeof(Style), typeof(MiveDorCommonGoodsItemModule));
        public Style ItemControlStyle
        {
            get
            {
                return (Style)GetValue(ItemControlStyleProperty);
            }
            set
            {
                SetValue(ItemControlStyleProperty, value);
            }
        } 

        //提示标题控制
        public static readonly DependencyProperty TextTitle1Property =
      DependencyProperty.Register("TextTitle1", typeof(string), typeof(MiveDorCommonGoodsItemModule), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Each of the four title texts defaults to an empty string rather than null, so a binding
        /// reading one gets a string even when nothing was set.
        /// </summary>
        public string TextTitle1
        {
            get
            {
                return (string)GetValue(TextTitle1Property);
            }
            set
            {
                SetValue(TextTitle1Property, value);
            }
        }
        public static readonly DependencyProperty TextTitle2Property =
     DependencyProperty.Register("TextTitle2", typeof(string), typeof(MiveDorCommonGoodsItemModule), new PropertyMetadata(string.Empty));
        public string TextTitle2
        {
            get
            {
                return (string)GetValue(TextTitle2Property);
            }
            set
            {
                SetValue(TextTitle2Property, value);
            }
        }

        public static readonly DependencyProperty TextTitle3Property =
      DependencyProperty.Register("TextTitle3", typeof(string), typeof(MiveDorCommonGoodsItemModule), new PropertyMetadata(string.Empty));
        public string TextTitle3
        {
            get
            {
                return (string)GetValue(TextTitle3Property);
            }
            set
            {
                SetValue(TextTitle3Property, value);
            }
        }

        public static readonly DependencyProperty TextTitle4Property =
      DependencyProperty.Register("TextTitle4", typeof(string), typeof(MiveDorCommonGoodsItemModule), new PropertyMetadata(string.Empty));
        public string TextTitle4
        {
            get
            {
                return (string)GetValue(TextTitle4Property);
            }
            set
            {
                SetValue(TextTitle4Property, value);
            }
        }

 
        /// <summary>
        /// Registered without metadata, so the command starts null and binds one way; the
        /// code-behind never runs it.
        /// </summary>
        public static readonly DependencyProperty ClearAllCommandProperty =
 DependencyProperty.Register("ClearAllCommand", typeof(ICommand),
       typeof(MiveDorCommonGoodsItemModule));
        public ICommand ClearAllCommand
        {
            get { return (ICommand)GetValue(ClearAllCommandProperty); }
            set { SetValue(ClearAllCommandProperty, value); }
        }
    }
}
