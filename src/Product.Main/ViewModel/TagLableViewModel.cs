/*
 * Shows the product categories from the category service as a checkable tag list, with the tags
 * handed in on navigation pre-checked, and reports user actions through the static CallBack
 * delegate. OnNavigatedTo stores the incoming "TagModels" list in _models and only then calls
 * InitTag, because IsSelected reads _models while the list is built. Select, remove, delete and
 * close all end in CallBack, which is invoked without a null check and so must be assigned before
 * any of those commands run. Tags typed into Text are added locally with no Id. Deleting a tag
 * calls the service only when the tag has an Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Model;
using MiveDor.Cashier.Common.Toast;
using System.Collections.ObjectModel;
using MiveDor.Cashier.Dtos.Product;
using Product.Controls.Controls;
using Product.Infrastructure.Extensions;
using Prism.Commands;

namespace Product.Main.ViewModel
{
    public class TagLableViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// The pre-selected tags, matched by Id in IsSelected. It is replaced only when navigation
        /// supplies a non-null list, so a navigation without "TagModels" keeps the earlier
        /// selection.
        /// </summary>
        public List<TagModel> _models = new List<TagModel>();
        private readonly IProductCategoryService _productCategoryService;
        IRegionManager _regionManager;
        public IRegionManager TRegionManager
        {
            get
            {
                return _regionManager;
            }
        }

        /// <summary>
        /// Static, so one receiver is shared by every instance. The flag is true for select and
        /// close and false for remove and delete. Close passes null for both the tag and the view
        /// model.
        /// </summary>
        public static Action<bool, TagModel, TagLableViewModel> CallBack
        {
            get;
            set;
        }

        private readonly INavRegionManager _navRegionManager;
        ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand;
            }
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }
                _closeCommand = value;
                OnPropertyChanged("CloseCommand");
            }
        }
        ICommand _confireCommand;
        public ICommand ConfireCommand
        {
            get
            {
                return _confireCommand;
            }
            set
            {
                if (Equals(_confireCommand, value))
                {
                    return;
                }
                _confireCommand = value;
                OnPropertyChanged("ConfireCommand");
            }
        }

        ICommand _editCommand;
        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
            set
            {
                if (Equals(_editCommand, value))
                {
                    return;
                }
                _editCommand = value;
                OnPropertyChanged("EditCommand");
            }
        }
        ICommand _selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                return _selectCommand;
            }
            set
            {
                if (Equals(_selectCommand, value))
                {
                    return;
                }
                _selectCommand = value;
                OnPropertyChanged("SelectCommand");
            }
        }
        ICommand _selectedCommand;
        public ICommand SelectedCommand
        {
            get
            {
                return _selectedCommand;
            }
            set
            {
                if (Equals(_selectedCommand, value))
                {
                    return;
                }
                _selectedCommand = value;
                OnPropertyChanged("SelectedCommand");
            }
        }

        ICommand _removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return _removeCommand;
            }
            set
            {
                if (Equals(_removeCommand, value))
                {
                    return;
                }
                _removeCommand = value;
                OnPropertyChanged("RemoveCommand");
            }
        }

        ICommand _deletedCommand;
        public ICommand DeletedCommand
        {
            get
            {
                return _deletedCommand;
            }
            set
            {
                if (Equals(_deletedCommand, value))
                {
                    return;
                }
                _deletedCommand = value;
                OnPropertyChanged("DeletedCommand");
            }
        }

        ICommand _toastCommand;
        public ICommand ToastCommand
        {
            get
            {
                return _toastCommand;
            }
            set
            {
                if (Equals(_toastCommand, value))
                {
                    return;
                }
                _toastCommand = value;
                OnPropertyChanged("ToastCommand");
            }
        }

        string _text;
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                {
                    return;
                }
                // A value longer than 10 characters is dropped without notification, so an
                // 11-character entry leaves the previous text in place. Null passes this check,
                // which lets GetConfireMethod clear the field.
                if (value != null && value.Length > 10)
                {
                    return;
                }
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        int _count;
        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                if (_count == value)
                {
                    return;
                }
                _count = value;
                OnPropertyChanged("Count");
            }
        }
        ObservableCollection<TagModel> _tags;


        public ObservableCollection<TagModel> Tags
        {
            get
            {
                return _tags;
            }
            set
            {
                if (Equals(_tags, value))
                {
                    return;
                }
                _tags = value;
                OnPropertyChanged("Tags");

            }
        }

        /// <summary>
        /// Set to true by EditMethod and to false by SelectMethod, switching the view between
        /// editing and selecting tags.
        /// </summary>
        bool _isDelected;

        public bool IsDelected
        {
            get
            {
                return _isDelected;
            }
            set
            {
                if (_isDelected == value)
                {
                    return;
                }
                _isDelected = value;
                OnPropertyChanged("IsDelected");

            }
        }



        /// <summary>
        /// The commands are created here through their setters, so each assignment also raises a
        /// change notification.
        /// </summary>
        public TagLableViewModel(IProductCategoryService productCategoryService, INavRegionManager navRegionManager, IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _productCategoryService = productCategoryService;
            ConfireCommand = new DelegateCommand(GetConfireMethod);
            EditCommand = new DelegateCommand(EditMethod);
            SelectCommand = new DelegateCommand(SelectMethod);
            SelectedCommand = new DelegateCommand<object>(SelectedMethod);
            RemoveCommand = new DelegateCommand<object>(RemoveMethod);
            DeletedCommand = new DelegateCommand<object>(DeletedMethod);
            ToastCommand = new DelegateCommand<object>(ToastMethod);
            CloseCommand = new DelegateCommand(CloseMethod);
            _navRegionManager = navRegionManager;
        }


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var models = navigationContext.Parameters.GetValue<List<TagModel>>("TagModels");
            if (models != null)
            {
                _models = models;
            }
            InitTag();
        }

        public void InitTag()
        {
            // Loads the category items with the fixed argument 1. Each item becomes a TagModel
            // that is checked when its Id is in _models.
            var getalls = _productCategoryService.GetAllCategoryItemsByTenanId(1);
            List<TagModel> models = new List<TagModel>();
            foreach (var tag in getalls)
            {
                models.Add(new TagModel() { Name = tag.PcName, Id = tag.Id, Url = tag.Logo, IsChecked = IsSelected(tag.Id) });
            }
            // Assigning a new collection, instead of filling the old one, makes the setter raise
            // "Tags" so the view rebinds the whole list.
            Tags = new ObservableCollection<TagModel>(models);
        }

        /// <summary>
        /// Builds copies of every tag and unchecks each copy whose Name equals name, so two tags
        /// with the same name are both unchecked. It then swaps in a new collection so that a
        /// change notification is raised.
        /// </summary>
        public void RemoveTag(string name)
        {
            List<TagModel> models = new List<TagModel>();
            foreach (var tag in Tags)
            {
                TagModel tagModel = new TagModel() { Name = tag.Name, Id = tag.Id, Url = tag.Url, IsChecked = tag.IsChecked };
                if (tagModel.Name == name)
                {
                    tagModel.IsChecked = false;
                }
                models.Add(tagModel);
            }

            Tags = new ObservableCollection<TagModel>(models);

        }

        /// <summary>
        /// Returns true when any entry in _models has the same Id. Tags created locally have no Id
        /// and so only match an entry that also lacks one.
        /// </summary>
        bool IsSelected(string id)
        {
            var result = _models.FirstOrDefault(t => t.Id == id);
            if (result != null)
            {
                return true;
            }
            return false;
        }

        private void GetConfireMethod()
        {
            // Adds a tag only when Text is non-empty and no tag already has exactly that name. For
            // example, with "Fresh" already listed, typing "Fresh" does nothing and leaves Text
            // unchanged.
            var getone = Tags.FirstOrDefault(t => t.Name == Text);
            if (getone == null && !string.IsNullOrEmpty(Text))
            {
                // The new tag carries only a name and no Id, which is what DeletedMethod uses to
                // tell it apart from a stored category.
                Tags.Add(new TagModel() { Name = Text });
                // Re-wrapping the collection produces a new instance, so the Tags setter passes
                // its Equals check and notifies the view.
                Tags = new ObservableCollection<TagModel>(Tags);
                Text = null;

            }
        }

        private void EditMethod()
        {
            IsDelected = true;

        }

        private void SelectMethod()
        {
            IsDelected = false;
        }

        private void CloseMethod()
        {
            CallBack(true, null, null);
        }

        private void SelectedMethod(object obj)
        {
            // The command parameter must be a TagModel. Any other object type makes the cast throw
            // InvalidCastException.
            CallBack(true, (TagModel)obj, this);

        }

        private void RemoveMethod(object obj)
        {
            CallBack(false, (TagModel)obj, this);
        }

        void DeletedMethod(object obj)
        {
            var model = (TagModel)obj;
      
            // A tag with an Id exists in the service and is deleted through it. A tag without one
            // was only added locally, so it is handed straight to CallBack.
            if (!string.IsNullOrEmpty(model.Id))
            {
                DelectCategory(model);
            }
            else
            {
                CallBack(false, model, this);
            }
        }


        void ToastMethod(object obj)
        {
            // Only an int parameter is handled. The limit warning appears when the value is
            // exactly 5, and any other count shows nothing.
            if (obj is int)
            {
                int num = (int)obj;
                if (num==5)
                {
                    Toast.Show("最多选择5个标签", MessageBoxImage.None);
                }
                
            }
        }

        /// <summary>
        /// On success, the local category is updated with the fixed arguments 1 and 99, and then
        /// CallBack reports the removal. On failure, the server message is shown, CallBack is not
        /// called, and the tag stays where it was.
        /// </summary>
        private async void DelectCategory(TagModel tag)
        {
            // The string Id is converted with ToLong for the delete request.
            var result = await _productCategoryService.DelectedCategoryRequest(new ProductCategoryDelReq { Id = tag.Id.ToLong() });
            if (result.Success)
            {
                _productCategoryService.UpdateCategory(tag.Id, tag.Name, 1, 99);
                CallBack(false, tag, this);
            }
            else
            {
                Toast.Show(result.Message, MessageBoxImage.None);
            }
        }

    }
}
