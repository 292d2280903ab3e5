using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Handshow
{
    /// <summary>
    /// 汉朔电子价签：按商户、门店分批上传商品，使用商户证书做双向认证，并报告进度
    /// </summary>
    public class HandshowPriceTagApi : DefaultProgressingEventHandler, IPriceTagApi
    {
        private readonly ProgressCounter _progressCounter = new ProgressCounter();
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private const int MaxBatchSize = 500;
        private const int HttpTimeoutSeconds = 30;
        private const string ItemsPath = "/api/items/batch";

        public PriceTagSetting Setting { get; set; }

        public void SyncProducts(List<ExtProduct> products)
        {
            try
            {
                SyncProductCore(products);
                // Progress is completed on both the success and failure paths, so a listener
                // always sees the operation finish.
                var currentProgress = _progressCounter.IncreaseToComplete();
                NotifyStateAndProgresss($"共{products.Count}个商品同步成功", currentProgress, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "汉朔电子价签同步商品出错");
                var currentProgress = _progressCounter.IncreaseToComplete();
                NotifyStateAndProgresss("商品同步失败：" + ex.GetFriendlyMessage(), currentProgress, false);
                // Rethrown after reporting, so callers still see the failure. Batches sent before
                // the failing one stay uploaded, and later batches are not sent.
                throw;
            }
        }

        private void SyncProductCore(List<ExtProduct> products)
        {
            // This check runs inside the try, so an empty or null list is reported as a failed
            // sync and rethrown.
            Assert.NotNullAndEmpty(products, "传入的商品为空");
            CheckSetting();

            // The certificate is loaded once and reused for every batch in this call.
            var certificate = new X509Certificate2(Setting.HandshowCertFilePath, Setting.HandshowCertKeypass);
            // Ceiling division: 1,201 products give (1201 + 499) / 500 = 3 batches.
            var batchCount = (products.Count + MaxBatchSize - 1) / MaxBatchSize;
            NotifyState($"待同步的商品数：{products.Count}，共需分{batchCount}批传输");
            // Scaled to 99 so the batches together stay below the full count, and
            // IncreaseToComplete finishes it. With 3 batches each step is 1/3 × 99 = 33.
            var progressPerBatch = (1f / batchCount * 99).ToInt(0);
            for (var i = 0; i < batchCount; i++)
            {
                var batchNumber = $"[{i + 1}/{batchCount}]";
                var batchProducts = products.Skip(i * MaxBatchSize).Take(MaxBatchSize).ToList();
                var message = $"准备同步第{batchNumber}批共{batchProducts.Count}个商品";
                _logger.Info(message);
                NotifyState(message);

                var body = JsonConvert.SerializeObject(new
                {
                    merchantCode = Setting.HandshowMerchantCode,
                    storeCode = Setting.HandshowStoreCode,
                    items = batchProducts.Select(ConvertToItem).ToList()
                });
                // Trimming the trailing '/' from Address avoids a double slash before ItemsPath.
                var responseJson = Post(Setting.Address.TrimEnd('/') + ItemsPath, body, certificate);
                var response = JObject.Parse(responseJson);
                var code = (string)response["code"];
                // The code is compared as a string, and both "0" and "200" count as success. A
                // missing code is null and fails.
                if (code != "0" && code != "200")
                {
                    throw new ServiceException($"请求失败：{code} {((string)response["msg"]).ToStringEx().Limit(100, true)}");
                }

                message = $"同步第{batchNumber}批商品成功";
                _logger.Info(message);
                var currentProgress = _progressCounter.Increase(progressPerBatch);
                NotifyStateAndProgresss(message, currentProgress, false);
            }
        }

        private object ConvertToItem(ExtProduct extProduct)
        {
            var normalPrice = PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.SalePrice, Setting.IsCheckWeightUnit);
            var vipPrice = PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.VipPrice, Setting.IsCheckWeightUnit);
            // memberPrice falls back to the normal price unless the VIP price is positive and
            // lower. The promotion end is the end date's midnight plus Consts.OneDayTimeSpan, so
            // the time of day in SpecialEndTime is dropped. HasSpecialPrice with a missing start
            // or end time throws on .Value.
            return new
            {
                sku = extProduct.Id.ToString(),
                barCode = extProduct.BarCode,
                name = extProduct.pName,
                spec = extProduct.SpecName,
                unit = extProduct.WeightWay == WeightWay.Weight ? Setting.IsCheckWeightUnit ? Setting.weightUnit : "kg" : extProduct.puName,
                price = normalPrice,
                memberPrice = vipPrice > 0 && vipPrice < normalPrice ? vipPrice : normalPrice,
                promotionPrice = extProduct.HasSpecialPrice ? PriceHelper.ComputeKiloOrHalfPrice(extProduct.WeightWay, extProduct.SpecialPrice, Setting.IsCheckWeightUnit) : (decimal?)null,
                promotionStart = extProduct.HasSpecialPrice ? extProduct.SpecialStartTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : null,
                promotionEnd = extProduct.HasSpecialPrice ? extProduct.SpecialEndTime.Value.Date.Add(Consts.OneDayTimeSpan).ToString("yyyy-MM-dd HH:mm:ss") : null,
                brand = extProduct.BrandName,
                origin = extProduct.ProductArea
            };
        }

        private static string Post(string url, string body, X509Certificate2 certificate)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // Timeout limits GetRequestStream and GetResponse, and ReadWriteTimeout limits the
            // later stream reads and writes, each 30,000 ms.
            request.Timeout = HttpTimeoutSeconds * 1000;
            request.ReadWriteTimeout = HttpTimeoutSeconds * 1000;
            request.ClientCertificates.Add(certificate);
            var data = Encoding.UTF8.GetBytes(body);
            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for an error HTTP status, so those responses never
            // reach the code check above.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private void CheckSetting()
        {
            if (Setting == null)
            {
                throw new ServiceException("未设置电子价签");
            }
            if (string.IsNullOrEmpty(Setting.Address) || string.IsNullOrEmpty(Setting.HandshowMerchantCode)
                || string.IsNullOrEmpty(Setting.HandshowStoreCode) || string.IsNullOrEmpty(Setting.HandshowCertFilePath))
            {
                throw new ServiceException("电子价签设置不完整");
            }
        }
    }
}
