/*
 * Extends Prism's BindableBase with overridable hooks that have empty or permissive defaults:
 * InitData does nothing, ValidateClosing allows closing, and OnConfirming does nothing. Derived
 * view models end a dialog through CloseWindow or its OK/cancel shortcuts. These record the result
 * in DialogResult and then close whichever open window has this instance as its DataContext.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Prism.Mvvm;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.UI.ViewModel
{
    /// <summary>
    /// 视图模型基类：属性通知、加载数据、关闭窗口
    /// </summary>
    public abstract class LibViewModelBase : BindableBase
    {
        private bool? _dialogResult;

        /// <summary>
        /// 是否处于设计器中
        /// </summary>
        public bool IsInDesignMode
        {
            // A throwaway DependencyObject is used so the check needs no element from a view and
            // can run in a constructor.
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        /// <summary>
        /// 窗口的关闭结果，CloseWindow 时设置
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set { SetProperty(ref _dialogResult, value); }
        }

        /// <summary>
        /// 加载数据，视图加载时调用（XWindow 需 AutoInitDataOnLoaded，XUserControl 默认调用）
        /// </summary>
        public virtual void InitData()
        {
        }

        /// <summary>
        /// 窗口关闭前的验证，返回 false 取消关闭
        /// </summary>
        public virtual bool ValidateClosing()
        {
            return true;
        }

        /// <summary>
        /// 确认前的处理
        /// </summary>
        protected virtual void OnConfirming()
        {
        }

        /// <summary>
        /// 以属性表达式通知属性改变，如 RaisePropertyChanged(() => Name)
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a plain member-access body yields a name. Any other body, such as a conversion,
            // gives null, and listeners conventionally read a null name as "all properties
            // changed".
            var member = propertyExpression.Body as MemberExpression;
            RaisePropertyChanged(member?.Member.Name);
        }

        /// <summary>
        /// 关闭以本对象为 DataContext 的窗口。有结果时作为窗口的 DialogResult，没有结果时直接关闭
        /// </summary>
        protected void CloseWindow(bool? dialogResult)
        {
            // The result is stored before the window lookup, so it is kept even when no window is
            // found, for example when Application.Current is null or no window has this object as
            // its DataContext.
            DialogResult = dialogResult;
            // Windows are matched by reference, so a different view model that merely compares
            // equal never closes this window. If several windows match, the first one wins.
            var window = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, this));
            if (window == null)
            {
                return;
            }

            if (dialogResult.HasValue)
            {
                // A true or false result goes through WindowCloser.SetDialogResult. A null result
                // skips it and closes the window directly.
                WindowCloser.SetDialogResult(window, dialogResult);
            }
            else
            {
                window.Close();
            }
        }

        /// <summary>
        /// 确定并关闭窗口
        /// </summary>
        protected void CloseWindowOk()
        {
            CloseWindow(true);
        }

        /// <summary>
        /// 取消并关闭窗口
        /// </summary>
        protected void CloseWindowCancelled()
        {
            CloseWindow(false);
        }
    }
}
