/*
 * Describes one selectable payment button: its text, tag, visibility, commands, shortcut key,
 * payment method, and whether it is checked or an online payment. It uses Prism's BindableBase in
 * two ways. Most setters assign the field themselves and raise PropertyChanged with a
 * ProductDisplayFiled args object. IsChecked and IsOnlinePay go through SetProperty, which raises
 * with the calling property's name. Every setter skips equal values, so assigning the current
 * value again never notifies.
 */
using Prism.Mvvm;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    ///  支付方式数据
    /// </summary>
    public class PaymentOption : BindableBase
    {
        string content;
        int tag;
        bool isVisible;
        ICommand command;
        ICommand cancelCommand;
        object commandParameter;

        public string Content
        {
            get { return content; }
            set
            {
                if (content == value) return;
                content = value;
                OnPropertyChanged(ProductDisplayFiled.Content);
            }
        }

        public int Tag
        {
            get { return tag; }
            set
            {
                if (tag == value) return;
                tag = value;
                OnPropertyChanged(ProductDisplayFiled.Tag);
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value) return;
                isVisible = value;
                OnPropertyChanged(ProductDisplayFiled.IsVisible);
            }
        }

        public System.Windows.Input.ICommand Command
        {
            get { return command; }
            set
            {
                // For ICommand, == is reference equality, so only a different command instance
                // stores and notifies; CancelCommand below behaves the same way.
                if (command == value) return;
                command = value;
                OnPropertyChanged(ProductDisplayFiled.Command);
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get { return cancelCommand; }
            set
            {
                if (cancelCommand == value) return;
                cancelCommand = value;
                OnPropertyChanged(ProductDisplayFiled.CancelCommand);
            }
        }

        public object CommandParameter
        {
            get { return commandParameter; }
            set
            {
                // object.Equals compares boxed values by content. If the parameter holds a boxed 3
                // and a newly boxed 3 is assigned, nothing is raised, whereas == would see two
                // different references.
                if (object.Equals(commandParameter, value)) return;
                commandParameter = value;
                OnPropertyChanged(ProductDisplayFiled.CommandParameter);
            }
        }

        bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                // SetProperty checks equality again, then assigns the field and raises
                // PropertyChanged named IsChecked through its caller-name parameter, not through a
                // ProductDisplayFiled args object.
                SetProperty(ref isChecked, value);
            }
        }
        MiveDorPaymentMethod paymentMethod;
        public MiveDorPaymentMethod PaymentMethod
        {
            get { return paymentMethod; }
            set
            {
                if (paymentMethod == value) return;
                paymentMethod = value;
                OnPropertyChanged(ProductDisplayFiled.PaymentMethod);
            }
        }

        /// <summary>
        /// 快捷支付键
        /// </summary>
        string shortcutKey;
        /// <summary>
        /// 快捷支付键
        /// </summary>
        public string ShortcutKey
        {
            get { return shortcutKey; }
            set
            {
                if (shortcutKey == value) return;
                shortcutKey = value;
                OnPropertyChanged(ProductDisplayFiled.ShortcutKey);
            }
        }

        bool _isOnlinePay;

        /// <summary>
        ///是否是在线支付
        /// </summary>
        public bool IsOnlinePay
        {
            get { return _isOnlinePay; }
            set
            {
                if (_isOnlinePay == value) return;
                // Notifies under the name IsOnlinePay via SetProperty, the same way as IsChecked.
                SetProperty(ref _isOnlinePay, value);
            }
        }

    }
}
