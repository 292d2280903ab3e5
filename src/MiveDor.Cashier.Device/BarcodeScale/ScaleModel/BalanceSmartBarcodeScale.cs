/*
 * Drives a scale that takes product data over HTTP rather than through a vendor SDK.
 * GeneratePLUFile writes nothing and only stores its arguments in instance fields. Upload then
 * reads those fields to build one 13-column CSV row per product, so GeneratePLUFile must run first
 * on the same instance. With fullSync, Upload first posts the clear request, then posts the CSV to
 * port 2405 of the given IP, and finally saves a timestamped copy of the CSV under DataPath. An
 * HTTP status of 400 or above raises ServiceException and ends Upload.
 */
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Net;
using MiveDor.Cashier.Infrastructure.Text.Formatting;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;
using System;
using System.Collections.Generic;
using System.Net;

namespace MiveDor.Cashier.Device.BarcodeScale.ScaleModel
{
    /// <summary>
    /// 启大条码秤
    /// </summary>
    public class BalanceSmartBarcodeScale : BarcodeScaleBase
    {
        /// <summary>
        /// 日志
        /// </summary>
        private readonly static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// GeneratePLUFile sets these fields together, and Upload and GetBarcodeTypeNo read them. A
        /// second GeneratePLUFile call replaces them. Before the first call _scaleProducts is null,
        /// and the loop in Upload throws NullReferenceException.
        /// </summary>
        private BarcodeScaleItem _scale;
        private List<ScaleProduct> _scaleProducts;
        private BarCodeType _barcodeType;
        private string _barcodeSign;
        private int _amountPrecision;
        private int _weightPrecision;

        #region Properties
        /// <summary>
        /// 是否需要指定端口连接（false：tcp，true：client）（default：false）
        /// </summary>
        public override bool IsUserPort
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 条码秤型号
        /// </summary>
        public override BarCodeScaleModel ScaleModel
        {
            get
            {
                return BarCodeScaleModel.BalanceSmart;
            }
        }
        #endregion

        /// <summary>
        /// This model communicates over plain HTTP and needs no local SDK files, so there is
        /// nothing to check.
        /// </summary>
        public override bool CheckDll()
        {
            return true;
        }

        /// <summary>
        /// 由于平衡车不分热键文件和PLU文件，所以只会创建plu文件（文件中包括了热键商品）
        /// </summary>
        /// <param name="scaleProducts"></param>
        /// <param name="barcodeConfig"></param>
        /// <returns></returns>
        public override bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig)
        {
            return true;
        }

        public override bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision)
        {
            // The list is kept by reference, so changes made to that same list before Upload show
            // up in the CSV.
            _scale = barcodeScaleItem;
            _scaleProducts = scaleProducts;
            _barcodeType = barcodeType;
            _barcodeSign = barcodeSign;
            _amountPrecision = amountPrecision;
            _weightPrecision = weightPrecision;
            return true;
        }

        public override string GetInstallUrl()
        {
            return "";
        }

        public override void Init()
        {

        }

        public override bool TestConnect(string ip, int port)
        {
            // This only checks reachability by ping; neither the port nor the HTTP service on 2405
            // is tested.
            return ip.Ping(1);
        }

        public override bool Upload(string ip, int port, bool fullSync)
        {
            // The column order here fixes what each row index below means. A new column needs both
            // a new head entry and a value at the same index in row.
            var head = new[] { "goodsid", "goodsname", "unit", "spell", "item_no" /*条码*/,
                "deptid", "price", "price_model", "label_no", "barcode_type", "price2" /*VIP价格*/,"price4" /*原价 也就是秤上价格*/,"shelflife" /*保质期天数*/};
            var data = new List<string[]>();
            foreach (var barcodeScaleItemProduct in _scaleProducts)
            {
                var row = new string[head.Length];

                row[0] = barcodeScaleItemProduct.RightPluCode.ToInt(0).ToString();  // 没有plu码用0来表示
                // The product name is cut to 30 characters with Limit before it is sent.
                row[1] = barcodeScaleItemProduct.Name.Limit(30, false);
                row[2] = barcodeScaleItemProduct.WeightWayEnum == WeightWay.ByWeight ? "kg" : "个";// weightWay:0采购及自选秤计量方式kg/个；1销售kg/销售个
                row[3] = barcodeScaleItemProduct.MnemonicCode ?? "";                               // 1秤用6个字符，2秤用3个字符
                row[4] = barcodeScaleItemProduct.BarCode;
                row[5] = _barcodeSign;// 部门码用于区分商场，此属性上传是用作条码标记
                row[6] = FormatPrice(barcodeScaleItemProduct.UnitPrice);
                row[7] = barcodeScaleItemProduct.WeightWayEnum == WeightWay.ByWeight ? "0" : "1"; // price_model;0-计重【不计重的一切对应的都是1】
                row[8] = barcodeScaleItemProduct.labelNo.IsNotNullAndEmpty() ? barcodeScaleItemProduct.labelNo : "0";   // 标签类型，1秤没有这个属性
                // The result depends only on the cached barcode type, sign and precisions, so
                // every row gets the same value.
                var barcodeTypeNo = GetBarcodeTypeNo();
                row[9] = barcodeTypeNo;
                row[10] = FormatPrice(barcodeScaleItemProduct.FinalVipPrice);
                row[11] = FormatPrice(barcodeScaleItemProduct.OriginalPrice);
                // A negative shelf life is sent as 0; for example, ValidDays -3 becomes "0".
                row[12] = Math.Max(barcodeScaleItemProduct.ValidDays, 0).ToString();

                data.Add(row);
            }
            // The clear request goes out before the goods. PostApi throws on an error status, so a
            // failed clear stops Upload before any goods are sent.
            if (fullSync)
            {
                ClearAllProducts(ip);
                var resultMsg = "本次为全量传秤模式，已清空秤内商品";
                if(_logger.IsDebugEnabled)
                {
                    _logger.Debug(resultMsg);
                }
                // NotifyState reports the clear to the caller even when debug logging is off.
                base.NotifyState(resultMsg);
            }
            // CsvUtil joins the header and rows into one text, which serves as both the request
            // body and the local copy.
            var csv = CsvUtil.GenerateText(head, data);
            UploadProducts(ip, csv);
            // This line runs only if UploadProducts did not throw, so the saved copy matches data
            // the scale accepted.
            SaveDataLog(csv);
            return true;
        }

        /// <summary>
        /// 如果有其他的type可以在这加映射
        /// BarCodeTypeNo-26 27 28 29  09
        /// 例如：90-28-2700-000-12345-8-02-01 
        /// </summary>
        /// <returns></returns>
        private string GetBarcodeTypeNo()
        {
            string result;
            // Only a 2-character sign takes the short-form codes, and a null sign is treated as
            // length 2. Any other length, such as "2" or "210", takes the else branches.
            var eanCodeSignBits = _barcodeSign?.Length ?? 2; // 取barCodeSign 值
            switch (_barcodeType)
            {
                // 由于商品条码一共就13位，前两位是printType (46、07、08、const方式)
                case BarCodeType.Standard:
                    result = eanCodeSignBits == 2 ? "02" : "22";
                    break;
                // 人秤码计价 超市一般用这个 重量小数默认是3
                case BarCodeType.PeopleCount: // 09 新的中型超市
                    if (eanCodeSignBits == 2)
                    {
                        // For example, sign "21" with weight precision 3 gives "07", and sign "2"
                        // with weight precision 1 gives "28". Any precision other than 0 or 1
                        // lands on the last code.
                        if (_weightPrecision == 0)
                            result = "09";
                        else if (_weightPrecision == 1)
                            result = "08";
                        else
                            result = "07";
                    }
                    else
                    {
                        if (_weightPrecision == 0)
                            result = "29";
                        else if (_weightPrecision == 1)
                            result = "28";
                        else
                            result = "27";

                    }
                    break;
                case BarCodeType.PeoplePrice: // 老的 小超市
                    if (eanCodeSignBits == 2)
                    {
                        // With a 2-character sign, "47" needs weight precision 2 together with
                        // amount precision 0. Every other combination gives "46".
                        if (_weightPrecision == 2 && _amountPrecision == 0)
                            result = "47";
                        else
                            result = "46";
                    }
                    else
                    {
                        if (_weightPrecision == 0)
                            result = "32";
                        else if (_weightPrecision == 1)
                            result = "31";
                        else
                            result = "30";

                    }
                    break;
                // 金额码计价 42 41 40 充重方式（cashWeight）强制小数位数为0订 但是2个条码前缀是48
                case BarCodeType.MoneyCount:
                    if (eanCodeSignBits == 2)
                    {
                        // For a 2-character sign the precisions play no part here.
                        result = "48";
                    }
                    else
                    {
                        if (_weightPrecision == 0)
                            result = "42";
                        else if (_weightPrecision == 1)
                            result = "41";
                        else
                            result = "40";
                    }
                    break;
                default:
                    // Unmapped types get the same code as Standard with a 2-character sign.
                    result = "02";
                    break;
            }

            return result;
        }

        /// <summary>
        /// 生成传秤日志
        /// </summary>
        /// <param name="csvText">CSV大文本</param>
        private void SaveDataLog(string csvText)
        {
            // A failed save goes to ExceptionHandler and is not rethrown, so Upload still returns
            // true after a successful post.
            try
            {
                // 在data目录中保存一份传秤文件备份（txt）
                FileUtil.SaveText(FileUtil.GenerateTimeBasedFileName(".txt", DataPath), csvText);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "保存商品日志出错");
            }
        }

        private static string FormatPrice(decimal price)
        {
            // Prices are sent rounded to 2 decimal places by NumberUtil.RoundFixed.
            return NumberUtil.RoundFixed(price, 2).ToString();
        }

        /// <summary>
        /// 上传商品数据到秤
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="csvProductData"></param>
        private void UploadProducts(string ip, string csvProductData)
        {
            PostApi(ip, "/table/goods", csvProductData);
            return;

        }

        /// <summary>
        /// 清空秤内商品
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private void ClearAllProducts(string ip)
        {
            // The clear request has no body; the path alone selects the action.
            PostApi(ip, "/table/goods/all", null);
            return;

        }

        /// <summary>
        /// 请求条码秤API
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="apiPath"></param>
        /// <param name="body"></param>
        private void PostApi(string ip, string apiPath, string body)
        {
            // The scale is always addressed on port 2405 at the trimmed IP, and the port given to
            // Upload is not used.
            var url = UrlHelper.Compose($"http://{ip?.Trim()}:2405", apiPath);

            // The value returned by Post is not used. The outcome is read right after from
            // GetLastHttpStatusCode, so no other request may run between these two calls.
            HttpRequestUtil.Post(url, body, HttpContentType.PlainText.GetName());

            //检查http状态码
            var statusCode = HttpRequestUtil.GetLastHttpStatusCode();
            // Any 4xx or 5xx status counts as a failure here.
            if (statusCode == HttpStatusCode.NotFound || statusCode == HttpStatusCode.Conflict || (int)statusCode >= 400)
            {
                // The numeric status, for example 500, is carried in the message that reaches the
                // caller of Upload.
                throw new ServiceException($"传秤失败，秤接口返回了错误，http状态码：{(int)statusCode}");
            }
        }
        
    }
}
