/*
 * Prints product labels by combining a template read from a JSON file under app data with the
 * printer setting stored in the local config table. Both the test print and the product-change
 * print go through the private Print. Print returns a (false, message) tuple instead of throwing
 * when the template or printer is missing. Otherwise it builds print data with the store name and
 * passes it to LabelPrintExecutor along with the printer's brand. OnProductInfoChanged does not
 * wait for printing, and a false result is only written to the log.
 */
using Mapster;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Dtos.LabelPrint;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Print.LabelPrinter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Sys
{
    /// <summary>
    /// 标签打印服务：读取标签模板与标签打印机设置，把商品按模板打印成标签
    /// </summary>
    public class LabelPrinteService
    {
        /// <summary>
        /// Used to log failed results of the print that OnProductInfoChanged does not wait for.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 标签打印机设置在本地配置表中的键
        /// </summary>
        public const string LabelPrinterConfigKey = "LabelPrinterSetting";

        /// <summary>
        /// 标签模板文件（全部类型的模板列表，JSON）
        /// </summary>
        public static string LabelTemplatePath => FileUtil.GetAppDataPath("Config", "LabelPrintTemplet1.conf");

        /// <summary>
        /// The printer setting is read through this service under LabelPrinterConfigKey.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();

        /// <summary>
        /// 当前使用的标签打印机设置，未设置时为null
        /// </summary>
        public LabelPrinterModel GetUsingLabelPrinterModel()
        {
            return _dictionaryService.GetConfigModel<LabelPrinterModel>(LabelPrinterConfigKey);
        }

        /// <summary>
        /// 读取全部标签模板，模板文件不存在时为空列表
        /// </summary>
        public List<LabelTemplateModel> GetAllLabelTemplates()
        {
            if (!File.Exists(LabelTemplatePath))
            {
                return new List<LabelTemplateModel>();
            }
            // A file holding the JSON literal null deserializes to null; the ?? keeps the result a
            // non-null list.
            return JsonConvert.DeserializeObject<List<LabelTemplateModel>>(FileUtil.ReadText(LabelTemplatePath)) ?? new List<LabelTemplateModel>();
        }

        /// <summary>
        /// 用示例商品按指定模板试打印一张标签
        /// </summary>
        public Task<Tuple<bool, string>> TestPrint(LabelTemplateModel labelTemplate, LabelPrinterModel labelPrinter)
        {
            // Uses a sample product from LabelContentHelper, so a test print does not need real
            // product data.
            return Print(labelTemplate, labelPrinter, new List<LabelPrintmodel> { LabelContentHelper.GetDemoLabelPrintModel() });
        }

        /// <summary>
        /// 按指定类型的默认模板（无默认时取该类型的第一个模板）打印商品标签
        /// </summary>
        /// <param name="products">要打印的商品（每个商品的打印份数在PrintCountString中）</param>
        /// <param name="labelType">标签模板类型</param>
        public void OnProductInfoChanged(List<LabelPrintDto> products, int labelType)
        {
            if (products.IsNullOrEmpty())
            {
                return;
            }

            // Example: with templates A(type 1), B(type 1, default) and C(type 2), labelType 1
            // picks B. Without a default it picks A. With no type-1 template the result is null,
            // and Print then fails with "未设置标签模板", which is only logged.
            var templates = GetAllLabelTemplates().FindAll(o => o.LabelType == labelType);
            var template = templates.FirstOrDefault(o => o.IsDefaultTemplate) ?? templates.FirstOrDefault();
            // Mapster maps each dto to LabelPrintmodel by matching member names.
            var printItems = products.Select(o => o.Adapt<LabelPrintmodel>()).ToList();
            // The task is not awaited, so this method returns before printing finishes; only a
            // false result is logged, as a warning.
            Print(template, GetUsingLabelPrinterModel(), printItems).ContinueWith(task =>
            {
                if (!task.Result.Item1)
                {
                    _logger.Warn("标签打印失败：" + task.Result.Item2);
                }
            });
        }

        private static Task<Tuple<bool, string>> Print(LabelTemplateModel labelTemplate, LabelPrinterModel labelPrinter, List<LabelPrintmodel> printItems)
        {
            if (labelTemplate == null)
            {
                return Task.FromResult(Tuple.Create(false, "未设置标签模板"));
            }
            if (labelPrinter == null)
            {
                return Task.FromResult(Tuple.Create(false, "未设置标签打印机"));
            }

            // Missing store info gives an empty store name, not a failure.
            var storeName = ShareData.PosStoreInfo?.Sname ?? "";
            var printData = LabelContentHelper.BuildPrintData(labelTemplate, labelPrinter, printItems, storeName);
            // The printer brand selects how LabelPrintExecutor sends the data.
            return LabelPrintExecutor.Print(labelPrinter.Brand, printData);
        }
    }
}
