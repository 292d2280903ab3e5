/*
 * Backs the dialog for adding a temporary weighed item. OnNavigatedTo stores the product, the
 * result callback and the weighed-goods flag, pre-fills Weight from the shared payment view model
 * when the scale is settled and positive, and focuses txt2. Each change to Weight refreshes the
 * converted real weight. Confirming validates Price and Weight and returns them, closing returns
 * No, and both then close the MaskHost mask.
 */
using HandyControl.Controls;
using HandyControl.Services;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using PropertyChanged;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Windows;
using MiveDor.Cashier.Client.Views.Goods;
using Product.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Client.ViewModels.Goods
{
	public class TempWeightGoodViewModel : INavigationAware, INotifyPropertyChanged
	{
		protected readonly IRegionManager _regionManager;

		private readonly Model.Context.UserService _userService = new Model.Context.UserService();

		private PayMentViewModel payMentViewModel;
		private Mask.NavManager _navManager;
		/// <summary>
		/// Callback taken from the "Action" navigation parameter; when it is null, the outcome goes
		/// unreported but the mask still closes.
		/// </summary>
		private Action<IDialogResult> RequestClose;

		private TempWeightGoodView _weightGoodsView;

		/// <summary>
		/// 是否自动换算单位
		/// </summary>
		private bool needConvertUnit;

		private string _weight;

		public TempWeightGoodViewModel(Mask.NavManager navManager, IRegionManager regionManager)
		{
			_navManager = navManager;

			_regionManager = regionManager;
			CloseCommand = new DelegateCommand(CloseMethod);
			InputEnterCmd = new DelegateCommand(InputEnterMethod);
			ReGetWeightCmd = new DelegateCommand(ReGetWeightMethod);
		}

		public string Title => "添加临时商品";

		/// <summary>
		/// 手动输入数量字段
		/// </summary>
		public string Amount { get; set; }

		/// <summary>
		/// 手动输入价格字段
		/// </summary>
		public string Price { get; set; }

		/// <summary>
		/// 重量
		/// </summary>
		public string Weight
		{
			get => _weight;
			set
			{
				if (string.Equals(_weight, value, StringComparison.Ordinal))
				{
					return;
				}

				_weight = value;

				SetRealWeightVisibility();
			}
		}

		public PosProductModelDto ProductWeight { get; set; }

		/// <summary>
		/// 是否为称重商品
		/// </summary>
		public bool IsWeightGoods { get; set; }

		public string UnitName { get; set; }

		public string RealWeight { get; set; }

		/// <summary>
		/// 是否显示真实重量
		/// </summary>
		public Visibility RealWeightVisibility { get; set; } = Visibility.Collapsed;

		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand InputEnterCmd { get; set; }

		public DelegateCommand ReGetWeightCmd { get; set; }

		private void CloseMethod()
		{
			RequestClose?.Invoke(new DialogResult(ButtonResult.No));
			_navManager.CloseMask("MaskHost");
		}

		private void InputEnterMethod()
		{
			if (string.IsNullOrWhiteSpace(Price))
			{
				Toast.Show("请输入商品价格");
				return;
			}

			if (string.IsNullOrWhiteSpace(Weight))
			{
				Toast.Show("请输入商品重量");
				return;
			}

			// Only the exact text "0" is rejected here; forms such as "0.0" pass, and both values
			// go out as unparsed strings.
			if (Weight == "0")
			{
				Toast.Show("商品重量不能为0");
				return;
			}

			// The result flag false marks a weighed reply carrying Price and Weight, unlike the
			// temporary goods dialog, which sends true with Amount.
			IDialogParameters parameters = new DialogParameters { { "result", false }, { "Price", Price }, { "Weight", Weight } };

			RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
			_navManager.CloseMask("MaskHost");
		}

		/// <summary>
		/// 重新获取秤重
		/// </summary>
		private void ReGetWeightMethod()
		{
			// Relies on payMentViewModel having been resolved in OnNavigatedTo; the reading is
			// formatted to at most three decimals, e.g. 1.23456 becomes "1.235".
			if ((payMentViewModel.weightStatus == WeightStatus.Settled) && (payMentViewModel.NetWeight > 0))
			{
				Weight = payMentViewModel.NetWeight.ToString("0.###");
			}
			else
			{
				Toast.Show("重量未稳定，请等稳定后再操作");
			}
		}

		/// <summary>
		/// 设置真实重量可见性
		/// </summary>
		private void SetRealWeightVisibility()
		{
			// The converted value appears only when the configured weigh unit differs from the
			// product's puName and a weight is present; clearing Weight hides it.
			needConvertUnit = GlobalObject.SaleConfig.WeighUnitType != ProductWeight.puName;
			if (needConvertUnit && !string.IsNullOrEmpty(Weight))
			{
				RealWeightVisibility = Visibility.Visible;

				decimal weight = Weight.ToDecimal();
				// The entered weight is scaled by the ratio between the two units: with a ratio of
				// 1000, "1.5" would show as "1500".
				weight *= Infrastructure.Helper.WeightUnitConvert.GetRatio(GlobalObject.SaleConfig.WeighUnitType, ProductWeight.puName);

				RealWeight = weight.ToString("0.###");
			}
			else
			{
				RealWeightVisibility = Visibility.Collapsed;
			}
		}

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
			// Clears the inputs so the reused instance opens blank; clearing Weight also runs the
			// visibility check, which reads ProductWeight from the last navigation.
			Amount = Price = Weight = string.Empty;
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			try
			{
				LoadingWindowHelper.ShowLoading("");

				// ProductWeight must be set before Weight is assigned below, because the Weight
				// setter reads ProductWeight.puName.
				ProductWeight = navigationContext.Parameters.GetValue<PosProductModelDto>("ProductWeight");

				RequestClose = navigationContext.Parameters.GetValue<Action<IDialogResult>>("Action");

				IsWeightGoods = navigationContext.Parameters.GetValue<bool>("IsWeightGoods");

				UnitName = GlobalObject.SaleConfig.WeighUnitType.ToString();

				#region 获取秤台显示的重量信息

				payMentViewModel = GlobalContainer.Resolve<PayMentViewModel>();
				if ((payMentViewModel.weightStatus == WeightStatus.Settled) && (payMentViewModel.NetWeight > 0))
				{
					Weight = payMentViewModel.NetWeight.ToString("0.###");
				}

				#endregion 获取秤台显示的重量信息

				var view = _regionManager.Regions["MaskHost"].ActiveViews.OfType<TempWeightGoodView>().FirstOrDefault();

				if (view != null)
				{
					_weightGoodsView = view;

					if (_weightGoodsView.txt2 == null)
						return;

					// Focus is deferred to ContextIdle priority so it runs after pending layout
					// and rendering of the newly shown view.
					Application.Current.Dispatcher.BeginInvoke(new Action(() => { _weightGoodsView.txt2.Focus(); }),
						System.Windows.Threading.DispatcherPriority.ContextIdle);
				}
			}
			finally
			{
				// Runs on every exit, including the early return when txt2 is missing and any
				// exception, so the loading indicator is closed.
				LoadingWindowHelper.CloseLoading();
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
