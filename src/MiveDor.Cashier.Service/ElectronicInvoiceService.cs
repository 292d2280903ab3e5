/*
 * Declares the electronic invoice service with no members of its own, so it offers only what
 * BaseService provides.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Service.Interface;
using System.Net.Http;

namespace MiveDor.Cashier.Service
{
    public class ElectronicInvoiceService : BaseService, IElectronicInvoiceService
    {
    }
}
