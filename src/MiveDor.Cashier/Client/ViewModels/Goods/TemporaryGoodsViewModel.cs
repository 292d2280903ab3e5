/*
 * Backs the simpler temporary item dialog. OnNavigatedTo stores the result callback and the
 * weighed-goods flag, treats every non-weighed item as common, and focuses the txt box only for
 * common items. Confirming requires Amount and returns it with the result flag true; closing
 * returns No, and both then close the MaskHost mask.
 */
#region using

using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using HandyControl.Controls;
using HandyControl.Data;
using PropertyChanged;
using MiveDor.Cashier.Client.Views.Goods;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using IDialogService = HandyControl.Services.IDialogService;

#endregion

namespace MiveDor.Cashier.Client.ViewModels.Goods
{
	public class TemporaryGoodsViewModel : INavigationAware, INotifyPropertyChanged
	{
		protected readonly IRegionManager _regionManager;

		private Mask.NavManager _navManager;

		private Action<IDialogResult> RequestClose;

		private TemporaryGoodsView _goodsView;

		public TemporaryGoodsViewModel(Mask.NavManager navManager, IRegionManager regionManager)
		{
			_navManager = navManager;
			CloseCommand = new DelegateCommand(CloseMethod);
			InputEnterCmd = new DelegateCommand(InputEnterMethod);
			_regionManager = regionManager;
		}

		public string Title => "添加临时商品";

		/// <summary>
		/// 手动输入金额/重量 字段
		/// </summary>
		public string Amount { get; set; }

		/// <summary>
		/// 手动输入价格字段
		/// </summary>
		public string Price { get; set; }

		public PosProductModelDto ProductWeight { get; set; }


		/// <summary>
		/// 是否为普通商品
		/// </summary>
		public bool IsCommonGoods { get; set; } = false;

		/// <summary>
		/// 是否为称重商品
		/// </summary>
		public bool IsWeightGoods { get; set; }= false;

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
			// Only Amount is checked and returned; Price is neither validated nor sent, although
			// the message asks for a price.
			if (string.IsNullOrWhiteSpace(Amount))
			{
				Toast.Show("请输入商品价格");
				return;
			}

			// The flag true distinguishes this reply from the weighed dialog, which sends false
			// with Price and Weight.
			IDialogParameters parameters = new DialogParameters { { "result", true }, { "Amount", Amount } };

			RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
			_navManager.CloseMask("MaskHost");
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			try
			{
				LoadingWindowHelper.ShowLoading("");

				RequestClose = navigationContext.Parameters.GetValue<Action<IDialogResult>>("Action");

				IsWeightGoods = navigationContext.Parameters.GetValue<bool>("IsWeightGoods");

				// The two flags are always opposite; only the common case gets the deferred focus
				// on the amount box below.
				IsCommonGoods = !IsWeightGoods;

				var view = _regionManager.Regions["MaskHost"].ActiveViews.OfType<TemporaryGoodsView>().FirstOrDefault();

				if (view != null)
				{
					_goodsView = view;

					if (IsCommonGoods)
					{
						if (_goodsView == null)
							return;

						// Deferred to ContextIdle so focus is set after the newly activated view
						// has finished its layout.
						Application.Current.Dispatcher.BeginInvoke(new Action(() => { _goodsView.txt.Focus(); }), System.Windows.Threading.DispatcherPriority.ContextIdle);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Closes the loading indicator on every exit; exceptions above are swallowed, so a
				// failed navigation just leaves the fields unset.
				LoadingWindowHelper.CloseLoading();
			}
		}

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
			// Clears the inputs so the instance, which is reused because IsNavigationTarget
			// returns true, opens blank next time.
			Amount = Price = string.Empty;
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
