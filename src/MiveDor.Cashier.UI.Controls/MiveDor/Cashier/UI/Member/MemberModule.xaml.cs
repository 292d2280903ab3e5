/*
 * Declares the bindable surface of a member panel user control: three command slots, member
 * display values (phone, balance as text, score), login and visibility flags, shortcut-key
 * captions and an image margin. Each property is a WPF dependency property, so a host can bind or
 * style it and bound markup updates when it changes. The code-behind adds no behaviour beyond
 * loading the markup in the constructor. What the commands do is decided by whoever supplies them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Member
{
    /// <summary>
    /// MemberModule.xaml 的交互逻辑
    /// </summary>
    public partial class MemberModule : UserControl
    {

        /// <summary>
        /// Command slot for the login action; it defaults to null until a host binds or sets one.
        /// </summary>
        public ICommand LoginCommand
        {
            get { return (ICommand)GetValue(LoginCommandProperty); }
            set { SetValue(LoginCommandProperty, value); }
        }
        public static readonly DependencyProperty LoginCommandProperty =
            DependencyProperty.Register("LoginCommand", typeof(ICommand), typeof(MemberModule), new PropertyMetadata(null));

        /// <summary>
        /// Same pattern as LoginCommand, for the member detail action; null by default.
        /// </summary>
        public ICommand MemberDetailCommand
        {
            get { return (ICommand)GetValue(MemberDetailCommandProperty); }
            set { SetValue(MemberDetailCommandProperty, value); }
        }

        public static readonly DependencyProperty MemberDetailCommandProperty =
            DependencyProperty.Register("MemberDetailCommand", typeof(ICommand), typeof(MemberModule), new PropertyMetadata(null));

        /// <summary>
        /// Exit command slot, also null by default.
        /// </summary>
        public ICommand ExitCommand
        {
            get { return (ICommand)GetValue(ExitCommandProperty); }
            set { SetValue(ExitCommandProperty, value); }
        }
        public static readonly DependencyProperty ExitCommandProperty =
            DependencyProperty.Register("ExitCommand", typeof(ICommand), typeof(MemberModule), new PropertyMetadata(null));

        /// <summary>
        /// Phone starts as an empty string rather than null, so bound text is blank instead of
        /// depending on null handling.
        /// </summary>
        public string Phone
        {
            get { return (string)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        public static readonly DependencyProperty PhoneProperty =
            DependencyProperty.Register("Phone", typeof(string), typeof(MemberModule), new PropertyMetadata(""));

        /// <summary>
        /// The balance is held as a string with default "0", so a caller formats the amount before
        /// setting it; a decimal value must be converted to text first.
        /// </summary>
        public string MemberMoney
        {
            get { return (string)GetValue(MemberMoneyProperty); }
            set { SetValue(MemberMoneyProperty, value); }
        }

        public static readonly DependencyProperty MemberMoneyProperty =
            DependencyProperty.Register("MemberMoney", typeof(string), typeof(MemberModule), new PropertyMetadata("0"));



        /// <summary>
        /// Unlike MemberMoney, the score stays numeric; its default is 0.
        /// </summary>
        public int MemberScore
        {
            get { return (int)GetValue(MemberScoreProperty); }
            set { SetValue(MemberScoreProperty, value); }
        }

        public static readonly DependencyProperty MemberScoreProperty =
            DependencyProperty.Register("MemberScore", typeof(int), typeof(MemberModule), new PropertyMetadata(0));

        /// <summary>
        /// Defaults to false, so a freshly created control represents the logged-out state until a
        /// host sets it.
        /// </summary>
        public bool IsLogin
        {
            get { return (bool)GetValue(IsLoginProperty); }
            set { SetValue(IsLoginProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsLogin.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLoginProperty =
            DependencyProperty.Register("IsLogin", typeof(bool), typeof(MemberModule), new PropertyMetadata(false));


        /// <summary>
        /// Login and register shortcut captions are plain strings, empty by default; this class
        /// registers no key handling for them.
        /// </summary>
        public string LoginShortcutKey
        {
            get { return (string)GetValue(LoginShortcutKeyProperty); }
            set { SetValue(LoginShortcutKeyProperty, value); }
        }

        public static readonly DependencyProperty LoginShortcutKeyProperty =
            DependencyProperty.Register("LoginShortcutKey", typeof(string), typeof(MemberModule), new PropertyMetadata(""));

        public string RegisterShortcutKey
        {
            get { return (string)GetValue(RegisterShortcutKeyProperty); }
            set { SetValue(RegisterShortcutKeyProperty, value); }
        }

        public static readonly DependencyProperty RegisterShortcutKeyProperty =
            DependencyProperty.Register("RegisterShortcutKey", typeof(string), typeof(MemberModule), new PropertyMetadata(""));

        


        /// <summary>
        /// The balance visibility flag defaults to true and is a bool, not a Visibility.
        /// </summary>
        public bool IsShowMemberMoney
        {
            get { return (bool)GetValue(IsShowMemberMoneyProperty); }
            set { SetValue(IsShowMemberMoneyProperty, value); }
        }

        public static readonly DependencyProperty IsShowMemberMoneyProperty =
            DependencyProperty.Register("IsShowMemberMoney", typeof(bool), typeof(MemberModule), new PropertyMetadata(true));



        /// <summary>
        /// The login/register button flag is also a bool defaulting to true, not a Visibility
        /// value.
        /// </summary>
        public bool BtnLoginRegVis
        {
            get { return (bool)GetValue(BtnLoginRegVisProperty); }
            set { SetValue(BtnLoginRegVisProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BtnLoginRegVis.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BtnLoginRegVisProperty =
            DependencyProperty.Register("BtnLoginRegVis", typeof(bool), typeof(MemberModule), new PropertyMetadata(true));



        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        /// <summary>
        /// The default margin is 5 left, 0 top, 14 right, 0 bottom; Thickness is a struct, so each
        /// instance reads its own copy of this default.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(MemberModule), new PropertyMetadata(new Thickness(5, 0, 14, 0)));

        /// <summary>
        /// InitializeComponent loads the markup and must run before any named element from it is
        /// touched.
        /// </summary>
        public MemberModule()
        {
            InitializeComponent();
        }
    }
}
