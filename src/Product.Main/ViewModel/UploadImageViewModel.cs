/*
 * Offers two actions on a product image: choose a replacement file or delete the image. Each
 * choice is reported through the static ResultCallback as an action name and a payload, and the
 * masked region is then closed. Re-upload sends "Upload" with the chosen file path, and delete
 * sends "Delete" with null. Cancelling the file dialog neither calls the callback nor closes the
 * view.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Model;
using Product.Model.Request;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace Product.Main.ViewModel
{
    public class UploadImageViewModel : ProductBaseViewModel
    {
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Static and shared by every instance. The receiver tells the actions apart by the first
        /// argument, "Upload" or "Delete".
        /// </summary>
        public static Action<string,object> ResultCallback
        {
            get;
            set;
        }
        ICommand reUploadCommand;

        public ICommand ReUploadCommand
        {
            get
            {
                return reUploadCommand;
            }
            set
            {
                if (Equals(reUploadCommand, value))
                {
                    return;
                }
                reUploadCommand = value;
                OnPropertyChanged("ReUploadCommand");
            }
        }

        ICommand deleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand;
            }
            set
            {
                if (Equals(deleteCommand, value))
                {
                    return;
                }
                deleteCommand = value;
                OnPropertyChanged("DeleteCommand");
            }
        }

        public UploadImageViewModel(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
            InitCommand();
        }

        private void InitCommand()
        {
            ReUploadCommand = new DelegateCommand(ReUploadMethod);
            DeleteCommand = new DelegateCommand(DeleteMethod);
        }
        
        private void ReUploadMethod()
        {
            // The filter lists only .jpg, .jpeg and .png files in the picker.
            OpenFileDialog ofdPicturePath = new OpenFileDialog
            {
                Filter = "图像文件(*.jpg;*.jpeg;*.png;)|*.jpg;*.jpeg;*.png;"
            };

             bool? result=ofdPicturePath.ShowDialog();
            // ShowDialog returns a nullable bool. Only true, meaning the user confirmed a file,
            // goes on, while false and null leave the view open.
            if (result==true)
            {
                if (ResultCallback!=null)
                {
                    ResultCallback("Upload", ofdPicturePath.FileName);
                }
                // Closes only after a file was chosen, passing false as the third argument.
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "UploadImageView", false);
            }
        }

        private void DeleteMethod()
        {
            if (ResultCallback != null)
            {
                ResultCallback("Delete",null);
            }
            // The region closes even when no callback is set, so the deletion then goes
            // unreported.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "UploadImageView", false);
        }


    }
}
