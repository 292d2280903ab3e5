/*
 * Backs the category menu of the left navigation bar. Each of the eight navigation commands hands
 * one MenuType value to ILeftNavigation, which performs the switch, so this view model holds no
 * menu state of its own. ChangeMenuCommand instead publishes HideLeftNavMessageEvent with
 * SetIsLeftNavIconBar and false, the counterpart of the retract command in MainLeftBarViewModel,
 * which publishes the same operation with true.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Views.Offline;
using MiveDor.Cashier.Client.Views.Offline.Message;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Interfaces;
using System.Windows.Input;
using Prism.Events;
using MiveDor.Cashier.Client.Business.Model;
using MiveDor.Cashier.Client.Business.Offline;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.ViewModels.NavigationBar
{
    public class CategoryMenuViewModel : MiveDorViewModelBase
    {
        private ICommand _changeMenuCommand;

        private IEventAggregator _eventAggregator;
        private readonly MainLeftBarViewModel _mainLeftBarViewModel;

        private readonly ILeftNavigation _leftNavigation;

        public DelegateCommand CashierCmd { get; }
        public DelegateCommand OrderCmd { get; }
        public DelegateCommand StatisticsCmd { get; }
        public DelegateCommand MemberCmd { get; }
        public DelegateCommand ChangeShiftCmd { get; }
        public DelegateCommand SettingCmd { get; }
        public DelegateCommand GoodsCmd { get; }
        public DelegateCommand InventoryCmd { get; }

        public ICommand ChangeMenuCommand
        {
            get => _changeMenuCommand;
            private set => SetProperty(ref _changeMenuCommand, value);
        }


        /// <summary>
        /// Passes null to the base constructor and builds every command once here, so bound buttons
        /// keep the same command instances for the view model's lifetime.
        /// </summary>
        public CategoryMenuViewModel(ILeftNavigation leftNavigation, MainLeftBarViewModel mainLeftBarViewModel, IEventAggregator eaAggregator) : base(null)
        {
            _leftNavigation = leftNavigation;
            _eventAggregator = eaAggregator;
            _mainLeftBarViewModel = mainLeftBarViewModel;

            CashierCmd = new DelegateCommand(Cashier);
            OrderCmd = new DelegateCommand(Order);
            StatisticsCmd = new DelegateCommand(Statistics);
            MemberCmd = new DelegateCommand(Member);
            ChangeShiftCmd = new DelegateCommand(ChangeShift);
            SettingCmd = new DelegateCommand(Setting);
            GoodsCmd = new DelegateCommand(Goods);
            InventoryCmd = new DelegateCommand(Inventory);

            ChangeMenuCommand = new DelegateCommand(ChangeMenuCommandMethod);
        }

        void Cashier()
        {
            // Each menu handler follows this pattern of one MenuType per command. Adding an entry
            // needs a MenuType value, a handler like this, and a command property wired in the
            // constructor.
            _leftNavigation.NavatagionTo(MenuType.Cashier);
        }

        void Order()
        {
            _leftNavigation.NavatagionTo(MenuType.Order);
        }

        void Statistics()
        {
            _leftNavigation.NavatagionTo(MenuType.Statistics);
        }

        void Member()
        {
            _leftNavigation.NavatagionTo(MenuType.Member);
        }

        void ChangeShift()
        {
            _leftNavigation.NavatagionTo(MenuType.ChangeShift);
        }

        void Goods()
        {
            _leftNavigation.NavatagionTo(MenuType.Goods);
        }

        void Inventory()
        {
            _leftNavigation.NavatagionTo(MenuType.Inventory);
        }

        void Setting()
        {
            _leftNavigation.NavatagionTo(MenuType.Setting);
        }

        void ChangeMenuCommandMethod()
        {
            // The false flag is all that separates this from RetractCommand in
            // MainLeftBarViewModel, which sends the same operation type with true; subscribers
            // decide what each value does.
            _eventAggregator.GetEvent<HideLeftNavMessageEvent>().Publish(new MessageBase(MessageOpType.SetIsLeftNavIconBar, false));
        }
    }
}
