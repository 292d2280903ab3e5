/*
 * View model for the payment failure page. When navigated to, it reads a PayResultObject from the
 * "PayResultObj" navigation parameter and shows its ResultMessage as FailMessage.
 * IsNavigationTarget always returns true, so an existing instance in the region is reused and its
 * message is overwritten on each navigation.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Core.Event;
using System;

namespace MiveDor.Cashier.Client.ViewModels.Pay.PayResult
{
    public class PayFailViewModel : MiveDorViewModelBase, INavigationAware
    {
        private string failMessage;

        /// <summary>
        /// 失败提示语
        /// </summary>
        public string FailMessage
        {
            get { return failMessage; }
            set
            {
                // An ordinal comparison returns early when the text is unchanged, so no change
                // notification is raised.
                if (string.Equals(failMessage, value, StringComparison.Ordinal))
                    return;

                SetProperty(ref failMessage, value);
            }
        }

        public PayFailViewModel(IRegionManager regionManager)
           : base(regionManager)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var resultObject = navigationContext.Parameters["PayResultObj"] as PayResultObject;
            // A missing or differently typed parameter leaves the previous message on screen.
            if (resultObject == null) return;

            FailMessage = resultObject.ResultMessage;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

    
    }
}
