/*
 * Prism event carrying a List of OperationMenus to its subscribers.
 */
using Prism.Events;
using System.Collections.Generic;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Core.Event
{
    public class RefreshOperationMenusEvent: PubSubEvent<List<OperationMenus>>
    {
    }
}
