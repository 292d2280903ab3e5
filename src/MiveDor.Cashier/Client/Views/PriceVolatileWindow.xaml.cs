/*
 * Collects a price typed in for a product sold at a variable price, plus a weight or count when
 * the product needs one, and reports the result through the Action callback. Init must run first.
 * It stores the product, takes PayMentViewModel from the container and prefills the price from the
 * last recorded price for the spec or from the product's sale price. It also sets up the quantity
 * input for weighed, counted or spec-weighed items. Confirming by the on-screen keyboard's Enter
 * or the Return key validates the inputs, fills VolatileSalePrice and VolatileQuantity, records a
 * changed price and invokes Action with this view; closing invokes Action with null. Scale
 * readings come from PayMentViewModel, and typed weights are shown converted into the product's
 * unit when the scale unit differs.
 */
using NLog;
using Prism.Commands;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Common.Toast;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PriceVolatileView.xaml 的交互逻辑
    /// </summary>
    public partial class PriceVolatileView : UserControl, INotifyPropertyChanged
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resolved in Init and null until then; supplies the scale's status and net weight for the
        /// prefill and for the re-weigh button.
        /// </summary>
        private ViewModels.PayMentViewModel payMentViewModel;

        /// <summary>
        /// Set by Init and read by ConfirmVolatilePrice; a caller reaches the product through the
        /// view handed to Action.
        /// </summary>
        public PosProductModelDto _product;
        
        /// <summary>
        /// Both read the shared OrderViewModel instance on every access, so they reflect the member
        /// logged in at that moment, not at Init time.
        /// </summary>
        private bool IsMemberLogin => ViewModels.OrderViewModel.Instance.IsLoginInMember;
        private QueryMemberModel Member => ViewModels.OrderViewModel.Instance.CurMemberInfo;

        private decimal volatileSalePrice;
        private decimal volatileVipPrice;
        private decimal volatileQuantity;
        private bool canDecimal;
        private decimal quantityMax;
        private string placeholder;
        private string realWeight;
        private string realUnit;
        private Visibility realWeightVisibility;
        /// <summary>
        /// Action 1. cancel  2.return
        /// </summary>
        public Action<PriceVolatileView> Action;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Written only by ConfirmVolatilePrice just before Action is invoked, so a caller reads it
        /// inside the Action callback; price text that does not parse ends up as 0.
        /// </summary>
        public decimal VolatileSalePrice
        {
            get { return volatileSalePrice; }
            private set
            {
                if (decimal.Equals(volatileSalePrice, value)) return;
                volatileSalePrice = value;
                OnPropertyChanged();
            }
        }

        public decimal VolatileVipPrice
        {
            get { return volatileVipPrice; }
            private set
            {
                if (decimal.Equals(volatileVipPrice, value)) return;
                volatileVipPrice = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by ConfirmVolatilePrice to the typed weight or count for weighed, counted and
        /// spec-weighed items, and to 1 for all others.
        /// </summary>
        public decimal VolatileQuantity
        {
            get { return volatileQuantity; }
            private set
            {
                if (decimal.Equals(volatileQuantity, value)) return;
                volatileQuantity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CanDecimal, QuantityMax and Placeholder are set by Init from the product kind: ShareData
        /// weight limits for weighed items, and ShareData.QuantityDecimalMax with decimals always
        /// allowed for counted items.
        /// </summary>
        public bool CanDecimal
        {
            get { return canDecimal; }
            set
            {
                if (canDecimal == value) return;
                canDecimal = value;
                OnPropertyChanged();
            }
        }

        public decimal QuantityMax
        {
            get { return quantityMax; }
            set
            {
                if (decimal.Equals(quantityMax, value)) return;
                quantityMax = value;
                OnPropertyChanged();
            }
        }

        public string Placeholder
        {
            get { return placeholder; }
            set
            {
                if (string.Equals(placeholder, value, StringComparison.Ordinal)) return;
                placeholder = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// RealWeight and RealWeightVisibility show the typed weight converted into RealUnit, the
        /// product's unit; only UnitConvert fills RealWeight.
        /// </summary>
        public string RealWeight
        {
            get { return realWeight; }
            set
            {
                if (string.Equals(realWeight, value, StringComparison.Ordinal)) return;
                realWeight = value;
                OnPropertyChanged();
            }
        }

        public string RealUnit
        {
            get { return realUnit; }
            set
            {
                if (string.Equals(realUnit, value, StringComparison.Ordinal)) return;
                realUnit = value;
                OnPropertyChanged();
            }
        }

        public Visibility RealWeightVisibility
        {
            get { return realWeightVisibility; }
            set
            {
                if (realWeightVisibility == value) return;
                realWeightVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds confirmed prices by spec id; Init reads from it to prefill and
        /// ConfirmVolatilePrice writes to it.
        /// </summary>
        private readonly VolatilePricer _volatilePricer = new VolatilePricer();
        /// <summary>
        /// 是否需要转换单位，判断条件：1，称重商品，2，秤单位和当前商品单位不一致就需要
        /// </summary>
        private bool needConvertUnit;

        public PriceVolatileView()
        {
            InitializeComponent();
        }

        public void Init(PosProductModelDto product)
        {
            _product = product;

            payMentViewModel = GlobalContainer.Resolve<PayMentViewModel>();

            //显示称重的单位
            RealUnit = _product.puName;

            // Compares the configured scale unit with the product unit as an ordinal string; only
            // products with weightWay 1 can qualify.
            needConvertUnit = product.weightWay == 1 && GlobalObject.SaleConfig.WeighUnitType != RealUnit;
            // Stays hidden until UnitConvert has a converted weight to show.
            RealWeightVisibility = Visibility.Collapsed;

            // A recorded price for this spec takes precedence over the product's sale price.
            var salePrice = _volatilePricer.GetSalePrice(product.specId) ?? product.salePrice;

            // Assigned before the TextChanged handler is attached at the end of Init, so this
            // prefill does not run the handler.
            volatitlePriceTxt.Text = salePrice.ToString();

            var status = payMentViewModel.weightStatus;
            // Prefills only from a stable, positive reading and only for weighed products;
            // otherwise the field is cleared. The "0.###" format keeps at most three decimals, so
            // 1.23456 shows as 1.235 and 2.500 as 2.5.
            if (status == WeightStatus.Stable && payMentViewModel.NetWeight > 0 && product.weightWay == 1)
            {
                txtWeight.Text = payMentViewModel.NetWeight.ToString("0.###");

            }
            else
            {
                txtWeight.Text = null;
            }

            txtTitle.Text = product.name;

            // Spec products (ptype 2) with slaveProductType "11" get the same weight input as
            // weighed single items; other spec types leave the weight grid as the XAML defines it.
            if (product.ptype == 2)
            {
                //清单按规格重量计费
                if (product.slaveProductType == "11")
                {
                    gridWeight.Visibility = Visibility.Visible;
                    txtNumTitle.Text = "商品重量";
                    btnReWeigh.Visibility = Visibility.Visible;
                    QuantityMax = ShareData.WeightMax;
                    CanDecimal = ShareData.WeightCanDecimal;
                    txtUnitName.Text = GlobalObject.SaleConfig.WeighUnitType;
                    Placeholder = "请输入商品重量";
                }
            }
            else
            {
                //计数方式的单品
                if (product.weightWay == (int)ProductWeighFlagEnums.NoWeigh)
                {
                    //不称重
                    gridWeight.Visibility = Visibility.Collapsed;
                }
                else
                {
                    //称重单品
                    gridWeight.Visibility = Visibility.Visible;
                    if (product.weightWay == (int)ProductWeighFlagEnums.Weigh)
                    {
                        //称重单品
                        txtNumTitle.Text = "商品重量";
                        btnReWeigh.Visibility = Visibility.Visible;
                        QuantityMax = ShareData.WeightMax;
                        CanDecimal = ShareData.WeightCanDecimal;
                        txtUnitName.Text = GlobalObject.SaleConfig.WeighUnitType;
                        Placeholder = "请输入商品重量";
                    }
                    else
                    {
                        //计数的单品
                        txtNumTitle.Text = "商品数量";
                        btnReWeigh.Visibility = Visibility.Collapsed;
                        // Counted items use the quantity limit, always accept decimals and show
                        // the product's own unit.
                        QuantityMax = ShareData.QuantityDecimalMax;
                        CanDecimal = true;
                        txtUnitName.Text = product.puName;
                        Placeholder = "请输入，允许有小数点";
                    }
                }
            }

            volatitlePriceTxt.TextChanged += VolatitlePriceTxt_TextChanged;

            // The on-screen keyboard's Enter confirms through the same path as the Return key
            // handlers.
            keyBoard.EnterCommand = new DelegateCommand(ConfirmVolatilePrice);


            // Deferred to the Render pass so that focus and select-all apply once the box is
            // displayed; typing then replaces the prefilled price.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new System.Action(() =>
            {
                volatitlePriceTxt.Focus();
                volatitlePriceTxt.SelectAll();
            }));

            // Run when an input exceeds its limit; the weight message uses QuantityMax, which Init
            // has just set for the product kind.
            volatitlePriceTxt.OverMaxAction = () =>
            {
                Toast.Show($"单价最大支持【{ShareData.PriceMax}】");
            };
            txtWeight.OverMaxAction = () =>
            {
                Toast.Show($"重量最大支持【{QuantityMax}】");
            };
        }

        private void VolatitleVipPriceTxt_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void VolatitleVipPriceTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void VolatitlePriceTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            SyncMemberVolatilePriceOnDemaind();
        }

        /// <summary>
        /// Each failed check throws a ServiceException carrying the message to show, and in that
        /// case nothing is set, recorded or invoked.
        /// </summary>
        private void ConfirmVolatilePrice()
        {
            if (string.IsNullOrWhiteSpace(volatitlePriceTxt.Text))
            {
                throw new ServiceException("请输入时价");
            }

            //称重或计数的时价商品，需要填写重量或数量
            if (_product.weightWay != (int)ProductWeighFlagEnums.NoWeigh)
            {
                // A weight or count of zero or below counts as missing; the message depends on
                // whether the item is weighed or counted.
                if (string.IsNullOrWhiteSpace(txtWeight.Text) || decimal.Parse(txtWeight.Text) <= 0)
                {
                    if (_product.weightWay == (int)ProductWeighFlagEnums.Weigh)
                    {
                        throw new ServiceException("请输入重量");
                    }
                    else
                    {
                        throw new ServiceException("请输入数量");
                    }
                }
            }


            // TryParse leaves 0 when the text is not a number.
            decimal.TryParse(volatitlePriceTxt.Text, out var salePrice);//要转换的值
            VolatileSalePrice = salePrice;

            //称重时价商品或规格秤重需要传递数量
            if ((_product.weightWay != (int)ProductWeighFlagEnums.NoWeigh)
                ||(_product.ptype == (int)ProductTypeEnums.Spec && _product.slaveProductType == "11"))
            {
                decimal.TryParse(txtWeight.Text, out var quantity);
                VolatileQuantity = quantity;
            }
            else
            {
                VolatileQuantity = 1;
            }

            // Only prices that differ from the price Init would prefill are recorded, so the next
            // Init for this spec starts from the recorded one.
            if ((_volatilePricer.GetSalePrice(_product.specId) ?? _product.salePrice) != salePrice)
            {
                _volatilePricer.RecordSalePrice(_product.specId, salePrice);
            }
            // Passing the view lets the caller read VolatileSalePrice, VolatileQuantity and
            // _product; btnClose_Click passes null instead, to signal that no result was produced.
            Action?.Invoke(this);

        }
      

        /// <summary>
        /// Marking the key handled stops Return from reaching further handlers once the price has
        /// been confirmed.
        /// </summary>
        private void volatitlePriceTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ConfirmVolatilePrice();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Return in the VIP price box confirms exactly as in the sale price box.
        /// </summary>
        private void volatitleVipPriceTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ConfirmVolatilePrice();
                e.Handled = true;
            }
        }

        private void SyncMemberVolatilePriceOnDemaind()
        {
        }

        /// <summary>
        /// Needs a logged-in member, because GetMemberLevel dereferences Member to get its level
        /// id. Discountmode is converted with Parse, passing MemberLevelPriceType.NullValue.
        /// </summary>
        private void ExtractMemberLevel(out PosMemberLevel posMemberLevel, out MemberLevelPriceType memberLevelPriceType)
        {
            posMemberLevel = GetMemberLevel();

            memberLevelPriceType = posMemberLevel.Discountmode.Parse(MemberLevelPriceType.NullValue);
        }

        private PosMemberLevel GetMemberLevel()
        {
            return CacheDataProvider.GetMemberLevel(Member.memberLevelId, true);
        }

        /// <summary>
        /// Re-reads the scale on demand and, unlike Init, does not check weightWay; an unstable or
        /// zero reading leaves the field unchanged and shows a toast.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var status = payMentViewModel.weightStatus;
            if (status == WeightStatus.Stable && payMentViewModel.NetWeight > 0)
            {
                txtWeight.Text = payMentViewModel.NetWeight.ToString("0.###");
            }
            else
            {
                Toast.Show("重量未稳定，请等稳定后再操作");
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Action?.Invoke(null);
        }

        /// <summary>
        /// Every change to the weight text, whether typed or filled from the scale, recomputes the
        /// converted weight.
        /// </summary>
        private void txtWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            UnitConvert();
        }

        /// <summary>
        /// Multiplies the typed weight by the ratio from the scale unit to the product unit; with a
        /// ratio of 2, for example, 1.5 shows as 3. Text that does not parse converts as 0, and an
        /// empty box hides the converted line.
        /// </summary>
        private void UnitConvert()
        {
            if (!needConvertUnit) return;
            if (!string.IsNullOrEmpty(txtWeight.Text))
            {
                decimal.TryParse(txtWeight.Text, out var temp);
                temp *= WeightUnitConvert.GetRatio(GlobalObject.SaleConfig.WeighUnitType, RealUnit);
                RealWeight = temp.ToString("0.###");
                RealWeightVisibility = Visibility.Visible;
            }
            else
            {
                RealWeightVisibility = Visibility.Collapsed;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //阻止冒泡事件，不关闭窗口
            e.Handled = true;
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises its own
        /// name; since the setters return early on equal values, repeated assignments fire no
        /// event.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
