/*
 * Drives the main left navigation bar: it fills the menu list, collapses the bar, opens the
 * overflow popup and launches the AI assistant panel. Menus comes from MenuManager.GetDefaultMenus
 * only when LoadedCmd runs, so it stays null until the view raises that command. Collapsing
 * publishes two messages in order: SetIsLeftNavIconBar with true, then UpdateBusinessView for the
 * shell. CanSwitchRadioButton defers to PayMentViewModel, so menu switching can depend on the
 * payment input's state.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Menu;
using MiveDor.Cashier.Client.Business.Model;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.NavigationBar
{
    public class MainLeftBarViewModel : MiveDorViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IOperationCheck _operationCheck;
        private ICommand _retractCommand;
        private ICommand _loadedCmd;
        private ICommand _showMoreCmd;
        private ICommand _popPanelCmd;
        private ICommand _aiAssisCmd;

        /// <summary>
        /// 菜单数据源
        /// </summary>

        private ObservableCollection<MenuModel> _menus;

        /// <summary>
        /// Injected only for CanSwitchRadioButton, which forwards to its CheckProductInput with a
        /// null argument.
        /// </summary>
        private PayMentViewModel _payMentViewModel;
        private readonly MenuManager _menuManager;
        private IContainerProvider _containerProvider;

        public ObservableCollection<MenuModel> Menus
        {
            get => _menus;
            set => SetProperty(ref _menus, value);
        }

        public ICommand RetractCommand
        {
            get => _retractCommand;
            private set => SetProperty(ref _retractCommand, value);
        }

        public ICommand LoadedCmd
        {
            get => _loadedCmd;
            private set => SetProperty(ref _loadedCmd, value);
        }

        public ICommand ShowMoreCmd
        {
            get => _showMoreCmd;
            private set => SetProperty(ref _showMoreCmd, value);
        }

        public ICommand PopPanelCmd
        {
            get => _popPanelCmd;
            private set => SetProperty(ref _popPanelCmd, value);
        }

        public ICommand AiAssisCmd
        {
            get => _aiAssisCmd;
            private set => SetProperty(ref _aiAssisCmd, value);
        }

        public MainLeftBarViewModel(IContainerProvider containerProvider,
            PayMentViewModel payMentViewModel,
            IEventAggregator eaAggregator,
            MenuManager menuManager, IOperationCheck operationCheck) : base(null)
        {
            _operationCheck = operationCheck;
            _containerProvider = containerProvider;
            _payMentViewModel = payMentViewModel;
            _eventAggregator = eaAggregator;
            _menuManager = menuManager;
            RetractCommand = new DelegateCommand(RetractCommandMethod);
            ShowMoreCmd = new DelegateCommand<object>(ShowMoreCmdMethod);
            LoadedCmd = new DelegateCommand(LoadEvent);
            AiAssisCmd = new DelegateCommand(AiAssisMethod);
        }

        public bool CanSwitchRadioButton()
        {
            return _payMentViewModel.CheckProductInput(null);
        }

        private void LoadEvent()
        {
            // Replaces the whole collection, so SetProperty raises a change notification and the
            // bound list is rebuilt on every load.
            Menus = _menuManager.GetDefaultMenus();
        }

        void RetractCommandMethod()
        {
            _eventAggregator.GetEvent<HideLeftNavMessageEvent>().Publish(new MessageBase(MessageOpType.SetIsLeftNavIconBar, true));
            // Published second, after the icon-bar message, so the business view update is
            // requested once the bar change has gone out.
            _eventAggregator.GetEvent<ShellMessageEvent>().Publish(new MessageBase(MessageOpType.UpdateBusinessView));
        }

        void ShowMoreCmdMethod(object obj)
        {
            // The command parameter is expected to be the Popup itself; any other argument,
            // including null, is ignored.
            if (obj is Popup fPopup) fPopup.IsOpen = true;
        }

        void AiAssisMethod()
        {
            // Runs the offline check before the assistant panel is opened.
            _operationCheck.OfflineFuncCheck();
            var mainViewModel = GlobalContainer.Resolve<ShellViewModel>();

            // Places the panel 80 from the left, with its top 447 above the main window's full
            // height; for a window 900 high the top margin is 453.
            mainViewModel.OpenAI(null, new Thickness(80, Application.Current.MainWindow.ActualHeight - 447, 0, 0));
        }
    }
}
