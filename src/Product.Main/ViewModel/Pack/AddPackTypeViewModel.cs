/*
 * Runs a Prism dialog that lets the user choose between adding a pack and adding a single item,
 * and returns that choice to the code that opened the dialog. Each of the three commands is
 * created on first read and closes the dialog by raising RequestClose with ButtonResult.OK. Pack
 * and single attach a "type" parameter holding PackType.Pack or PackType.Single. Close attaches no
 * parameters, so a caller tells a plain close from a choice by whether "type" is present, not by
 * the button result.
 */
using Product.Infrastructure.Enums;
using Product.Model;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Product.Main.ViewModel.Pack
{
    public class AddPackTypeViewModel : ProductBaseViewModel, IDialogAware
    {
        private DelegateCommand addPackCommand;

        public ICommand AddPackCommand
        {
            get
            {
                if (addPackCommand == null)
                {
                    // Created on the first read and cached, so every binding that reads the
                    // property gets the same command instance.
                    addPackCommand = new DelegateCommand(AddPack);
                }
                return addPackCommand;
            }
        }

        private DelegateCommand addSingleCommand;
        public ICommand AddSingleCommand
        {
            get
            {
                if (addSingleCommand == null)
                {
                    addSingleCommand = new DelegateCommand(AddSingle);
                }
                return addSingleCommand;
            }
        }

        private DelegateCommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                {
                    closeCommand = new DelegateCommand(Close);
                }
                return closeCommand;
            }
        }

        public AddPackTypeViewModel()
        {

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
            string barcode= parameters.GetValue<string>("barcode");
        }

        public string Title { get; }

        /// <summary>
        /// Raised through a null-conditional call, so while no dialog host has subscribed, the
        /// three commands do nothing.
        /// </summary>
        public event Action<IDialogResult> RequestClose;
        private void AddPack()
        {
            IDialogParameters d = new DialogParameters();
            d.Add("type", PackType.Pack);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, d));
        }

        private void AddSingle()
        {
            IDialogParameters d = new DialogParameters();
            d.Add("type", PackType.Single);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, d));
        }

        private void Close()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

    }
}
