// Stand-in for the barcode-scale vendor drivers that this program does not ship (their SDKs, PLU
// file formats and upload calls are the vendors' own). It checks for the model's SDK folder and
// tries a TCP connection; the file and upload steps report that the driver is missing and fail.
using System;
using System.Collections.Generic;
using System.IO;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using NLog;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 未随本程序提供厂家驱动的条码秤
    /// </summary>
    public abstract class UnshippedVendorBarcodeScale : BarcodeScaleBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 厂家SDK目录存在即视为已部署
        /// </summary>
        public override bool CheckDll()
        {
            return Directory.Exists(SdkPath);
        }

        public override string GetInstallUrl()
        {
            // No install package of this vendor is known, so the manager answers "不支持在线安装".
            return "";
        }

        public override void Init()
        {
            ReportDriverMissing("初始化");
        }

        public override bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision)
        {
            return ReportDriverMissing("生成PLU文件");
        }

        public override bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig)
        {
            return ReportDriverMissing("生成热键文件");
        }

        public override bool TestConnect(string ip, int port)
        {
            try
            {
                return SocketHelper.CheckSocketConnect(ip, port);
            }
            catch (Exception ex)
            {
                _logger.Info(string.Format("{0},{1}检测连接发生异常", ex, ScaleModel.GetDescription()));
                return false;
            }
        }

        public override bool Upload(string ip, int port, bool fullSync)
        {
            return ReportDriverMissing("传秤");
        }

        /// <summary>
        /// 通知未包含厂家驱动
        /// </summary>
        private bool ReportDriverMissing(string step)
        {
            var msg = $"{ScaleModel.GetDescription()}条码秤{step}失败：本程序未包含该厂家的条码秤驱动";
            _logger.Warn(msg);
            NotifyState(msg);
            return false;
        }
    }
}
