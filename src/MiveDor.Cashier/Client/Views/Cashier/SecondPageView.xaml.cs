/*
 * Page for the second work region with a back action: Escape and the back button share
 * CustomButton_Click, which lets the active view in SecondWorkRegion refuse to leave before the
 * shell closes the sub content. The page takes keyboard focus when loaded so the Escape binding
 * can fire, and it swallows left clicks on its grid.
 */
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Interfaces;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace MiveDor.Cashier.Client.Views.Cashier
{
    /// <summary>
    /// SecondPageView.xaml 的交互逻辑
    /// </summary>
    public partial class SecondPageView : UserControl
    {
        public SecondPageView()
        {
            InitializeComponent();

            // Escape calls the click handler directly with a null sender, so it follows the back
            // button's rules.
            var keyEsc = new KeyBinding(new DelegateCommand(() =>
            {
                CustomButton_Click(null, new RoutedEventArgs());
            }),
             new KeyGesture(Key.Escape));

            InputBindings.Add(keyEsc);

            this.Loaded += SecondPageView_Loaded;
        }

        private void SecondPageView_Loaded(object sender, RoutedEventArgs e)
        {
            // Key bindings fire only while focus is inside the control, so the page makes itself
            // focusable and takes focus once loaded.
            Focusable = true;
            Focus();
        }



        #region 公开 依赖属性

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty SecondTitleProperty = DependencyProperty.Register(
           "SecondTitle", typeof(string), typeof(SecondPageView), new PropertyMetadata(""));

        /// <summary>
        /// 标题
        /// </summary>
        public string SecondTitle
        {
            get { return (string)GetValue(SecondTitleProperty); }
            set { SetValue(SecondTitleProperty, value); }
        }


        #endregion

        #region 公开 方法

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            // This path runs only when there is no DataContext or backBtn has no command; with
            // both present, Escape does nothing here.
            if (this.DataContext == null || backBtn.Command == null)
            {
                var view = GlobalContainer.Resolve<IRegionManager>().Regions["SecondWorkRegion"].ActiveViews.OfType<UserControl>().FirstOrDefault();

                if (view != null && view.DataContext != null)
                {
                    var preVM = view.DataContext as IPreValidateExit;
                    // A view model implementing IPreValidateExit cancels the close by returning
                    // false from ValidateExit; a view without one closes straight away.
                    if (preVM != null && !preVM.ValidateExit())
                    {
                        return;
                    }
                }
                // 关闭当前页面
                Pos.Instance.ShellViewModel.CloseSubContent();
            }

        }
        #endregion
        /// <summary>
        /// Handled stops the click from bubbling to elements above the grid.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 忽略鼠标左键事件
            e.Handled = true;
        }
    }
}
