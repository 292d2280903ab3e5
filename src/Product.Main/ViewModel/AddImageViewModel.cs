using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// Picture choice of a batch-add row. The caller reads the result: OK opens the smart image
    /// picker, No uploads a local file, Cancel keeps the picture and None removes it.
    /// </summary>
    public class AddImageViewModel : BindableBase, IDialogAware
    {
        public string Title => string.Empty;

        public event Action<IDialogResult> RequestClose;

        private string _image;
        /// <summary>
        /// 当前图片
        /// </summary>
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public DelegateCommand AiImageCommand { get; }

        public DelegateCommand UploadCommand { get; }

        public DelegateCommand DeleteCommand { get; }

        public AddImageViewModel()
        {
            AiImageCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.OK)));
            UploadCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.No)));
            DeleteCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.None)));
        }

        public void Close()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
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
            Image = parameters.GetValue<string>("Image");
        }
    }
}
