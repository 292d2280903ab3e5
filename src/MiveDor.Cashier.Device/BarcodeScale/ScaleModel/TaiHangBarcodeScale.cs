/*
 * Drives the TaiHang scale through FBa.dll, loaded from BarcodeScale\TaiHang. The generate methods
 * write comma-separated GB18030 text files into DataPath, and Upload passes those file paths to
 * the native download functions over TCP. Init should run first so the data directory exists. Each
 * generate call deletes its old file and writes a new one only when there is at least one row, and
 * Upload sends only the files that exist. A negative PLU result becomes a ServiceException with
 * text from ErrorCodes, while the hotkey result is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using NLog;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Net;
using MiveDor.Cashier.Infrastructure.Text.Formatting;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Item;

namespace MiveDor.Cashier.Device.BarcodeScale.ScaleModel
{
    /// <summary>
    /// 泰衡条码秤
    /// </summary>
    public class TaiHangBarcodeScale : BarcodeScaleBase
    {
        #region Fields

        /// <summary>
        /// 日志
        /// </summary>
        private readonly static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// CheckDll looks for this file under SdkPath through IsSdkInstalledDefault.
        /// </summary>
        private static readonly string[] AllSdkFiles = { "FBa.dll" };
        #endregion

        #region Const
       

        /// <summary>
        /// 传秤数据使用逗号分隔
        /// </summary>
        private const char FieldSplit = ',';
        //tcp连接方式
        private const int ConnectTcpIp = 0;
        //不显示信息
        private const int ShowTip = 0;

  
        #endregion

        #region Properties
        
        public override BarCodeScaleModel ScaleModel
        {
            get
            {
                return BarCodeScaleModel.TaiHang;
            }
        }

        public override string[] SdkFiles
        {
            get { return AllSdkFiles; }
        }

        public override bool IsUserPort
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 初始化读取的文件的标志
        /// </summary>
        public virtual int FbFlag
        {
            // The default is ShowTip (0). It is passed as iFB only to DownShort, since DownAddPLU
            // always gets 0, and a subclass can override it.
            get { return ShowTip; }
        }
        #endregion

        #region Constructors

        #endregion

        #region Methods
        public override bool CheckDll()
        {
            return IsSdkInstalledDefault();
        }



        public override bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision)
        {

            // The old file is removed first, so a run with no rows leaves no PLU file for Upload
            // to send.
            FileUtil.DeleteFile(PluFile);
            var sb = new StringBuilder();
            foreach (var scaleProduct in scaleProducts)
            {
                var items = new List<string>();
                items.Add(scaleProduct.RightPluCode);//PLU编码1-7
                items.Add(scaleProduct.BarCode);//条形码8-20
                items.Add(scaleProduct.Name.Limit(12, false));//21-32
                // The price check runs after the PLU code, barcode and name were added, but
                // continue drops that partial list, so the product is left out entirely. A price
                // of 9999.99 is kept; 10000 is dropped.
                if (scaleProduct.UnitPrice > MaxPrice)
                {
                    var tag = ProductHelper.GetInfoTag(scaleProduct);
                    _logger.Warn($"{tag}由于价格超过了最大值{MaxPrice}，已移除");
                    continue;
                }
                items.Add(scaleProduct.UnitPrice.ToString());//33-38
                items.Add("0");//皮重39-40
                items.Add("0");//扣重41-42
                items.Add((scaleProduct.NotNegativeValidDays).ToString());//保质期43-45
                items.Add(scaleProduct.WeightWayEnum == WeightWay.ByWeight ? "0" : "1");//46  计价方式
                items.Add("0");//47生产日期1
                items.Add("0");//48生产日期0
                items.Add("0");//49销售日期1
                items.Add("0");//50销售日期0
                items.Add("0");//51配料表
                items.Add("0");//52等级
                string barcodeTypeNo;
                // Maps the configured barcode type to the scale's numeric type code, using 0 for
                // any unmapped type.
                switch (barcodeType)
                {
                    case BarCodeType.Standard: barcodeTypeNo = "1"; break; //根据1秤的digit2Id映射
                    case BarCodeType.PeopleCount: barcodeTypeNo = "2"; break; //根据1秤的digit2Id映射
                    case BarCodeType.PeoplePrice: barcodeTypeNo = "5"; break; //根据1秤的digit2Id映射
                    case BarCodeType.MoneyCount: barcodeTypeNo = "12"; break; //根据1秤的digit2Id映射
                    default: barcodeTypeNo = "0"; break; //根据1秤的digit2Id映射
                }
                items.Add(barcodeTypeNo);
                var labelNo = scaleProduct.labelNo.ToInt(0);
                // Only label numbers 1 to 5 are sent, as their original text. Values such as "7"
                // or "0", or anything that does not convert to 1–5, are sent as "0".
                items.Add(labelNo > 0 && labelNo <= 5 ? scaleProduct.labelNo : "0");//57标签类型
                var rowText = items.JoinToString(",");
                sb.AppendLine(rowText);
            }
            // If every product was skipped or none were given, no file is written and the method
            // still returns true.
            if (sb.Length == 0)
                return true;
            // GB18030 is the encoding noted above for TaiHang files.
            SavePluFile(sb.ToString(), FileEncoding);
            return true;
        }

        public override bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig)
        {
            FileUtil.DeleteFile(HotkeyFile);
            // Only products with a hotkey take part, keyed by its ToInt(0) value and sorted in
            // ascending order. OrderBy is stable, so for equal keys the order in scaleProducts
            // decides which product comes first.
            var hotKeys = scaleProducts
                                .FindAll(o => o.HotKey.IsNotNullAndEmpty())
                                .Select(o => Tuple.Create(o.HotKey.ToInt(0), o))
                                .OrderBy(o => o.Item1);
            // When no product has a hotkey, nothing is written and the old file is already gone.
            if(hotKeys.IsNullOrEmpty())
                return true;
            var sb = new StringBuilder();
            var validHotKeys = new HashSet<int> ();
            foreach (var item in hotKeys)
            {
                var hotKey = item.Item1;
                var scaleProduct = item.Item2;
                // The first product for each key wins. For example, two products on key 3 write a
                // single line "3,<plu>", and the second only logs a warning.
                if (!validHotKeys.Contains(hotKey))
                {
                    sb.AppendLine($"{item.Item1},{scaleProduct.RightPluCode}");
                    validHotKeys.Add(hotKey);
                }
                else
                {
                    _logger.Warn($"{ProductHelper.GetInfoTag(scaleProduct)}由于热键冲突，已被忽略，其热键为：{hotKey}");
                }
            }
            if (sb.Length == 0)
                return true;
            SaveHotkeyFile(sb.ToString(), FileEncoding);
            return true;
        }

        public override string GetInstallUrl()
        {
            return "http://files.example/tools/TaiHang.zip";
        }

        public override void Init()
        {
            // Creates DataPath's directory, so the StreamWriter in SavePluFile and SaveHotkeyFile
            // can create its files there.
            var dir = Path.GetDirectoryName(PluFile);
            FileUtil.EnsureDirectory(dir);
        }

        public override bool TestConnect(string ip, int port)
        {
            // This is a ping only, and the port is ignored.
            return ip.Ping(1);
        }

        public override bool Upload(string ip, int port, bool fullSync)
        {
            int ret;
            if (File.Exists(PluFile))
            {
                // ConnectTcpIp (0) is passed both as the scale number and as the communication
                // style. The ',' separator matches the one used in the generated files.
                ret = DownAddPLU(IntPtr.Zero, ConnectTcpIp, ip, PluFile, ConnectTcpIp, FieldSplit, ShowTip, 0);
                _logger.Info($"同步PLU返回码：{ret}");
                if (ret < 0)
                {
                    // Codes not listed in ErrorCodes still fail; for example, -9 gives "未知错误（-9）".
                    var reason = ErrorCodes.ContainsKey(ret) ? ErrorCodes[ret] : $"未知错误（{ret}）";
                    throw new ServiceException("同步PLU失败，错误：" + reason);
                }
            }
            if (File.Exists(HotkeyFile))
            {
                // The hotkey result is logged but not checked, so Upload returns true even if this
                // transfer reports an error.
                ret = DownShort(IntPtr.Zero, ConnectTcpIp, ip, HotkeyFile, ConnectTcpIp, FieldSplit, ShowTip, FbFlag);
                _logger.Info($"同步热键返回码：{ret}");
            }
            return true;
        }
        #endregion

        #region sdk mapping

        /// <summary>
        /// The DLL is loaded by a relative path on the first call. CharSet.Ansi marshals the IP and
        /// file path as ANSI strings for the stdcall exports.
        /// </summary>
        [DllImport("BarcodeScale\\TaiHang\\FBa.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DownAddPLU(IntPtr apphandle, int chenhao, string addr, string FileName, int ComStyle, char Flag, int sm, int iFB);

        [DllImport("BarcodeScale\\TaiHang\\FBa.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DownShort(IntPtr handler, int chenhao, string addr, string FileName, int ComStyle, char Flag, int sm, int iFB);

        #endregion

        #region Private helper

        //泰衡的csv文件是gb18030格式的
        private static readonly Encoding FileEncoding = Encoding.GetEncoding("GB18030");

        private const string DllPath = @"BarcodeScale\TaiHang\FBa.dll";

        /// <summary>
        /// 最大价格
        /// </summary>
        private const decimal MaxPrice = 9999.99m;

        /// <summary>
        /// 连接的错误码
        /// </summary>
        public static readonly Dictionary<int, string> ErrorCodes = new Dictionary<int, string>
        {
            {-1, "网络不通"},
            {-2, "Socket错误"},
            {-3, "socket联接成功，发送数据错误"},
            {-4, "手动停止传输"},
            {-5, "文件不存在"},
            {-6, "秤没有此功能项"}
        };
        #endregion
    }
}
