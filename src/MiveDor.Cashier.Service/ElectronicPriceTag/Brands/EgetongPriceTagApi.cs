/*
 * Pushes products to Egetong electronic price tags over HTTP in signed batches and reports
 * progress through the inherited notification methods. SyncProducts wraps SyncProductCore.
 * SyncProductCore validates the list and Setting, then splits the list into batches of at most
 * MaxBatchSize. For each batch it converts the products with ConvertToProductItem and
 * ConvertToExtend, signs the JSON with the app secret and posts it to Setting.Address. A failed
 * batch throws and stops the remaining batches, and SyncProducts then reports failure and
 * rethrows. Setting must be assigned before SyncProducts is called.
 */
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.ElectronicPriceTag.Brands
{
    public class EgetongPriceTagApi : DefaultProgressingEventHandler, IPriceTagApi
    {
        private readonly ProgressCounter _progressCounter = new ProgressCounter();
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private const int MaxBatchSize = 1000;
        private const int HttpTimeoutSeconds = 30;

        public PriceTagSetting Setting { get; set; }

        /// <summary>
        /// Ends with a completed progress notification in both outcomes, with a flag that marks
        /// success or failure. Exceptions are logged through ExceptionHandler and then rethrown to
        /// the caller.
        /// </summary>
        public void SyncProducts(List<ExtProduct> products)
        {
            try
            {
                SyncProductCore(products);
                var currentProgress = _progressCounter.IncreaseToComplete();
                NotifyStateAndProgresss($"共{products.Count}个商品同步成功", currentProgress, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "易捷通电子价签同步商品出错");
                var currentProgress = _progressCounter.IncreaseToComplete();
                NotifyStateAndProgresss("商品同步失败：" + ex.GetFriendlyMessage(), currentProgress, false);
                throw ex;
            }
        }

        private void SyncProductCore(List<ExtProduct> products)
        {
            // The null-or-empty check and CheckSetting run before any batch math, so batchCount is
            // at least 1 from here on.
            Assert.NotNullAndEmpty(products, "传入的商品为空");
            CheckSetting();

            // Ceiling division: 2500 products give (2500 + 999) / 1000 = 3 batches, and the last
            // of them holds 2500 - 2 * 1000 = 500.
            var batchCount = (products.Count + MaxBatchSize - 1) / MaxBatchSize;
            NotifyState($"待同步的商品数：{products.Count}，共需分{batchCount}批传输");
            // Each batch advances progress by its share of 99, and the final IncreaseToComplete
            // supplies the rest. With 3 batches the share is 1/3 * 99 = 33 before conversion.
            var progressPerBatch = (1f / batchCount * 99).ToInt(0);
            for (var i = 0; i < batchCount; i++)
            {
                var batchNumber = $"[{i + 1}/{batchCount}]";
                var count = (i == batchCount - 1) ? products.Count - i * MaxBatchSize : MaxBatchSize;
                var batchProducts = products.Skip(i * MaxBatchSize).Take(count);
                var message = $"准备同步第{batchNumber}批共{count}个商品";
                _logger.Info(message);
                NotifyState(message);

                var batch = batchProducts.Select(o => ConvertToProductItem(o)).ToList();
                // The sign is the MD5 of the app secret followed by the JSON serialization of this
                // same batch list, which is also the request body. The list must therefore stay
                // unchanged between signing and posting.
                var headers = new Dictionary<string, string>
                {
                    ["app-id"] = Setting.EgetongAppIDCode,
                    ["sign"] = Md5Util.GetMD5WithString(Setting.EgetongAppScret + JsonConvert.SerializeObject(batch), false)
                };

                var response = JsonConvert.DeserializeObject<EgetongApiResponse<object>>(HttpRequestUtil.PostJson(Setting.Address, batch, headers, securityProtocolType: System.Net.SecurityProtocolType.Tls12, timeoutSeconds: HttpTimeoutSeconds));
                if (!response.success)
                {
                    // The error holds the server timestamp converted from Unix time, the vendor
                    // code and the message limited to 100 characters. Throwing here skips every
                    // later batch.
                    var errorMessage = response.msg.ToStringEx().Limit(100, true);
                    throw new ServiceException($"请求失败：{DateTimeUtil.FromUnixTimestamp(response.timestamp).ToDateTimeString()}{response.code}  {errorMessage}");
                }
                message = $"同步第{batchNumber}批商品成功";
                _logger.Info(message);
                var currentProgress = _progressCounter.Increase(progressPerBatch);
                NotifyStateAndProgresss(message, currentProgress, false);
            }
        }

        /// <summary>
        /// Price is always the normal price. Price1 is the VIP price only when it is above zero and
        /// below the normal price, and otherwise the normal price. UsePrice is 3 when there is a
        /// special price, else 2 for a valid VIP price, else 1. For example, normal 10 and VIP 8
        /// without a special give Price1 8 and UsePrice 2.
        /// </summary>
        private EgetongModel ConvertToProductItem(ExtProduct extProduct)
        {
            var productId = extProduct.Id;

            var normalPrice = PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.SalePrice, Setting.IsCheckWeightUnit);
            var vipPrice = PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.VipPrice, Setting.IsCheckWeightUnit);
            var hasVipPriceValid = vipPrice > 0 && vipPrice < normalPrice;
            var usePrice = hasVipPriceValid ? vipPrice : normalPrice;
            var productItem = new EgetongModel
            {
                BarCode = extProduct.BarCode,
                Del = 0,
                Extend = ConvertToExtend(extProduct),
                Name = extProduct.pName,
                Price = normalPrice,
                Price1 = usePrice,
                Sku = productId.ToString(),
                Unit = extProduct.WeightWay == WeightWay.AveragingWeight ? Setting.IsCheckWeightUnit ? Setting.weightUnit : "kg" : extProduct.puName,
                UsePrice = extProduct.HasSpecialPrice ? 3 : hasVipPriceValid ? 2 : 1
            };

            // A special price needs both SpecialStartTime and SpecialEndTime to have values,
            // because .Value throws InvalidOperationException when either is null.
            if (extProduct.HasSpecialPrice)
            {
                productItem.Price2 = PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.SpecialPrice, Setting.IsCheckWeightUnit);
                productItem.Start = ToIsoDateTimeFormat(extProduct.SpecialStartTime.Value);
                // The end time is cut to its date, and Consts.OneDayTimeSpan is added to that
                // midnight; the recorded time of day is dropped.
                productItem.End = ToIsoDateTimeFormat(extProduct.SpecialEndTime.Value.Date.Add(Consts.OneDayTimeSpan));
            }

            return productItem;
        }

        /// <summary>
        /// The best-before text is the day count with the 天 suffix, used only when Expire is set
        /// and ExpireDays is positive; otherwise an empty string is sent.
        /// </summary>
        private Extend ConvertToExtend(ExtProduct extProduct)
        {
            return new Extend
            {
                BestBefore = extProduct.Expire && extProduct.ExpireDays > 0 ? $"{extProduct.ExpireDays}天" : "",
                Brand = extProduct.BrandName,
                Spec = extProduct.SpecName,
                Supplier = extProduct.SupplierName,
                City=extProduct.ProductArea
            };
        }

        private static string ToIsoDateTimeFormat(DateTime promotionStartDate)
        {
            return promotionStartDate.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private string GenereateBatchNo()
        {
            return System.Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// Throws ServiceException when Setting is null, or when the address, app ID or app secret
        /// is null or empty. Every request reads all three of these values.
        /// </summary>
        private void CheckSetting()
        {
            if (Setting == null)
            {
                throw new ServiceException("未设置电子价签");
            }
            if (string.IsNullOrEmpty(Setting.Address) || string.IsNullOrEmpty(Setting.EgetongAppIDCode) || string.IsNullOrEmpty(Setting.EgetongAppScret))
            {
                throw new ServiceException("电子价签设置不完整");
            }
        }
    }
}
