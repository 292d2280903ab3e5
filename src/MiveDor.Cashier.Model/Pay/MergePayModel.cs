/*
 * View model for one row of a combined-payment list. It pairs an editable amount string with the
 * payment mode, option, member details and commands that the row's control binds to. Each property
 * setter stores a new value and raises PropertyChanged only when the value differs, passing a
 * shared args object from ProductDisplayFiled. Amount is the only guarded property: an optional
 * validator can reject a new value, and an accepted change also runs the AmountChanged callback.
 * LostFocus forwards to the LostFocusChanged callback, so whoever owns the row supplies both
 * callbacks and the validator.
 */
using Prism.Commands;
using System;
using MiveDor.Cashier.Model.Enums;
using System.Windows.Input;
using System.ComponentModel;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 合并支付模型（显示支付方式控件使用）
    /// </summary>
    public class MergePayModel : INotifyPropertyChanged
    {
        #region ********************************************************

        /// <summary>
        /// Each field holds a single callback, and either may be null. Assigning the property
        /// replaces the previous delegate instead of combining with it.
        /// </summary>
        Action amountChanged;
        Action lostFocusChanged;

        /// <summary>
        /// 支付金额发生改变时
        /// </summary>
        public Action AmountChanged
        {
            get { return amountChanged; }
            set
            {
                // Delegate inequality compares the target and the method, so assigning the same
                // handler again raises no notification.
                if (amountChanged != value)
                {
                    amountChanged = value;
                    OnPropertyChanged(ProductDisplayFiled.AmountChanged);
                }

            }
        }

        /// <summary>
        /// 输入框失去焦点
        /// </summary>
        public Action LostFocusChanged
        {
            get { return lostFocusChanged; }
            set
            {
                if (lostFocusChanged != value)
                {
                    lostFocusChanged = value;
                    OnPropertyChanged(ProductDisplayFiled.LostFocusChanged);
                }

            }
        }


        /// <summary>
        /// 可写入时的验证函数(参数是string（新修改的值）和当前MergePayModel的实例对象)
        /// </summary>
        public Func<string, MergePayModel, bool> IsWriteAllowFunc;

        string title;
        string pmSign;
        bool isMember;
        decimal memberBalance;

        /// <summary>
        /// 会员余额
        /// </summary>
        public decimal MemberBalance
        {
            get
            {
                return this.memberBalance;
            }
            set
            {
                if (this.memberBalance != value)
                {
                    this.memberBalance = value;
                    OnPropertyChanged(ProductDisplayFiled.MemberBalance);
                }
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            { 
                if(this.title != value)
                {
                    this.title = value;
                    OnPropertyChanged(ProductDisplayFiled.Title);
                }
            }
        }

        public string Pmsign
        {
            get { return pmSign; }
            set
            {
                if (pmSign == value) return;
                pmSign = value;
                OnPropertyChanged(ProductDisplayFiled.Pmsign);
            }
        }

        public bool IsMember
        {
            get { return isMember; }
            set
            {
                if (isMember == value) return;
                isMember = value;
                OnPropertyChanged(ProductDisplayFiled.IsMember);
            }
        }


        /// <summary>
        /// 属性变换事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Holds the raw text of the input box; this class never parses it into a number.
        /// </summary>
        string _amount;
        /// <summary>
        /// 金额
        /// </summary>
        public string Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                // An equal value returns before the validator runs, so setting the current text
                // again never calls IsWriteAllowFunc.
                if (_amount == value)
                    return;
                // The validator receives the proposed text and this row, so it can check the text
                // against other state such as MemberBalance. When it returns false, the old text
                // stays and no event or callback fires. Example: with Amount "50", a validator
                // that rejects "80" leaves Amount at "50" and raises nothing.
                if (IsWriteAllowFunc != null)
                {
                    if (!IsWriteAllowFunc(value, this))
                        return;
                }

                if (_amount != value)
                {
                    // The order matters to listeners. The field is updated first, then
                    // PropertyChanged fires twice (once with the shared ProductDisplayFiled args
                    // and once with args built from nameof(Amount)). AmountChanged runs last, so
                    // the callback reads the new Amount.
                    _amount = value;
                    OnPropertyChanged(ProductDisplayFiled.Amount);
                    PropertyChanged?.Invoke(this,new System.ComponentModel.PropertyChangedEventArgs(nameof(Amount)));
                    this.AmountChanged?.Invoke();
                }
            }
        }
        #endregion
        MiveDorPaymentMethod payType;
        public MiveDorPaymentMethod PayType
        {
            get { return payType; }
            set
            {
                if (payType == value) return;
                payType = value;
                OnPropertyChanged(ProductDisplayFiled.PayType);
            }
        }
        /// <summary>
        /// 会员查询指令，查看会员详情时用
        /// </summary>
        ICommand memberDetailCmd;
        public ICommand MemberDetailCmd
        {
            get { return memberDetailCmd; }
            set
            {
                if (memberDetailCmd == value) return;
                memberDetailCmd = value;
                OnPropertyChanged(ProductDisplayFiled.MemberDetailCmd);
            }
        }


        /// <summary>
        /// 支付方式
        /// </summary>
        MiveDorPosPayMode posPayMode;
        public MiveDorPosPayMode PosPayMode
        {
            get { return posPayMode; }
            set
            {
                // object.Equals accepts null on either side and defers to the type's own Equals
                // when both values are set; the later setters compare commands, options and
                // members the same way.
                if (object.Equals(posPayMode, value))
                    return;
                posPayMode = value;
                OnPropertyChanged(ProductDisplayFiled.PosPayMode);
            }
        }
         

        private DelegateCommand<object> deleteItemCmd;
        /// <summary>
        /// 点击删除
        /// </summary>
        public DelegateCommand<object> DeleteItemCmd
        {
            get { return deleteItemCmd; }
            set
            {
                if (object.Equals(deleteItemCmd, value))
                    return;
                deleteItemCmd = value;
                OnPropertyChanged(ProductDisplayFiled.DeleteItemCmd);
            }
        }
        /// <summary>
        /// 支付选项
        /// </summary>
        private PaymentOption paymentOption;
        public PaymentOption PaymentOption
        {
            get { return paymentOption; }
            set
            {
                if (Equals(paymentOption, value))
                    return;
                paymentOption = value;
                OnPropertyChanged(ProductDisplayFiled.PaymentOption);
            }
        }
         
 
        /// <summary>
        /// 会员实体
        /// </summary>
        QueryMemberModel memberInfo;
        public QueryMemberModel MemberInfo
        {
            get { return memberInfo; }
            set
            {
                if (object.Equals(memberInfo, value))
                    return;
                memberInfo = value;
                OnPropertyChanged(ProductDisplayFiled.MemberInfo);
            }
        }

        bool isSelect;

        /// <summary>
        /// 是否选中标志
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                if (isSelect != value)
                {
                    isSelect = value;
                    OnPropertyChanged(ProductDisplayFiled.IsSelect);
                }
         
            }
        }

        /// <summary>
        /// Lets the view report that the input lost focus without knowing the handler; does nothing
        /// while LostFocusChanged is null.
        /// </summary>
        public void LostFocus()
        {
            this.LostFocusChanged?.Invoke();
        }

        /// <summary>
        /// Takes prebuilt args instead of a property name, so setters pass ProductDisplayFiled
        /// instances directly; nothing is raised when there are no subscribers.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
