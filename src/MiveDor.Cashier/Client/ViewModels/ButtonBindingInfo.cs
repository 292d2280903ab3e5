/*
 * Holds the bindable state of one operation button: its sort position, label, shortcut text,
 * operation type, command, badge count and hang-order count. Each setter compares the incoming
 * value with the stored field and, only when they differ, stores it and raises PropertyChanged
 * with that property's name, so bound views refresh only on real changes. No property reads
 * another, so they can be set in any order.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 用于绑定的操作按钮信息
    /// </summary>
    public class ButtonBindingInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Until set, the backing fields hold 0, null or the enum's zero value, and reading them
        /// raises no event.
        /// </summary>
        private int _sort;
        private string? _content;
        private string? _shortcutKey;
        private OperationMenus _operationType;
        private ICommand? _command;
        private int _badge;
        private int _hangOrderCount;

        /// <summary>
        /// 按钮的排序
        /// </summary>
        public int Sort
        {
            get => _sort;
            set
            {
                if (_sort == value)
                {
                    return;
                }
                _sort = value;
                OnPropertyChanged(nameof(Sort));
            }
        }

        /// <summary>
        /// 按钮的内容
        /// </summary>
        public string? Content
        {
            get => _content;
            set
            {
                // Ordinal comparison, so "Pay" to "pay" counts as a change and raises the event,
                // while null over null does not.
                if (string.Equals(_content, value, StringComparison.Ordinal))
                {
                    return;
                }
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        public string? ShortcutKey
        {
            get => _shortcutKey;
            set
            {
                if (string.Equals(_shortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }
                _shortcutKey = value;
                OnPropertyChanged(nameof(ShortcutKey));
            }
        }

        /// <summary>
        /// 按钮的操作类型
        /// </summary>
        public OperationMenus OperationType
        {
            get => _operationType;
            set
            {
                if (_operationType == value)
                {
                    return;
                }
                _operationType = value;
                OnPropertyChanged(nameof(OperationType));
            }
        }

        /// <summary>
        /// 按钮命令
        /// </summary>
        public ICommand? Command
        {
            get => _command;
            set
            {
                // Static object.Equals: the same command instance, or null over null, raises
                // nothing; a different instance raises the event unless its type overrides Equals
                // to match.
                if (Equals(_command, value))
                {
                    return;
                }
                _command = value;
                OnPropertyChanged(nameof(Command));
            }
        }

        /// <summary>
        /// 徽标数量
        /// </summary>
        public int Badge
        {
            get => _badge;
            set
            {
                if (_badge == value)
                {
                    return;
                }
                _badge = value;
                OnPropertyChanged(nameof(Badge));
            }
        }

        /// <summary>
        /// 挂单数量
        /// </summary>
        public int HangOrderCount
        {
            get => _hangOrderCount;
            set
            {
                // Same guard as the other setters, written in the inverted form.
                if (_hangOrderCount != value)
                {
                    _hangOrderCount = value;
                    OnPropertyChanged(nameof(HangOrderCount));
                }
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Callers here pass nameof explicitly, so CallerMemberName only supplies the name when the
        /// argument is omitted.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // With no subscribers nothing is raised, but the setter has already stored the new
            // value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
