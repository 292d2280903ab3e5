/*
 * Presents a three-level province, city and county picker as a Prism dialog and returns the chosen
 * area. When the dialog opens, InitArea loads flat area rows through IProductStockList and folds
 * them into a NodeTree hierarchy stored in Trees. It then fills the three name lists from the
 * first province and that province's first city. Changing SelectedProvince or SelectedCity
 * rebuilds the lower lists from Trees by name. ConfireCommand looks the three selected names up in
 * Trees again and closes the dialog with a CityAreaModel, while CancelCommand closes it with
 * Cancel.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces.Stock;
using Product.Model;
using Product.Model.Stock;
using MiveDor.Cashier.Common.Global;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Product.Stock.ViewModels.Common
{
    internal class AreaViewModel : IDialogAware, INotifyPropertyChanged
    {
        private readonly IProductStockList _productStockList;

        private DelegateCommand _cancelCommand;
        private DelegateCommand _confireCommand;
        private List<string> _province;
        private List<string> _city;
        /// <summary>
        /// Holds the names of the third tree level; ConfireMethod maps the name chosen from this
        /// list to the county fields of the result.
        /// </summary>
        private List<string> _country;
        private List<NodeTree> _trees;
        private string selectedProvince;
        private string selectedCity;
        private string selectedCountry;

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                if (Equals(_cancelCommand, value))
                {
                    return;
                }
                _cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        public DelegateCommand ConfireCommand
        {
            get { return _confireCommand; }
            set
            {
                if (Equals(_confireCommand, value))
                {
                    return;
                }
                _confireCommand = value;
                OnPropertyChanged(nameof(ConfireCommand));
            }
        }

        public string Title { get; }

        public event Action<IDialogResult> RequestClose;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Equals on two List instances compares references, so refilling the same instance raises
        /// no notification; InitArea and the Changed methods always assign freshly built lists.
        /// </summary>
        public List<string> Province
        {
            get { return _province; }
            set
            {
                if (Equals(_province, value))
                {
                    return;
                }
                _province = value;
                OnPropertyChanged(nameof(Province));
            }
        }

        public List<string> City
        {
            get { return _city; }
            set
            {
                if (Equals(_city, value))
                {
                    return;
                }
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        public List<string> Country
        {
            get { return _country; }
            set
            {
                if (Equals(_country, value))
                {
                    return;
                }
                _country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        public List<NodeTree> Trees
        {
            get { return _trees; }
            set
            {
                if (Equals(_trees, value))
                {
                    return;
                }
                _trees = value;
                OnPropertyChanged(nameof(Trees));
            }
        }

        public string SelectedProvince
        {
            get { return selectedProvince; }
            set
            {
                // Ordinal comparison means re-selecting the same province does nothing, so the
                // lower lists are rebuilt only on a real change.
                if (string.Equals(selectedProvince, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedProvince = value;
                OnPropertyChanged(nameof(SelectedProvince));
                // City is rebuilt first, then Country, and ChangedCountry reads SelectedCity as it
                // stands when it runs. If that city name does not exist under the new province,
                // Country becomes an empty list. For example, switching from P1 (city C1 selected)
                // to P2, whose cities are C3 and C4, gives Country = [] because C1 is not found
                // under P2.
                ChangedCity();
                ChangedCountry();
            }
        }

        public string SelectedCity
        {
            get { return selectedCity; }
            set
            {
                if (string.Equals(selectedCity, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCity = value;
                OnPropertyChanged(nameof(SelectedCity));
                // Only the county list depends on the city; the province list is left as it is.
                ChangedCountry();
            }
        }

        public string SelectedCountry
        {
            get { return selectedCountry; }
            set
            {
                if (string.Equals(selectedCountry, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        public AreaViewModel(IProductStockList productStockList)
        {
            _productStockList = productStockList;
            CancelCommand = new DelegateCommand(CancelMethod);
            ConfireCommand = new DelegateCommand(ConfireMethod);
        }

        private void CancelMethod()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        private void ConfireMethod()
        {
            var param = new DialogParameters();
            // Nodes are matched by Name, taking the first match at each level, so two siblings
            // with the same name resolve to the first. A name that is not found leaves that level
            // and every level below it null.
            var province = Trees?.FirstOrDefault(t => t.Name == SelectedProvince);
            var city = province?.Children.FirstOrDefault(t => t.Name == SelectedCity);
            var country = city?.Children.FirstOrDefault(t => t.Name == SelectedCountry);
            // Missing levels give null codes and names and an Id of 0 instead of an error.
            CityAreaModel h = new CityAreaModel()
            {
                provinceCode = province?.Code,
                provinceId = province?.Id ?? 0,
                provinceName = province?.Name,
                cityCode = city?.Code,
                cityId = city?.Id ?? 0,
                cityName = city?.Name,
                countyCode = country?.Code,
                countyId = country?.Id ?? 0,
                countyName = country?.Name,
            };
            // The caller reads the CityAreaModel under the key "result".
            param.Add("result", h);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK,param));
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // InitArea is async void, so this returns before any data arrives; the lists fill in
            // once the service call completes.
            InitArea();
        }

        /// <summary>
        /// 初始化区域树形数据
        /// </summary>
        public async void InitArea()
        {
            List<NodeTree> NodeTrees = new List<NodeTree>();

            List<CityAreaModel> citys = await _productStockList.GetProvincesCityArea();
            // On a null or empty response, Trees and the name lists keep their previous values
            // (null on first open), so the Trees[0] access below never runs on an empty tree.
            if (citys == null || citys.Count == 0)
            {
                return;
            }
            // Rows are flat, one per county, with province and city repeated; they are grouped by
            // provinceId, then cityId, and each row adds one county node. For example, rows
            // (P1,C1,K1), (P1,C1,K2), (P1,C2,K3) give P1 with children C1[K1,K2] and C2[K3].
            // County ids are not compared, so a repeated row adds a second identical county.
            foreach (var item in citys)
            {
                // This node is added to NodeTrees only when the province is new; otherwise it is
                // dropped.
                NodeTree a = new NodeTree();
                a.Children = new List<NodeTree>();
                var provinceItem=NodeTrees.FirstOrDefault(t=>t.Id==item.provinceId);
                //如果省级信息还没有加入集合
                if (provinceItem == null)
                {
                    a.Id = item.provinceId;
                    a.Code = item.provinceCode;
                    a.Name = item.provinceName;
                    a.Children.Add(new NodeTree
                    {
                        Id = item.cityId,
                        Code = item.cityCode,
                        Name = item.cityName,
                        Children = new List<NodeTree>
                        {
                            new NodeTree
                            {
                                Id = item.countyId,
                                Code = item.countyCode,
                                Name = item.countyName,
                                Children = new List<NodeTree>()
                             },
                        }
                    });
                    NodeTrees.Add(a);
                }
                else
                {
                    // The province already exists, so the row either starts a new city under it or
                    // adds a county to an existing city.
                    var cityItme=provinceItem.Children.FirstOrDefault(t=>t.Id==item.cityId);
                    if (cityItme==null)
                    {
                        provinceItem.Children.Add(new NodeTree
                        {
                            Id = item.cityId,
                            Code = item.cityCode,
                            Name = item.cityName,
                            Children = new List<NodeTree>
                            {
                                new NodeTree
                                {
                                    Id = item.countyId,
                                    Code = item.countyCode,
                                    Name = item.countyName,
                                    Children = new List<NodeTree>()
                                 },
                            }
                        });
                    }
                    else
                    {
                        cityItme.Children.Add( new NodeTree
                            {
                                Id = item.countyId,
                                Code = item.countyCode,
                                Name = item.countyName,
                                Children = new List<NodeTree>()
                             });
                    }
                }
            }

            // Trees is set before the name lists because ChangedCity and ChangedCountry read it.
            // The defaults show the first province's cities and the first city's counties; the
            // Selected* values are not changed here.
            Trees = NodeTrees;
            Province = Trees.Select(t => t.Name).ToList();
            City = Trees[0].Children.Select(t => t.Name).ToList();
            Country = Trees[0].Children[0].Children.Select(t => t.Name).ToList();
        }

        public void ChangedCity()
        {
            if (string.IsNullOrEmpty(SelectedProvince))
            {
                return;
            }
            // Finds the province by name, taking the first match.
            City = Trees.FirstOrDefault(t =>t.Name == SelectedProvince).Children.Select(t => t.Name).ToList();
        }

        public void ChangedCountry()
        {
            if (string.IsNullOrEmpty(SelectedProvince) || string.IsNullOrEmpty(SelectedCity))
            {
                return;
            }
            // Any missing step yields an empty county list instead of null.
            Country = Trees.FirstOrDefault(t=>t.Name == SelectedProvince)?.Children.FirstOrDefault(t =>t.Name==SelectedCity)?.Children.Select(t => t.Name).ToList() ?? new List<string>();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
