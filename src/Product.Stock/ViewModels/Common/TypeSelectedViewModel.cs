/*
 * Backs a type or reason picker shown in a navigation region. OnNavigatedTo takes a
 * TypeSelectedPara, lists its items with ticks cleared, and sets aside any item
 * BusinessHelper.OrtherType flags as Orther, which turns on free-text mode with the passed reason
 * and placeholder. ConfirmMethod reports either Orther with the typed reason or the first ticked
 * list item through the static CallBack, then closes the region; the closeRegion parameter chooses
 * which host region is closed. Commands are built in OnNavigatedTo rather than the constructor, so
 * they are null until the first navigation and are new instances on every visit.
 */
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Stock;
using Product.Stock.Business;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Common.Toast;

namespace Product.Stock.ViewModels.Common
{
    public class TypeSelectedViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Set on each navigation from the "closeRegion" parameter; true makes CloseMethod close
        /// "PayResultRegion" instead of "MaskHost".
        /// </summary>
        private bool _closeRegion;

        private readonly INavRegionManager _navRegionManager;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Static, so all instances share it; a navigation that passes "callBack" replaces it, and
        /// one that does not keeps the previous delegate.
        /// </summary>
        public static Action<ComboxItemModel, string> CallBack { get; set; }
        private string _typeTitle;
        public string TypeTitle
        {
            get { return _typeTitle; }
            set
            {
                if (string.Equals(_typeTitle, value, StringComparison.Ordinal)) return;
                _typeTitle = value;
                RaisePropertyChanged(nameof(TypeTitle));
            }
        }

        private ObservableCollection<ComboxItemModel> _typeItems;
        public ObservableCollection<ComboxItemModel> TypeItems
        {
            get { return _typeItems; }
            set
            {
                if (Equals(_typeItems, value)) return;
                _typeItems = value;
                RaisePropertyChanged(nameof(TypeItems));
            }
        }
        private string _ortherReason;
        public string OrtherReason
        {
            get { return _ortherReason; }
            set
            {
                if (string.Equals(_ortherReason, value, StringComparison.Ordinal)) return;
                _ortherReason = value;
                RaisePropertyChanged(nameof(OrtherReason));
            }
        }

        /// <summary>
        /// The item flagged as the other type, kept out of TypeItems; null when the para holds no
        /// such item.
        /// </summary>
        private ComboxItemModel _orther;
        public ComboxItemModel Orther
        {
            get { return _orther; }
            set
            {
                if (Equals(_orther, value)) return;
                _orther = value;
                RaisePropertyChanged(nameof(Orther));
            }
        }

        private string _placeholder;
        public string Placeholder
        {
            get { return _placeholder; }
            set
            {
                if (string.Equals(_placeholder, value, StringComparison.Ordinal)) return;
                _placeholder = value;
                RaisePropertyChanged(nameof(Placeholder));
            }
        }

        /// <summary>
        /// True while free-text entry is active, and in that state ConfirmMethod requires a
        /// non-blank OrtherReason.
        /// </summary>
        private bool _ortherSelected;
        public bool OrtherSelected
        {
            get { return _ortherSelected; }
            set
            {
                if (_ortherSelected == value)
                {
                    return;
                }

                _ortherSelected = value;
                RaisePropertyChanged(nameof(OrtherSelected));
            }
        }



        private ICommand _closeCmd;
        public ICommand CloseCmd
        {
            get { return _closeCmd; }
            private set
            {
                if (Equals(_closeCmd, value))
                    return;
                _closeCmd = value;
                RaisePropertyChanged(nameof(CloseCmd));
            }
        }

        private ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get { return _confirmCommand; }
            private set
            {
                if (Equals(_confirmCommand, value))
                    return;
                _confirmCommand = value;
                RaisePropertyChanged(nameof(ConfirmCommand));
            }
        }
        public IRegionManager TRegionManager => _regionManager;
        public TypeSelectedViewModel(INavRegionManager navRegionManager, IRegionManager regionManager)
        {
            _navRegionManager = navRegionManager;
            _regionManager = regionManager;
        }

        private void InitCommand()
        {
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
        }

        private void ConfirmMethod()
        {
            // In free-text mode a blank or whitespace-only reason shows a toast and keeps the
            // picker open, e.g. "  " is rejected.
            if (OrtherSelected && string.IsNullOrWhiteSpace(OrtherReason))
            {
                Toast.Show("请输入类型名称", MessageBoxImage.None);
                return;
            }

            // Free-text mode reports the other item with the typed text; otherwise the reason
            // argument is an empty string.
            if (OrtherSelected)
            {
                CallBack?.Invoke(Orther, OrtherReason);
            }
            else
            {
                // Only the first ticked item is reported; with none ticked no callback runs, yet
                // the picker still closes below.
                var model = TypeItems.Where(x => x.IsCheck).FirstOrDefault();
                if (model != null)
                {
                    CallBack?.Invoke(model,"");
                }
            }
            CloseMethod();
        }

        private void CloseMethod()
        {
            // The view must be closed in the region it was opened in, and the opener signals which
            // one through closeRegion.
            if (!_closeRegion)
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "TypeSelectedView", true);
            }
            else
            {
                _navRegionManager.CloseNavMaskHostRegion("PayResultRegion", "TypeSelectedView", true);
            }
        }
        /// <summary>
        /// Returning true lets the region reuse this instance, so OnNavigatedTo rebuilds the list
        /// on every visit.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A new collection is made on each visit, so items from the previous visit never
            // remain, even when no para is passed.
            TypeItems = new ObservableCollection<ComboxItemModel>();
            var para = navigationContext.Parameters.GetValue<TypeSelectedPara>("para");
            if (para != null)
            {
                TypeTitle = para.Title;
                // Cleared before the loop so that an Orther from an earlier visit cannot carry
                // over.
                Orther = null;
                if (para.Items.IsNotNullAndEmpty())
                {
                    foreach (var item in para.Items)
                    {
                        // If several items are flagged, the last one becomes Orther and none of
                        // them is listed.
                        if (BusinessHelper.OrtherType(item.Id))
                        {
                            Orther = item;
                            continue;
                        }
                        // Ticks are cleared because ConfirmMethod reports the first ticked item; a
                        // tick left on a reused item object would otherwise be reported without
                        // the user choosing it.
                        item.IsCheck = false;
                        TypeItems.Add(item);
                    }

                }
                OrtherReason = para.Reason;
                Placeholder = para.Placeholder;
                // Free-text mode is switched on when para holds an other-type item. Without para, the title,
                // reason and placeholder from the last visit remain.
                OrtherSelected = Orther != null;
            }

            _closeRegion = navigationContext.Parameters.GetValue<bool>("closeRegion");

            var callBack = navigationContext.Parameters.GetValue<System.Action<ComboxItemModel,string>>("callBack");
            if (callBack != null)
            {
                CallBack = callBack;
            }
            // Each visit assigns new command instances, and the setters raise change notice so the
            // view binds to them.
            InitCommand();

        }
    }
}
