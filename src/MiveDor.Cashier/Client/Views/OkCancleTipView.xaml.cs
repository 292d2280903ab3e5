/*
 * Shows a confirmation tip and reports the user's answer through SelectedResultAction as a flag
 * plus the parent and content the caller assigned. The OK button and Enter send true, while the
 * cancel button, Escape and the subtitle bar's close command send false. After loading, focus is
 * pushed onto txtFocus through the dispatcher, and the key handler is attached only while txtFocus
 * holds focus. The properties raise PropertyChanged only when their value really changes.
 */
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// OkCancleTipView.xaml 的交互逻辑
    /// </summary>
    public partial class OkCancleTipView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives true to confirm or false to cancel, along with the current parent and content;
        /// if it is left unset, clicks and keys are ignored.
        /// </summary>
        public Action<bool, FrameworkElement, object> SelectedResultAction;

        private string _tipContent;
        public string TipContent
        {
            get
            {
                return _tipContent;
            }
            set
            {
                // Ordinal comparison, so two nulls or identical text raise no notification.
                if (string.Equals(_tipContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tipContent = value;
                OnPropertyChanged(nameof(TipContent));
            }
        }
        public OkCancleTipView()
        {
            InitializeComponent();
            this.Loaded += OkCancleTipView_Loaded;
            txtFocus.GotFocus += TxtFocus_GotFocus;
            txtFocus.LostFocus += TxtFocus_LostFocus;
            this.subTitle.SubTitleBarCloseCommand = new DelegateCommand(() =>
            {
                // Closing from the subtitle bar is treated exactly like cancel.
                SelectedResultAction?.Invoke(false, parent, content);
            });
        }

        private void TxtFocus_LostFocus(object sender, RoutedEventArgs e)
        {
            txtFocus.PreviewKeyDown -= txtFocus_PreviewKeyUp;
        }

        private void TxtFocus_GotFocus(object sender, RoutedEventArgs e)
        {
            // Subscribing on focus gain and unsubscribing on focus loss means Enter and Escape act
            // only while txtFocus is focused.
            txtFocus.PreviewKeyDown += txtFocus_PreviewKeyUp;
        }

        private void OkCancleTipView_Loaded(object sender, RoutedEventArgs e)
        {
            //强行焦点给txtFocus，目的在于对方点击单窗体后，焦点由窗体过渡反而跳跃到ok按钮上
            System.Threading.Thread.Sleep(10);
            // Focus is queued on the dispatcher so it is set after the Loaded handling finishes
            // instead of during it.
            this.Dispatcher.BeginInvoke(new Action(()=> {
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
            // parent and content are read at click time, so the latest values assigned before the
            // click are the ones reported.
            SelectedResultAction?.Invoke(true, parent, content);
        }

        private void cancleButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedResultAction?.Invoke(false, parent, content);
        }

        private void txtFocus_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Runs on PreviewKeyDown; every key is marked handled, so txtFocus takes no text and
            // keys other than Escape and Return have no effect.
            e.Handled = true;
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                SelectedResultAction?.Invoke(false, parent, content);
            }
            else if(e.Key == System.Windows.Input.Key.Return)
            {
                SelectedResultAction?.Invoke(true, parent, content);
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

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
