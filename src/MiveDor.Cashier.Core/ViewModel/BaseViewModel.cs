/*
 * Base view model that listens on SendMessageEvent and copies the Message text of incoming
 * ModelData into its own lazily created ModelData. The subscription filter drops messages whose
 * ModuleName equals this instance's, so a module ignores its own broadcasts; payloads of any other
 * IBaseModel type are ignored in OnSendMessage.
 */
using Prism.Regions;
using Prism.Events;
using Prism.Commands;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Core.Model;
using MiveDor.Cashier.Core.Interface;
using System;

namespace MiveDor.Cashier.Core.ViewModel
{
    public class BaseViewModel : BaseNotify
    {
        public Lazy<ModelData> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        private Lazy<ModelData> _data = new Lazy<ModelData>();

        public BaseViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) : base(regionManager, eventAggregator)
        {
            eventAggregator.GetEvent<SendMessageEvent>().Unsubscribe(OnSendMessage);

            // With keepSubscriberReferenceAlive false, Prism holds the handler weakly, so the
            // subscription lapses once this view model is collected.
            SubscriptionTokens.Add(eventAggregator.GetEvent<SendMessageEvent>().Subscribe(OnSendMessage, ThreadOption.PublisherThread, false, d =>
             {
                 // Both ModuleNames null counts as equal, so such a ModelData is filtered out.
                 if (d is ModelData && (d as ModelData).ModuleName == Data.Value.ModuleName)
                 {
                     return false;
                 }

                 return true;
             }));
        }

        public virtual void OnSendMessage(IBaseModel model)
        {
            if (!(model is ModelData))
                return;

            var item = (model as ModelData);
            Data.Value.Message = "";

            Data.Value.Message = item.Message;
        }
    }
}
