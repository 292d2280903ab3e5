/*
 * Builds a view from its type name: Type.GetType finds the type, the global container creates it,
 * and an unknown name gives null.
 */
using MiveDor.Cashier.Client;
using System;
using System.Windows;

namespace MiveDor.Cashier
{
    public class PosView
    {
        private const string clientTypePrefix = "";

        public static FrameworkElement CreateView(string viewName)
        {
            var uiType = Type.GetType(clientTypePrefix + viewName);
            if (uiType == null)
                return null;

            return (FrameworkElement)GlobalContainer.ContainerProvider.Resolve(uiType);
        }
    }
}
