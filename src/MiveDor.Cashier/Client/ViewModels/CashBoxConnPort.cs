/*
 * Plain data holder that pairs a connection-way index and a display name with an untyped
 * connection object; its empty constructor leaves the name and object null and the index zero.
 */
using Prism.Commands;
using Prism.Ioc;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Dtos;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Modules.ViewModels;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.UI.Manage;
using System.Windows;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.Vo;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class CashBoxConnPort
    {
        public int ConnWayIndex { get; set; }

        public string ShowName { get; set; }

        /// <summary>
        /// Typed as object, so a reader must cast it back to the type that goes with its connection
        /// way.
        /// </summary>
        public object ConnObject { get; set; }
        public CashBoxConnPort()
        {

        }
    }
}
