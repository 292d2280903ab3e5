/*
 * Shows a single-button tip and reports dismissal through SelectedResultAction with a flag plus
 * the caller's parent and content. The OK button and Enter send true, and Escape sends false. As
 * in the confirm-and-cancel tip, focus is moved onto txtFocus through the dispatcher after
 * loading, and the key handler exists only while txtFocus has focus. TipContent raises
 * PropertyChanged directly, while parent and content go through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// OkTipView.xaml 的交互逻辑
    /// </summary>
    public partial class OkTipView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// If this is null, the button and keys have no effect; the bool lets the caller tell Enter
        /// or OK (true) from Escape (false).
        /// </summary>
        public Action<bool, FrameworkElement, object> SelectedResultAction;

        public OkTipView()
        {
            InitializeComponent();
            this.Loaded += OkCancleTipView_Loaded;
            txtFocus.GotFocus += TxtFocus_GotFocus;
            txtFocus.LostFocus += TxtFocus_LostFocus;
        }

        private void TxtFocus_LostFocus(object sender, RoutedEventArgs e)
        {
            // Removing the handler when focus leaves pairs with the subscription on focus gain, so
            // keystrokes are intercepted only while txtFocus is focused.
            txtFocus.PreviewKeyDown -= txtFocus_PreviewKeyUp;
        }

        private void TxtFocus_GotFocus(object sender, RoutedEventArgs e)
        {
            txtFocus.PreviewKeyDown += txtFocus_PreviewKeyUp;
        }

        private void OkCancleTipView_Loaded(object sender, RoutedEventArgs e)
        {
            //强行焦点给txtFocus，目的在于对方点击单窗体后，焦点由窗体过渡反而跳跃到ok按钮上
            System.Threading.Thread.Sleep(10);
            // Deferred through the dispatcher so focus is set once the Loaded handling has
            // completed.
            this.Dispatcher.BeginInvoke(new Action(() => {
                txtFocus.Focus();
            }));
        }

        private FrameworkElement _parent;
        public FrameworkElement parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // The same reference or an equal value skips both the assignment and the change
                // notification.
                if (object.Equals(_parent, value))
                {
                    return;
                }

                _parent = value;
                OnPropertyChanged(nameof(parent));
            }
        }

        private object _content;
        public object content
        {
            get
            {
                return _content;
            }
            set
            {
                if (object.Equals(_content, value))
                {
                    return;
                }

                _content = value;
                OnPropertyChanged(nameof(content));
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedResultAction?.Invoke(true, parent,content);
        }

        private void txtFocus_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Handles PreviewKeyDown; marking each key handled keeps typed text out of txtFocus,
            // even for keys that trigger nothing.
            e.Handled = true;
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                SelectedResultAction?.Invoke(false, parent, content);
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                SelectedResultAction?.Invoke(true, parent, content);
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private string _tipContent;
        public string TipContent
        {
            get
            {
                return _tipContent;
            }
            set
            {
                // Ordinal, case-sensitive match, so text differing only in letter case still
                // counts as a change.
                if (string.Equals(_tipContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tipContent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TipContent)));
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name when no argument is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
        #endregion


    }
}
