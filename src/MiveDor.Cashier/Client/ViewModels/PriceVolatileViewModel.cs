/*
 * Hands a product and a view callback, received as navigation parameters, to a PriceVolatileView.
 * The parameters and the view's Loaded event can arrive in either order. OnNavigatedTo stores the
 * parameters and pushes them into the view if it is already loaded. LoadedMethod pushes them if
 * they came first and keeps the view so later navigations can update it. Because
 * IsNavigationTarget always returns true, Prism reuses this instance, and each new navigation
 * re-runs OnNavigatedTo against the same remembered view.
 */
using Prism.Commands;
using Prism.Regions;

using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Dtos.Product;
using System;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class PriceVolatileViewModel : MiveDorViewModelBase, INavigationAware
    {



        private DelegateCommand<PriceVolatileView> _loadedCommand = null;
        /// <summary>
        /// 界面加载完成后触发
        /// </summary>
        public DelegateCommand<PriceVolatileView> LoadedCommand
        {
            get
            {
                return _loadedCommand;
            }
            set
            {
                if (Equals(_loadedCommand, value))
                {
                    return;
                }
                _loadedCommand = value;
                OnPropertyChanged();
            }
        }


        public PriceVolatileViewModel() : base(null)
        {
            LoadedCommand = new DelegateCommand<PriceVolatileView>(LoadedMethod);
          
        }

        /// <summary>
        /// Product read from the "Product" navigation parameter; it can still be unset when the
        /// view finishes loading.
        /// </summary>
        private PosProductModelDto _posProductModelDto;
        /// <summary>
        /// 商品数据对象
        /// </summary>
        private PosProductModelDto PosProductModelDto
        {
            get
            {
                return _posProductModelDto;
            }
            set
            {
                if (Equals(_posProductModelDto, value))
                {
                    return;
                }
                _posProductModelDto = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Callback read from the "Action" navigation parameter; it is only attached to the view
        /// and is never invoked here.
        /// </summary>
        private Action<PriceVolatileView> _action = null;
        /// <summary>
        /// 视图回调
        /// </summary>
        private Action<PriceVolatileView> Action
        {
            get
            {
                return _action;
            }
            set
            {
                if (Equals(_action, value))
                {
                    return;
                }
                _action = value;
                OnPropertyChanged();
            }
        }




        /// <summary>
        /// Kept once the view has loaded, so OnNavigatedTo can push new data into it on a later
        /// navigation.
        /// </summary>
        private PriceVolatileView _view = null;
        /// <summary>
        /// 窗口对象
        /// </summary>
        private PriceVolatileView View
        {
            get
            {
                return _view;
            }
            set
            {
                if (Equals(_view, value))
                {
                    return;
                }
                _view = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 界面加载完成后执行的方法
        /// </summary>
        /// <param name="view"></param>
        private void LoadedMethod(PriceVolatileView view)
        {
            //由于从区域获取对象参数和发生在这之前,View无法在OnNavigatedTo()方法调用坐在执行的方法,只能在这里执行
            if (PosProductModelDto != null)
            {
                // The callback is attached only together with a product, so a view that loads
                // before any product arrives gets neither of them at this point.
                view.Init(PosProductModelDto);
                view.Action = Action;
            }
            View = view;
            
        }

        /// <summary>
        /// 界面跳转过来,先执行的方法
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Both values are stored first, so LoadedMethod can apply them if the view has not
            // loaded yet.
            PosProductModelDto = navigationContext.Parameters.GetValue<PosProductModelDto>("Product");
            Action = navigationContext.Parameters.GetValue<Action<PriceVolatileView>>("Action");
            

            // Taken when the view has already loaded, for example on a repeat navigation to this
            // reused instance. The new product and callback replace the old ones on the same view.
            if (View != null)
            {
                View.Init(PosProductModelDto);
                View.Action = Action;
               
            }
        }

        /// <summary>
        /// 实现本方法,代表需要参数改变
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view
            // instead of creating a new one.
            return true;
        }

        /// <summary>
        /// 离开当前窗口后执行的方法
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}
