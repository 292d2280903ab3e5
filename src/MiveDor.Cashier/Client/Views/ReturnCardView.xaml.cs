/*
 * A user control that asks for a password and passes it to the callback supplied at construction.
 * Focus goes to the password box on load. Enter in that box and the button click both send (true,
 * entered text), so no path here reports false. Each key press or click calls the callback again.
 * Title is a dependency property, so the host can bind or style it.
 */
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ReturnCardView.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnCardView : UserControl
    {
        /// <summary>
        /// 回调方法
        /// </summary>
        private Action<bool, string> RefundCardCallBack;
        public ReturnCardView(Action<bool,string> RefundCardCallBack)
        {
            InitializeComponent();
            this.RefundCardCallBack = RefundCardCallBack;
            Loaded += ReturnCardView_Loaded;
        }

        private void ReturnCardView_Loaded(object sender, RoutedEventArgs e)
        {
            pwd.Focus();
        }

        private void pwd_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter)
            {
                  // Enter sends the text as typed, empty or not, with no check here.
                  RefundCardCallBack.Invoke(true, pwd.Text);
            }
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            RefundCardCallBack.Invoke(true, pwd.Text);
        }

        /// <summary>
        /// Backed by TitleProperty so bindings and styles can set it; the value is an empty string
        /// until assigned.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ReturnCardView), new PropertyMetadata(string.Empty));

    }
}
