/*
 * A WPF user control exposing five dependency properties: a member count and comment as strings, a
 * border's visibility and background brush, and a text visibility. Each is registered on
 * MemberInfo, so it can be bound, styled or set in XAML. Each CLR property only wraps GetValue and
 * SetValue, so bound values and values set from code share one store.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.Assests
{
    public partial class MemberInfo : UserControl
    {
        /// <summary>
        /// The default is an empty string rather than null, so the getter returns "" until a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MemberCountProperty = DependencyProperty.Register
            ("MemberCount", typeof(string), typeof(MemberInfo),new PropertyMetadata(""));

        public string MemberCount
        {
            get { return (string)(GetValue(MemberCountProperty)); }
            set { SetValue(MemberCountProperty, value); }
        }

        public static readonly DependencyProperty MemberConmentProperty = DependencyProperty.Register
            ("MemberConment", typeof(string), typeof(MemberInfo),new PropertyMetadata(""));

        public string MemberConment
        {
            get { return (string)(GetValue(MemberConmentProperty)); }
            set { SetValue(MemberConmentProperty, value); }
        }

        /// <summary>
        /// Defaults to Collapsed, so the border stays hidden and takes no layout space unless a
        /// caller sets it.
        /// </summary>
        public static readonly DependencyProperty BorderVisibilityProperty = DependencyProperty.Register
            ("BorderVisibility", typeof(System.Windows.Visibility), typeof(MemberInfo), new PropertyMetadata(System.Windows.Visibility.Collapsed));
        public Visibility BorderVisibility
        {
            get { return (Visibility)(GetValue(BorderVisibilityProperty)); }
            set { SetValue(BorderVisibilityProperty, value); }
        }

        /// <summary>
        /// Registered with no default value, so the getter returns null until a brush is assigned
        /// or bound.
        /// </summary>
        public static readonly DependencyProperty BorderBackgroundProperty = DependencyProperty.Register
            ("BorderBackground", typeof(Brush), typeof(MemberInfo), new PropertyMetadata());
        public Brush BorderBackground
        {
            get { return (Brush)(GetValue(BorderBackgroundProperty)); }
            set { SetValue(BorderBackgroundProperty, value); }
        }

         /// <summary>
         /// Defaults to Visible, the opposite of BorderVisibility's Collapsed default.
         /// </summary>
         public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register
            ("TextVisibility", typeof(Visibility), typeof(MemberInfo), new PropertyMetadata(Visibility.Visible));
        public Visibility TextVisibility
        {
            get { return (Visibility)(GetValue(TextVisibilityProperty)); }
            set { SetValue(TextVisibilityProperty, value); }
        }
        public MemberInfo()
        {
            InitializeComponent();
        }
    }
}
