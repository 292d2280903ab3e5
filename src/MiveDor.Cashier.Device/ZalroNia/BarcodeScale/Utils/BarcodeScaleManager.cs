/*
 * Runs the cashier's barcode scale tasks: install checks, connection tests, and uploading product
 * lists to one or many scales. Each task asks BarcodeScaleFactory for a fresh device object, then
 * calls CheckDll, Init, file generation and Upload on it in that order. The shared IsRunning flag
 * makes TestConnect refuse to start while another test or upload holds it. DoUpload runs one
 * upload at a time by locking on the instance and uses TestConnect with setRunningState false so
 * its own held flag does not block it. Progress and results go out through the inherited Notify
 * methods to the handler DoUpload sets on each call.
 */
using ZalroNia.BarcodeScale.BarcodeScale;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripheral.BarcodeScales;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalroNia.BarcodeScale.Utils
{
    /// <summary>
    /// Inherits ProgressingHandler and the NotifyState, NotifyFailed and NotifySuccess methods that
    /// DoUpload uses to report progress.
    /// </summary>
    public class BarcodeScaleManager : DefaultProgressingEventHandler
    {
        #region 属性

        /// <summary>
        /// True while a connection test (with setRunningState) or an upload is in progress.
        /// TestConnect reads it to refuse overlapping work. Only the finally blocks reset it.
        /// </summary>
        public bool IsRunning { get; private set; }
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region 单例

        /// <summary>
        /// All callers that go through Instance share one object, so they also share its IsRunning
        /// flag and the lock taken in DoUpload.
        /// </summary>
        public static BarcodeScaleManager Instance { get { return Singleton<BarcodeScaleManager>.Instance; } }

        #endregion

        #region 方法



        /// <summary>
        /// Returns (true, url) when the scale reports a non-empty install URL. An empty URL gives
        /// (false, "online install not supported"). Any exception, including the ArgumentException
        /// the factory throws for None or an unmapped model, is logged and gives the generic
        /// failure tuple.
        /// </summary>
        public Tuple<bool, string> GetInstallUrl(BarCodeScaleModel brand)
        {
            try
            {
                var barcodeScale = BarcodeScaleFactory.GetScale(brand);
                if (barcodeScale != null)
                {
                    var installUrl = barcodeScale.GetInstallUrl();
                    if (string.IsNullOrEmpty(installUrl)) return new Tuple<bool, string>(false, "不支持在线安装");

                    return new Tuple<bool, string>(true, installUrl);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("{0},获取秤安装地址异常", ex));
            }
            return new Tuple<bool, string>(false, "获取秤安装地址异常");
        }

        public Tuple<bool, string> CheckInstall(BarCodeScaleModel brand)
        {
            try
            {
                // None means no scale is configured, so it counts as installed. It must be handled
                // here because the factory has no case for None and would throw.
                if (brand == BarCodeScaleModel.None)
                {
                    return new Tuple<bool, string>(true, "已安装");
                }
                var barcodeScale = BarcodeScaleFactory.GetScale(brand);
                if (barcodeScale != null)
                {
                    // Whether the install succeeded depends only on the device's own CheckDll
                    // result.
                    if (barcodeScale.CheckDll())
                        return new Tuple<bool, string>(true, "已安装");
                    return new Tuple<bool, string>(false, "未安装该秤所需组件");
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("{0},检测秤安装异常", ex));
            }
            // Reached only after an exception has been logged in the catch block above.
            return new Tuple<bool, string>(false, "检测秤安装异常");

        }

        /// <summary>
        /// 测试秤连接是否正常
        /// </summary>
        /// <param name="scaleItem"></param>
        /// <param name="setRunningState"></param>
        /// <returns></returns>
        public ScaleItemOperateResult TestConnect(BarcodeScaleItem scaleItem, bool setRunningState = true)
        {
            // Starts as a failed result built from the item, so each early return below reports
            // failure unless Success is later set.
            var result = scaleItem.ToScaleItemResultFailed();
            // The busy check applies only when this call manages the flag. DoUpload passes false
            // because it has already set IsRunning. Without that, its own pre-upload test would
            // always come back as "please wait".
            if (setRunningState && IsRunning)
            {
                result.ErrorMessage = "请等待执行完成";
                return result;
            }
            try
            {
                // The flag is set only after the busy check passes. The finally block clears it on
                // every exit path, including the early returns below.
                if (setRunningState)
                {
                    IsRunning = true;
                }

                if (scaleItem == null)
                {
                    result.ErrorMessage = "条码秤不能为空";
                    return result;
                }
                var scale = BarcodeScaleFactory.GetScale(scaleItem.ScaleModel);
                if (scale == null)
                {
                    result.ErrorMessage = "尚不支持该秤";
                    return result;
                }
                if (!scale.CheckDll())
                {
                    result.ErrorMessage = "未安装该秤所需组件";
                    return result;
                }

                // The item's Port is converted with GetInt. The boolean from the device check
                // becomes Success, and only a false result adds an error message.
                var success = scale.CheckPingOrClientConnect(scaleItem.IpAddress, scaleItem.Port.GetInt());
                result.Success = success;

                if (!success)
                {
                    result.ErrorMessage = "秤连接失败";
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are handled and turned into a failed result with a friendly message,
                // so TestConnect returns a result instead of throwing.
                ExceptionHandler.Handle(ex, "测试条码秤连接出错");
                result.ErrorMessage = "秤连接异常:" + ExceptionHandler.GetFriendlyMessage(ex);
                return result;
            }
            finally
            {

                // The flag is cleared only when this call set it, so a DoUpload calling with false
                // keeps its own IsRunning untouched.
                if (setRunningState)
                {
                    IsRunning = false;
                }
            }
        }

        /// <summary>
        /// 测试多个秤
        /// </summary>
        /// <param name="scaleItems"></param>
        /// <param name="setRunningState"></param>
        /// <returns></returns>
        public IList<ScaleItemOperateResult> TestConnects(IList<BarcodeScaleItem> scaleItems, bool setRunningState = true)
        {
            // Despite its name, the list holds one result for every item, successful or not, in
            // input order.
            var scalefailed = new List<ScaleItemOperateResult>();
            foreach (var scaleItem in scaleItems)
            {
                // The try/catch covers anything TestConnect lets escape, so one failing item still
                // yields a failed result and the remaining items are still tested.
                try
                {
                    scalefailed.Add(TestConnect(scaleItem, setRunningState));

                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "测试秤连接出错");
                    var result = scaleItem.ToScaleItemResultFailed(ex.GetFriendlyMessage());
                    scalefailed.Add(result);
                }
            }
            return scalefailed;
        }


        /// <summary>
        /// 同步商品
        /// </summary>
        /// <param name="barCodeConfig"></param>
        /// <param name="scaleItem"></param>
        /// <param name="scaleProducts"></param>
        /// <param name="fullSync"></param>
        /// <param name="progressingEventHandler">进度事件处理器</param>
        /// <returns></returns>
        public ScaleItemOperateResult DoUpload(BarCodeConfig barCodeConfig, BarcodeScaleItem scaleItem, List<ScaleProduct> scaleProducts, bool fullSync, ProgressingEventHandler progressingEventHandler)
        {
            // The debug line goes out before the lock is taken, so a gap before the "got
            // execution" line in the log means time spent waiting behind another upload.
            if(_logger.IsDebugEnabled)
                _logger.Debug($"等待执行权");
            // Locking the instance makes concurrent DoUpload calls, and so every DoUploads batch
            // through Instance, run one after another. The nested TestConnects call does not take
            // this lock, so it cannot block against it.
            lock (this)
            {
                // The handler is replaced on every call. A DoUploads batch passes null and so
                // replaces any handler left by an earlier call.
                this.ProgressingHandler = progressingEventHandler;//设置进度事件处理器
                var title = scaleItem.GetFriendlyTag();
                //默认失败
                var result = scaleItem.ToScaleItemResultFailed();

                #region 参数验证
                if (scaleItem == null)
                {
                    result.ErrorMessage ="条码秤不能为空";
                    return result;
                }
                #endregion
                try
                {
                    // Set inside the lock so that TestConnect calls from elsewhere report busy for
                    // the length of the upload.
                    IsRunning = true;
                    if(_logger.IsDebugEnabled)
                        _logger.Debug($"已获得执行权");
                    #region 测试连通性
                    // The connection test runs only when IpAddress passes GlobalUtils.IsIp.
                    // Otherwise it is skipped and the upload goes ahead without a pre-check.
                    if (GlobalUtils.IsIp(scaleItem.IpAddress))
                    {
                        // setRunningState false lets the test run while this upload holds
                        // IsRunning, and stops the test's finally block from clearing it early. A
                        // single input item always yields exactly one result.
                        var testResult = this.TestConnects(new List<BarcodeScaleItem> { scaleItem }, setRunningState: false);
                        if (testResult.Count == 1 && !testResult.First().Success)
                        {
                            var message = $"{title}传秤失败：{testResult.First().ErrorMessage}";
                            _logger.Info(message);
                            this.NotifyFailed(message);
                            result.ErrorMessage = message;
                            return result;
                        }
                    }
                    #endregion
                    #region 获取所有支持的PLU商品（此步骤可能会耗时很久）

                    string msg;
                    string barcodeSign = barCodeConfig.BarCodeIdentification;

                    // Keeps only products whose BarCode passes IsValidProductCode for the
                    // configured barcode sign. The rest are reported below and left out of every
                    // later step.
                    var availableProducts = scaleProducts.FindAll(o => BarcodeScaleHelper.IsValidProductCode(o.BarCode, barcodeSign));

                    msg = $"{title}条码标识：{barcodeSign}, 长度校验成功的商品数：{availableProducts.Count}";
                    _logger.Info(msg);
                    var productCount = availableProducts.Count;

                    //商品数差异
                    if (productCount < scaleProducts.Count)
                    {
                        // FindAll returns the same objects, so Except leaves exactly the rejected
                        // products. Except also drops repeated entries.
                        var ignoredProducts = scaleProducts.Except(availableProducts).ToList();
                        var builder = new StringBuilder();
                        builder.AppendLine($"以下{ignoredProducts.Count}个商品由于条码长度过长，已被忽略。预期商品条码长度应不超过6位，这样才能正确生成包装码。");
                        foreach (var product in ignoredProducts)
                        {
                            builder.AppendLine(product.BarCode + " " + product.Name);
                        }
                        var ignoredMessage = builder.ToString();
                        _logger.Warn(ignoredMessage);
                        this.NotifyState(ignoredMessage);
                        msg = $"剩余有效商品数：{productCount}";
                        _logger.Info(msg);
                        this.NotifyState(msg);
                    }
                    // If nothing passes the filter, the upload counts as a success without
                    // building a device object or sending anything.
                    if (availableProducts.IsNullOrEmpty())
                    {
                        msg = $"{title}传秤成功（没有需要同步的商品）";
                        _logger.Info(msg);
                        result.Success = true;
                        result.ErrorMessage = msg;
                        this.NotifySuccess(msg);
                        return result;
                    }
                    #endregion
                    #region 操作秤并上传（此步骤可能会耗时较久）


                    // A second device object is built with the caller's handler, so device-level
                    // progress goes to the same place as this method's notifications.
                    var scale = BarcodeScaleFactory.GetScale(scaleItem.ScaleModel, progressingEventHandler);
                    if (scale == null)
                    {
                        msg = $"暂不支持该秤型号";
                        _logger.Info(msg);
                        result.ErrorMessage = msg;
                        this.NotifyFailed(msg);
                        return result;
                    }
                    // A missing component stops the upload before Init or any write to the device.
                    if (!scale.CheckDll())
                    {
                        msg = $"未安装该秤所需组件";
                        _logger.Info(msg);
                        result.ErrorMessage = msg;
                        this.NotifyFailed(msg);
                        return result;
                    }
                    #region
                    scale.Init();

                    var barcodeType = barCodeConfig.BarCodeType;
                    var barcodeAmountAccuracy = barCodeConfig.BarCodeAmountAccuracy;//数量精确度
                    var barcodeWeightAccuracy = barCodeConfig.BarCodeWeightAccuracy;//重量精确度
                    // The empty-sign check runs after filtering and Init but before any barcode
                    // type, PLU or hot key data is sent or generated.
                    if (string.IsNullOrEmpty(barcodeSign))
                    {
                        msg = $"条码秤条码标识为空";
                        _logger.Warn(msg);
                        result.ErrorMessage = msg;
                        this.NotifyFailed(msg);
                        return result;
                    }
                    // The barcode type is pushed to the device before the PLU file is generated.
                    // A failed PLU file stops the upload; hot key file results are only reported.
                    scale.SetScaleBardCodeType(scaleItem.IpAddress, scaleItem.Port.ToInt(),barcodeType);
                    // The PLU file is built only from the filtered products, using the configured
                    // barcode type, sign and quantity and weight accuracies.
                    var generateFileSuccess = scale.GeneratePLUFile(scaleItem, availableProducts, barcodeType, barcodeSign,barcodeAmountAccuracy,barcodeWeightAccuracy);
                    msg = $"生成PLU文件" + generateFileSuccess.ToSuccessOrFailed();
                    _logger.Info(msg);
                    this.NotifyState(msg);
                    if (!generateFileSuccess)
                    {
                        msg = title + "传秤失败：" + msg;
                        result.ErrorMessage = msg;
                        this.NotifyFailed(msg);
                        return result;
                    }
                    // Hot key files are generated only when the scale item enables them. Their
                    // success or failure is reported as state and never changes the result.
                    if (scaleItem.EnableHotKey)
                    {
                        var generateHotkeySuccess = scale.GenerateHotKeyFile(availableProducts, barCodeConfig);
                        msg = $"生成热键文件" + generateHotkeySuccess.ToSuccessOrFailed();
                        _logger.Info(msg);
                        this.NotifyState(msg);
                    }
                    #endregion
                    // Upload exceptions are caught here, so they produce a failed result reported
                    // through NotifyState rather than NotifyFailed or the outer handler.
                    try
                    {
                        var syncSuccess = scale.Upload(scaleItem.IpAddress, scaleItem.Port.GetInt(), fullSync);
                        msg = title + "传秤" + syncSuccess.ToSuccessOrFailed();
                        result.Success = syncSuccess;
                        if (syncSuccess)
                        {
                            // For example, with 97 products a successful upload message ends with
                            // "(97 products updated)".
                            var syncProductMsg = productCount > 0 ? $"{productCount}个" : "无";
                            msg += $"（{syncProductMsg}商品更新）";
                        }
                        result.ErrorMessage = msg;
                    }
                    catch (Exception ex)
                    {
                        result.Success = false;
                        msg = title + "传秤失败：" + ex.GetFriendlyMessage();
                        result.ErrorMessage = msg;
                    }
                    _logger.Info(msg);
                    this.NotifyState(msg);
                    return result;
                    #endregion
                }
                catch (Exception ex)
                {
                    // Catches failures from the connection test, filtering, device setup or file
                    // generation. It logs them through ExceptionHandler and notifies failure.
                    ExceptionHandler.Handle(ex, title + "传秤出错");
                    var message = title + "传秤出错：" + ex.GetFriendlyMessage();
                    result.ErrorMessage = message;
                    this.NotifyFailed(message);
                    return result;
                }
                finally
                {
                    // Clears the flag on every path that entered the try. The null-item return
                    // above happens before IsRunning is set.
                    IsRunning = false;
                }
            }
        }

        /// <summary>
        /// 多个秤
        /// </summary>
        /// <param name="barCodeConfig"></param>
        /// <param name="scaleItems"></param>
        /// <param name="scaleProducts"></param>
        /// <param name="fullSync"></param>
        /// <returns></returns>
        public IList<ScaleItemOperateResult> DoUploads(BarCodeConfig barCodeConfig, IList<BarcodeScaleItem> scaleItems, List<ScaleProduct> scaleProducts, bool fullSync)
        {
            // Scales are uploaded one after another with a null progress handler. Each DoUpload
            // takes the instance lock in turn, so the batch waits behind any upload already
            // running.
            var result = new List<ScaleItemOperateResult>();
            foreach (var scaleItem in scaleItems)
            {
                try
                {
                    result.Add(DoUpload(barCodeConfig, scaleItem, scaleProducts, fullSync, null));
                }
                catch (Exception ex)
                {
                    // An exception that escapes DoUpload still gets a failed result, which copies
                    // the item's identifying fields so the caller can tell which scale failed.
                    result.Add(new ScaleItemOperateResult
                    {
                        Success = false,
                        ErrorMessage = ex.GetFriendlyMessage(),
                        Id = scaleItem.Id,
                        IpAddress = scaleItem.IpAddress,
                        Name = scaleItem.Name,
                        Port = scaleItem.Port,
                        ScaleModel = scaleItem.ScaleModel
                    });
                    // The exception is passed to ExceptionHandler only after the failed result is
                    // added, so the batch goes on with the next scale.
                    ExceptionHandler.Handle(ex, $"条码秤[{scaleItem.ScaleModel} {scaleItem.IpAddress}]传秤失败");
                }
            }
            return result;
        }
        #endregion


    }


}
