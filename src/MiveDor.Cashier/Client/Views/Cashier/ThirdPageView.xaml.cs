/*
 * Page for the third work region with a back action: Escape and the back button share
 * CustomButton_Click, which lets the active view in ThirdWorkRegion refuse to leave before the
 * shell closes the third page. The page focuses itself when loaded so the Escape binding receives
 * keys, and left clicks on its grid are swallowed.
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
    /// ThirdPageView.xaml 的交互逻辑
    /// </summary>
    public partial class ThirdPageView : UserControl
    {

        public ThirdPageView()
        {
            InitializeComponent();
            // With a null sender, Escape goes through the same checks as the back button.
            var keyEsc = new KeyBinding(new DelegateCommand(() =>
                {
                    CustomButton_Click(null, new RoutedEventArgs());
                }),
                 new KeyGesture(Key.Escape));

            InputBindings.Add(keyEsc);

            this.Loaded += ThirdPageView_Loaded;
        }

        private void ThirdPageView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus must sit inside the control for its input bindings to fire.
            Focusable = true;
            Focus();
        }





        #region 公开 依赖属性

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty SecondTitleProperty = DependencyProperty.Register(
           "SecondTitle", typeof(string), typeof(ThirdPageView), new PropertyMetadata(""));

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
            // This path runs only without a DataContext or without a backBtn command; with both
            // present, Escape does nothing here.
            if (this.DataContext == null || backBtn.Command == null)
            {
                var view = GlobalContainer.Resolve<IRegionManager>().Regions["ThirdWorkRegion"].ActiveViews.OfType<UserControl>().FirstOrDefault();

                if (view != null && view.DataContext != null)
                {
                    var preVM = view.DataContext as IPreValidateExit;
                    // ValidateExit returning false from an IPreValidateExit view model cancels the
                    // close; any other view closes at once.
                    if (preVM != null && !preVM.ValidateExit())
                    {
                        return;
                    }
                }
                // 关闭当前页面
                Pos.Instance.ShellViewModel.CloseThridPage();
            }

        }
        #endregion
        /// <summary>
        /// Handled stops the left click from bubbling past the grid.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 忽略鼠标左键事件
            e.Handled = true;
        }
    }
}
