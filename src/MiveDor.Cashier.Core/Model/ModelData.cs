/*
 * Message payload published through SendMessageEvent; BaseViewModel compares its ModuleName to
 * skip messages from the receiver's own module and copies its Message text.
 */
using MiveDor.Cashier.Core.ViewModel;

namespace MiveDor.Cashier.Core.Model
{
    public class ModelData : BaseNotificationObject
    {
        private string _moduleName;

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public object Tag { get; set; }
    }
}
