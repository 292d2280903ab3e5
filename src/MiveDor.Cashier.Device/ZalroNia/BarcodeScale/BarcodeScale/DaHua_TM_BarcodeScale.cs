/*
 * Builds a PLU text file from product data for one scale model and sends it to the scale through a
 * native library. Init empties the data folder. GeneratePLUFile writes one GBK line per accepted
 * product into that folder, and products whose four-digit PLU code is already taken get free codes
 * counting down from 4000. Upload needs that file: it writes three ini files into the application
 * base directory that name the scale address and the file path, then calls dhSendPluDefault.
 * SetScaleBardCodeType sends a fixed command string over TCP, and TestConnect only pings the
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Product.Item;
using NLog;
using ZalroNia.BarcodeScale.BarcodeScale;
using System.Runtime.InteropServices;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using System.Net.Sockets;
using System.Threading;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 大华TM系列条码秤
    /// </summary>
    public class DaHua_TM_BarcodeScale : BarcodeScaleBase
    {
        /// <summary>
        /// Relative folder of the native libraries; FileExists joins it to the application base
        /// directory, and the DllImport attribute uses it as the library path.
        /// </summary>
        private const string DllPath = @"BarcodeScale\DaHua_TM\";

        /// <summary>
        /// GeneratePLUFile writes this file into DataPath, and Upload gives its full path to the
        /// native library through dhplupathname.ini.
        /// </summary>
        private const string PLU_FILENAME = "dhBZ5.txt";
        /// <summary>
        /// Every PLU code is cut or zero-padded to this width, and auto-assigned codes use the same
        /// width.
        /// </summary>
        private const int MaxPluLength = 4; //最多支持4为热键

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private static string _ipAddress = string.Empty;

        private static int _port = 4001;

        /// <summary>
        /// Upload writes dhip.ini, dhplupathname.ini and dhpluversion.ini into this folder.
        /// </summary>
        private string _configPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Takes no arguments and reads no parameters from this class; Upload treats a return of 0
        /// as success and catches DllNotFoundException around the call.
        /// </summary>
        [DllImport(DllPath + "DhScalePluNet.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int dhSendPluDefault();

        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.DaHua_TM; }
        }

        /// <summary>
        /// Looked up again from the ScaleConfig singleton on every access, so Init, GeneratePLUFile
        /// and Upload all use the folder configured for DaHua_TM.
        /// </summary>
        private string DataPath
        {
            get
            {
                return ScaleConfig.Instance.GetDataPath(this.ScaleModel);
            }
        }

        public override bool IsUserPort
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the data folder so a PLU file from an earlier run can't be uploaded by mistake.
        /// Errors go to ExceptionHandler and are not rethrown.
        /// </summary>
        public override void Init()
        {

            try
            {
                if (!Directory.Exists(this.DataPath))
                {
                    Directory.CreateDirectory(this.DataPath);
                }

                string[] fileNames = Directory.GetFiles(this.DataPath);
                // Only files directly in the folder are deleted; subfolders and their contents
                // stay.
                if (fileNames.Count() > 0)
                {
                    foreach (string fileName in fileNames)
                    {
                        File.Delete(fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "大华TM系列条码秤初始化失败");
            }

        }

        /// <summary>
        /// Returns false when any of the three libraries is missing, or when the check itself
        /// throws.
        /// </summary>
        public override bool CheckDll()
        {
            
            try
            {

                var fileExists = new Dictionary<string, bool>
                {
                        { "DHDATASEND.dll", FileExists("DHDATASEND.dll") },
                        { "dhplunet.dll", FileExists("dhplunet.dll") },
                        { "DhScalePluNet.dll", FileExists("DhScalePluNet.dll") }
                };

                // True only when all entries are true, e.g. two of three files present gives 2 !=
                // 3, so false.
                return fileExists.Count(x => x.Value) == fileExists.Count();

            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "检查大华TMdll发生异常");
                return false;
            }
        }

        /// <summary>
        /// Builds paths such as base directory + "BarcodeScale\DaHua_TM\" + "dhplunet.dll".
        /// </summary>
        private static bool FileExists(string file)
        {

            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,DllPath,
                file));

        }

        public override string GetInstallUrl()
        {
            return "http://tools.example/tools/DHTMDLL.zip";
        }

        /// <summary>
        /// 大华没有生成热键文件的操作
        /// </summary>
        /// <param name="scaleProducts"></param>
        /// <param name="barcodeConfig"></param>
        /// <returns></returns>
        public override bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts,BarCodeConfig barcodeConfig)
        {
            
            // Always reports success without writing anything, so callers can treat hot-key
            // generation as done for this model.
            return true;
          
        }

        /// <summary>
        /// 生成PLU文件
        /// </summary>
        /// <param name="barcodeScaleItem"></param>
        /// <param name="scaleProducts"></param>
        /// <param name="barcodeType"></param>
        /// <param name="barcodeSign"></param>
        /// <param name="amountPrecision"></param>
        /// <param name="weightPrecision"></param>
        /// <returns></returns>
        public override bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision)
        {
            try
            {
                // Ten fields joined with no separators; the name follows a literal "A", and an
                // empty string follows "B".
                string itemTemplate = "{0}{1}{2}{3}{4}{5}{6}{7}A{8}B{9}";

                // With a null or empty product list no file is written, yet the method still
                // returns true.
                if (scaleProducts != null && scaleProducts.Count > 0)
                {
                    StringBuilder stringBuilder = new StringBuilder();

                    // Holds every four-digit code already written, across both the first pass and
                    // the reassignment pass, so auto codes avoid codes in use.
                    HashSet<string>  pluSet = new HashSet<string>();
                    List<ScaleProduct> pluConflitedProducts = new List<ScaleProduct>();
                    foreach (ScaleProduct product in scaleProducts)
                    {
                        //pluCode 优先从pluCode，再hotKey，最后才barCode
                        var pluCode = GetRightPluCode(product);

                        // Products rejected by AddOneItem's barcode checks are neither recorded in
                        // pluSet nor queued as conflicts.
                        AddOneItem(barcodeScaleItem, product, pluCode, barcodeSign, itemTemplate, stringBuilder, pluSet, pluConflitedProducts);

                    }

                    // Second pass: products that lost a PLU clash are appended with newly found
                    // codes after all first-pass lines.
                    if (pluConflitedProducts.Any())
                    {
                        //为PLU码重复的商品分配未占用的PLU码，并且PLU文件中追加这些商品
                        var pluCount = pluConflitedProducts.Count;
                        _logger.Info(String.Format("部分商品由于PLU码重复无法添加。为了让商品传输到秤内，现准备自动生成秤内码。这些商品共{0}个",pluCount));
                        var autoGeneratePlus = new string[pluCount];
                        int plusIndex = 0;
                        //从4000往下查找未占用的PLU码
                        for (int i = 4000; i>0 ; i--)
                        {
                            var pluCode = i.ToString().PadLeft(MaxPluLength, '0');
                            if (!pluSet.Contains(pluCode))
                            {
                                autoGeneratePlus[plusIndex++] = pluCode;
                                if (plusIndex >= pluCount)
                                {
                                    break;
                                }
                            }
                        }


                        // Sorting by SpecId fixes the pairing: the conflicted product with the
                        // lowest SpecId gets the highest free code.
                        var finalPluConflitedProducts = pluConflitedProducts.OrderBy(o => o.SpecId).ToList();
                        var pluConflitedProductsSecond = new List<ScaleProduct>();
                        for (int i = 0; i < finalPluConflitedProducts.Count; i++)
                        {
                            var product = finalPluConflitedProducts[i];
                            var productMsg = "商品[" + product.BarCode + " " + product.Name + "]";
                            AddOneItem(barcodeScaleItem, product, autoGeneratePlus[i],
                                barcodeSign, itemTemplate, stringBuilder, pluSet, pluConflitedProductsSecond);
                            _logger.Warn("由于" + productMsg+ "PLU码重复，已自动生成新的PLU码为：" + autoGeneratePlus[i]);
                        }
                        
                    }

                    // Overwrites any earlier file as a whole, encoded in GBK, which the native
                    // upload reads through the path in dhplupathname.ini.
                    File.WriteAllText(Path.Combine(this.DataPath, PLU_FILENAME), stringBuilder.ToString(), Encoding.GetEncoding("GBK"));
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from AddOneItem, discards the whole file and
                // returns false.
                ExceptionHandler.Handle(ex, "生成大华PLU文件异常");
                return false;
            }
        }


        /// <summary>
        /// Checks one product, normalises its PLU code and appends one formatted line. A rejected
        /// product is logged and skipped. A duplicate PLU is queued in the given list and gets no
        /// line here. The order matters: the duplicate check comes before the price check, so a
        /// clashing product's price is only checked in the second pass.
        /// </summary>
        private void AddOneItem(
            BarcodeScaleItem barcodeScaleItem,
            ScaleProduct p,
            string pluCode,
            string barcodeSign,
            string itemTemplate,
            StringBuilder sb,
            HashSet<string> pluSet,
            List<ScaleProduct> pluConflitedProducts)
        {
            var productMsg = "商品[" + p.BarCode + " " + p.Name + "]";
            // The scale's barcode field is six digits, so longer barcodes are dropped before any
            // PLU work.
            if (p.BarCode.Length > 6)
            {
                _logger.Warn(string.Format("{0}条码超过6位，当前秤[{1} {2}]不支持", productMsg, barcodeScaleItem.ScaleModel, barcodeScaleItem.IpAddress));
                return;
            }

            if (!BarcodeScaleHelper.IsValidProductCode(p.BarCode, barcodeSign))
            {
                _logger.Warn(productMsg + "由于条码[" + p.BarCode + "]+标识码[" + barcodeSign + "]" + "长度超过了7位，不符合预包装码生成规则，已被忽略。请缩短商品条码长度");
                return;
            }

            // Keeps the rightmost four characters, e.g. "123456" becomes "3456", while "12" is
            // padded to "0012".
            if (pluCode.Length > MaxPluLength)
            {
                pluCode = pluCode.Substring(pluCode.Length - MaxPluLength);
                if(_logger.IsDebugEnabled)
                    _logger.Debug(string.Format("{0}由于PLU码超过了{1}位，截取了后4位为：{2}", productMsg, MaxPluLength, pluCode));
            }
            else if (pluCode.Length < MaxPluLength)
            {
                pluCode = pluCode.PadLeft(MaxPluLength, '0');
            }


            //存在PLU码重复
            if (pluSet.Contains(pluCode))
            {
                // Within a pass the first product to claim a code keeps it, in list order; later
                // ones wait for the reassignment pass.
                pluConflitedProducts.Add(p);
                return;
            }

            //后面真正生成文件需要用到，所以先记录下
            pluSet.Add(pluCode);


            // Length is taken before padding because it decides the barcode sign prefix later
            // ("70" only for five-character barcodes).
            var barLength = p.BarCode.Length;
            
            //取条码第一位
            var barcodeSign0Str = p.BarCode[0].ToString();

            //条码
            var barcode = p.BarCode.PadLeft(6, '0');

            //单价
            var salePrice = DecimalUtils.Yuan2Fen(p.UnitPrice).PadLeft(5, '0');

            //如果不是按照公斤计算，就换算为公斤计算。因为秤都是按照公斤计算
            if (p.UnitName != "kg" && p.WeightWay == 1)
            {
                // Only weighed items (WeightWay 1) with a unit other than "kg" are rescaled: the
                // unit price is multiplied by the ratio GetRatio returns for "kg" against that
                // unit, and then converted to fen again.
                decimal ratio = WeightUnitConvert.GetRatio("kg", p.UnitName);
                salePrice = DecimalUtils.Yuan2Fen(p.UnitPrice * ratio).PadLeft(5, '0');
            }

            // The price field holds five fen digits, so 999.99 yuan ("99999") fits but 1000.00
            // yuan (100000 fen) is skipped.
            if (salePrice.Length > 5)
            {
                _logger.Warn(string.Format("{0}价格[{1}]单位为分，超过5位，无法下传, {2}, {3}, {4}", productMsg, 2, p.BarCode, p.Name, p.UnitPrice));
                return;
            }

            //计重方式
            var operateType = (p.WeightWay == 1) ? "0" : "1"; //计重形式 0-计重(定量),1-计件(定件)

            //保质期
            decimal shelfLife = p.ValidDays > 0 ? p.ValidDays : 0;
            // The shelf-life field is exactly three digits: 45 days becomes "045", a negative
            // value becomes "000" through shelfLife, and 1000 or more is capped at "999".
            var expirationDate = "000"; //保质期//必须是三位

            if (p.ValidDays < 1000)
            {
                expirationDate = shelfLife.GetInt().ToString().PadLeft(3, '0');
            }
            else
            {
                expirationDate = "999";
            }

            //单价方式
            var unitPriceType = "00000";

            //8号条码
            var barcOdeType = "0";

            //名字
            var name = p.Name;
            // Names are cut to their first nine characters.
            if (name.Length > 9)
            {
                name = name.Substring(0, 9);
            }

            //5位条码使用70，否则为7加条码第一位
            barcodeSign = (barLength == 5) ? "70" : "7" + barcodeSign0Str;

            // The caller's barcodeSign only served the IsValidProductCode check and is replaced
            // here. Example: PLU "0012", barcode "12345" padded to "012345", price "01250",
            // weighed "0", 7 days "007", sign "70" gives "001201234501250000770000000AAppleB" for
            // the name "Apple".
            var item = string.Format(itemTemplate, pluCode, barcode, salePrice, operateType, expirationDate, barcodeSign, unitPriceType, barcOdeType, name, string.Empty);
            sb.AppendLine(item);
        }

        /// <summary>
        /// The barcode fallback then goes through AddOneItem's four-digit rule, so barcode "123456"
        /// with no PLU code or hot key ends up as PLU "3456".
        /// </summary>
        private static string GetRightPluCode(ScaleProduct p)
        {
            var pluCode = p.PluCode;
            //没有pluCode，从热键读
            if (pluCode.IsNullOrEmpty())
            {
                pluCode = p.HotKey;
            }
            //没有pluCode和热键，从条码读
            if (pluCode.IsNullOrEmpty())
            {
                pluCode = p.BarCode;
            }

            return pluCode;
        }

        /// <summary>
        /// 检查大华秤连接状态 
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public override bool TestConnect(string ipAddress, int port)
        {
            try
            {
                Ping pingSender = new Ping();
                PingReply reply = pingSender.Send(ipAddress);
                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "大华检测状态发生异常");
            }
            return false;
        }

        /// <summary>
        /// 下发条码格式到秤：
        /// "1"——二维码条码
        /// "0"——传统条码
        /// "3"——二维码简码
        /// "2"——二十四条码
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="barcodeType"></param>
        public override void SetScaleBardCodeType(string ipAddress, int port, BarCodeType barcodeType)
        {
            TcpClient client = null;
            NetworkStream stream = null;
            TimeSpan timeout = TimeSpan.FromSeconds(1);
            string message = string.Empty;
            switch (barcodeType)
            {
                //二维码条码
                case BarCodeType.ER:
                    message = "!0O010503000502000100000100010001000000000000000001\n";
                    break;
                //传统条码
                case BarCodeType.Tradition:
                    message = "!0O010503000501000100000100010001000000000000000001\n";
                    break;
                //二维码简码
                case BarCodeType.ERX:
                    message = "!0O010503000702000100000100010001000000000000000001\n";
                    break;
                //二十四条码
                case BarCodeType.TwentyFour:
                    message = "!0O010503000702000100000100010001000000000000000001\n";
                    break;
            }
            try
            {
                client = new TcpClient();

                using (var timeoutToken = new CancellationTokenSource(timeout))
                using (var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken.Token))
                {
                    client.Connect(ipAddress, port);
                    // 获取网络流对象
                    stream = client.GetStream();
                    // 设置读取超时
                    stream.ReadTimeout = (int)timeout.TotalMilliseconds;

                    if (string.IsNullOrEmpty(message))
                    {
                        throw new ArgumentException("消息内容不能为空");
                    }
                    // 将消息转换为字节数组
                    byte[] data = Encoding.UTF8.GetBytes(message);
                    // 发送消息到服务器
                    stream.Write(data, 0, data.Length);
                    // The message is sent as UTF-8; it ends with a newline character.
                    _logger.Info("下发" + barcodeType + "条码格式：" + message);

                    // 读取服务器响应
                    data = new byte[1024];
                    // One read of up to 1024 bytes; the reply is only logged and never checked.
                    int bytesRead = stream.Read(data, 0, data.Length);
                    if (bytesRead == 0)
                    {
                        _logger.Info("读取服务器相应，服务器断开连接");
                        return;
                    }

                    string response = Encoding.UTF8.GetString(data, 0, bytesRead);
                    _logger.Info("收到服务器响应: " + response);
                }
            }
            catch (OperationCanceledException)
            {
                //超时了
                return;
            }
            catch (SocketException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Stream and client are closed in separate guarded blocks, so a failure closing
                // one still lets the other close.
                if (stream != null)
                {
                    try
                    {
                        stream.Close();

                    }
                    catch
                    {

                    }
                }
                if (client != null)
                {
                    try
                    {
                        client.Close();

                    }
                    catch
                    {

                    }
                }
                
            }
        }
        /// <summary>
        /// 下传程序
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="fullSync"></param>
        /// <returns></returns>
        public override bool Upload(string ipAddress, int port, bool fullSync)
        {
            bool success = false;
            try
            {

                var filePath = Path.Combine(this.DataPath, PLU_FILENAME);

                if (File.Exists(filePath))
                {
                    // Lists the given address with scale type 1; the port isn't written, so only
                    // the address reaches the native library.
                    string strLine = string.Format("秤型说明:\t1 代表\tTMBZ_5位单价条码秤\r\n\t\t2 代表\tTMBZ_6位单价条码秤\r\n\t\t3 代表\tTMA_07年新版条码秤\r\n每个IP地址后面的对应该秤秤型,以空格或Tab格开\r\n\r\nIP地址\t\t秤型\r\n{0}\t{1}", ipAddress, 1);

                    File.WriteAllText(Path.Combine(_configPath, "dhip.ini"), strLine, Encoding.GetEncoding("GBK"));

                    string strLine1 = string.Format("PLU路径说明:\t在下面的_PLU_PATH_后写入要下载的PLU路径名和文件名\r\n\r\n_PLU_PATH_\t{0}", filePath);
                    File.WriteAllText(Path.Combine(_configPath, "dhplupathname.ini"), strLine1, Encoding.GetEncoding("GBK"));

                    // PLU_VERSION is fixed at 1, matching scale type 1 in dhip.ini.
                    string strLine2 = "PLU版本说明:\t1 代表\tTMBZ_5位单价条码秤PLU\r\n\t\t2 代表\tTMBZ_6位单价条码秤PLU\r\n\t\t3 代表\tTMA_07年新版条码秤PLU\r\n\t在下面的PLU_VERSION后修改调用的PLU版本\r\n\r\nPLU_VERSION\t1";
                    File.WriteAllText(Path.Combine(_configPath, "dhpluversion.ini"), strLine2, Encoding.GetEncoding("GBK"));
                    try
                    {

                        // A missing library is caught just below and leaves success false; other
                        // exceptions reach the outer handler.
                        var result = dhSendPluDefault();

                        _logger.Info(string.Format("大华传秤结果：{0}",result));

                        if (result == 0)
                        {
                            success = true;
                        }
                    }
                    catch (DllNotFoundException)
                    {

                    }

                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "大华TM下传发生异常");

            }
            return success;
        }
    }
}
