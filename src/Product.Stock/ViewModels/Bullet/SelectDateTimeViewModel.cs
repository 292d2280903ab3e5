/*
 * Backs a Prism dialog for picking a start and end date. On opening, it reads the "start" and
 * "end" string parameters, parses them as dates and exposes them as Start and End for binding.
 * Confirming closes with OK and passes back the confirm command's argument under "result". Closing
 * reports Cancel with no parameters. Start and End are not included in the result, so the view
 * must pass whatever it wants returned as the command parameter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace Product.Stock.ViewModels.Bullet
{
    public class SelectDateTimeViewModel : IDialogAware, INotifyPropertyChanged
    {
        public string Title => string.Empty;

        public event Action<IDialogResult> RequestClose;

        public event PropertyChangedEventHandler PropertyChanged;

        private DateTime start;
        public DateTime Start
        {
            get { return start; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind raises
                // no notification.
                if (DateTime.Equals(start, value)) return;
                start = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Start)));
            }
        }

        private DateTime end;
        public DateTime End
        {
            get { return end; }
            set
            {
                if (DateTime.Equals(end, value)) return;
                end = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(End)));
            }
        }

        private DelegateCommand closeCommand;
        public DelegateCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (Equals(closeCommand, value)) return;
                closeCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CloseCommand)));
            }
        }

        private DelegateCommand<object> confireCommand;
        public DelegateCommand<object> ConfireCommand
        {
            get { return confireCommand; }
            set
            {
                if (Equals(confireCommand, value)) return;
                confireCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ConfireCommand)));
            }
        }

        public SelectDateTimeViewModel()
        {
            CloseCommand = new DelegateCommand(CloseMethod);
            // Generic command, so the view can hand a value through CommandParameter into
            // ConfireMethod.
            ConfireCommand = new DelegateCommand<object>(ConfireMethod);
        }

        private void ConfireMethod(object obj)
        {
            var keys = new DialogParameters();
            // The argument is stored as is, possibly null, under the key "result", which the
            // caller must read.
            keys.Add("result", obj);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, keys));
        }

        private void CloseMethod()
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
            // OnDialogOpened expects both keys to be present, as strings in the format
            // ConvertDateTime accepts.
            var start = parameters.GetValue<string>("start");
            var end = parameters.GetValue<string>("end");
            Start = ConvertDateTime(start);
            End = ConvertDateTime(end);
        }

        private DateTime ConvertDateTime(string value)
        {
            // The format needs a four-digit year and two-digit month and day separated by hyphens,
            // with no time part. The result is midnight with DateTimeKind.Unspecified.
            string containerFormat = "yyyy-MM-dd";

            // ParseExact throws on null or on any string that does not match the format exactly.
            // InvariantCulture keeps parsing the same on any user locale.
            return DateTime.ParseExact(value, containerFormat, CultureInfo.InvariantCulture);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
