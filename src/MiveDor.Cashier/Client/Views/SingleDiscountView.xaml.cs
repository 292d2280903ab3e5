/*
 * A user control that takes a single discount value typed into the modifiedPrice box and applies
 * it through OrderViewModel after checking it against the maximum single discount allowed for
 * Accreditor. Enter, pressed in the box or anywhere in the control, runs the check-and-apply path.
 * On success it closes the sub content. Escape, or the title bar close command installed on load,
 * publishes UnLoadSubContentEvent instead.
 */
using HandyControl.Controls;
using Mapster;
using Prism.Commands;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Client.Views {
    /// <summary>
    /// SingleDiscountView.xaml 的交互逻辑
    /// </summary>
    public partial class SingleDiscountView : UserControl, INotifyPropertyChanged {
        private decimal curAmount;
        private PosWorker accreditor;

        public event PropertyChangedEventHandler PropertyChanged;

        public decimal CurAmount {
            get {
                return curAmount;
            }

            set {
                // Setting an equal value returns early, so PropertyChanged fires only on a real
                // change; Accreditor's setter does the same with object.Equals.
                if (decimal.Equals(curAmount, value)) {
                    return;
                }

                curAmount = value;
                OnPropertyChanged();
            }
        }
        public PosWorker Accreditor {
            get {
                return accreditor;
            }

            set {
                if (object.Equals(accreditor, value)) {
                    return;
                }

                accreditor = value;
                OnPropertyChanged();
            }
        }

        public SingleDiscountView() {
            InitializeComponent();
            this.KeyDown += SingleDiscountView_KeyDown;
            this.Loaded += SingleDiscountView_Loaded;
        }

        private void SingleDiscountView_Loaded(object sender, RoutedEventArgs e) {
            // Only a MainWindowViewModel data context gets its SubTitleBarCloseCommand replaced;
            // any other data context leaves the command untouched.
            var vm = DataContext as MainWindowViewModel;
            if (vm != null) {
                vm.SubTitleBarCloseCommand = new DelegateCommand(() => {
                    GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
                });
            }
            // The box is cleared on every load, so a reopened view starts with no discount typed
            // in.
            modifiedPrice.Text = "";
        }

        private void ModifyDiscount() {
            var modifiedStr = modifiedPrice.Text.Trim();
            // Parsing happens before the empty check, but an empty trimmed string still returns
            // before the parsed value is used.
            decimal value = modifiedStr.ToDecimal(0);
            if (string.IsNullOrEmpty(modifiedStr)) {
                Toast.Show("折扣值输入为空,请确认!", System.Windows.MessageBoxImage.None);
                return;
            }

            var maxDiscount = AuthorityManager.Instance.GetMaxSingleDiscount(Accreditor);
            // Values below the limit are rejected; with a limit of 80, an input of 70 shows a
            // toast and returns, while 80 or 85 passes on.
            if (value < maxDiscount) {
                Toast.Show($"折扣不能低于最大折扣{maxDiscount}%", System.Windows.MessageBoxImage.None);
                return;
            }
            OrderViewModel.Instance.ManualChangeItemDiscount(value, Accreditor);

            Pos.Instance.ShellViewModel.CloseSubContent();
        }

        private void SingleDiscountView_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                ModifyDiscount();
            }
        }

        private void KeyBoard_PreviewTextInput(object sender, TextCompositionEventArgs e) {

        }

        private void modifiedPrice_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
                // Marking Escape and Enter handled keeps the bubbling KeyDown from reaching
                // SingleDiscountView_KeyDown, so Enter does not apply the discount twice.
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter) {
                ModifyDiscount();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs) {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
