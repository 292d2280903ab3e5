/*
 * Holds what a message dialog shows (title, text, trimming, icon and button captions) and turns
 * button presses into a three-state result. Each of the three commands goes through Choose, which
 * records YesNoCancelResult and then closes the bound window via CloseWindow. Button visibility is
 * computed from ButtonType, so its setter raises change notices for both derived flags.
 */
using System.Windows;
using Prism.Commands;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.UI.ViewModel
{
    /// <summary>
    /// 消息对话框（MessageBoxWindow、MiveDorMessageBoxWindow）的视图模型
    /// </summary>
    public class MessageBoxViewModel : LibViewModelBase
    {
        private string _title;
        private string _message;
        private MessageBoxButton _buttonType = MessageBoxButton.OKCancel;
        private bool _warningMode;
        private bool _noButtonVisible = true;
        private TextTrimming _trimming = TextTrimming.None;
        private string _yesButtonContent = "确定";
        private string _noButtonContent = "取消";
        private MessageImageType _messageImageType = MessageImageType.None;

        public MessageBoxViewModel()
        {
            YesCommand = new DelegateCommand(() => Choose(true));
            NoCommand = new DelegateCommand(() => Choose(false));
            // Cancel yields null only for YesNoCancel; for every other ButtonType it behaves like
            // No. For example, with OKCancel, Cancel gives false. With YesNoCancel, Cancel gives
            // null, and CloseWindow(null) closes the window without a dialog result.
            CancelCommand = new DelegateCommand(() => Choose(ButtonType == MessageBoxButton.YesNoCancel ? null : false));
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// 按钮组合
        /// </summary>
        public MessageBoxButton ButtonType
        {
            get { return _buttonType; }
            set
            {
                // NoButtonVisible and CancelButtonVisible have no backing field that changes here,
                // so bindings refresh only because these notices are raised. They are skipped when
                // SetProperty reports that the value did not change.
                if (SetProperty(ref _buttonType, value))
                {
                    RaisePropertyChanged(nameof(NoButtonVisible));
                    RaisePropertyChanged(nameof(CancelButtonVisible));
                }
            }
        }

        /// <summary>
        /// 警示模式
        /// </summary>
        public bool WarningMode
        {
            get { return _warningMode; }
            set { SetProperty(ref _warningMode, value); }
        }

        /// <summary>
        /// 是否显示否（取消）按钮，只有确定按钮（OK）时不显示
        /// </summary>
        public bool NoButtonVisible
        {
            // Both conditions must hold, so setting the flag to true cannot show the button when
            // ButtonType is OK. For example, YesNo with the flag true shows it, while OK never
            // does.
            get { return _noButtonVisible && ButtonType != MessageBoxButton.OK; }
            set { SetProperty(ref _noButtonVisible, value); }
        }

        /// <summary>
        /// 是否显示取消按钮，只有 YesNoCancel 有第三个按钮
        /// </summary>
        public bool CancelButtonVisible
        {
            // This property is read-only and derived; its only change notice comes from the
            // ButtonType setter.
            get { return ButtonType == MessageBoxButton.YesNoCancel; }
        }

        /// <summary>
        /// 消息内容的截断方式
        /// </summary>
        public TextTrimming Trimming
        {
            get { return _trimming; }
            set { SetProperty(ref _trimming, value); }
        }

        /// <summary>
        /// 是（确定）按钮文字
        /// </summary>
        public string YesButtonContent
        {
            get { return _yesButtonContent; }
            set { SetProperty(ref _yesButtonContent, value); }
        }

        /// <summary>
        /// 否（取消）按钮文字
        /// </summary>
        public string NoButtonContent
        {
            get { return _noButtonContent; }
            set { SetProperty(ref _noButtonContent, value); }
        }

        /// <summary>
        /// 消息图标
        /// </summary>
        public MessageImageType MessageImageType
        {
            get { return _messageImageType; }
            set { SetProperty(ref _messageImageType, value); }
        }

        /// <summary>
        /// 选择结果：是 true，否 false，取消（YesNoCancel）或直接关闭 null
        /// </summary>
        public bool? YesNoCancelResult { get; private set; }

        public DelegateCommand YesCommand { get; }

        public DelegateCommand NoCommand { get; }

        public DelegateCommand CancelCommand { get; }

        private void Choose(bool? result)
        {
            // The result is stored before closing, so it is already set by the time the window
            // closes.
            YesNoCancelResult = result;
            CloseWindow(result);
        }
    }
}
