/*
 * Drives a networked barcode scale by writing a tab-separated product (PLU) file and a settings
 * file in GBK encoding, then calling an export of a native library that sends them. CheckDll
 * copies the native library next to the executable when it is missing. GeneratePLUFile writes
 * JHScaleT.txt, and Upload proceeds only when that file exists, writing JHScale.ini with the
 * target IP just before the native send. Init empties the configured data directory, and
 * TestConnect only pings the address. Most operations catch exceptions, log them and report
 * failure as false where they return a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Product.Item;
using NLog;
using ZalroNia.BarcodeScale.BarcodeScale;
using System.Runtime.InteropServices;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Infrastructure.IO;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 友声条码秤
    /// </summary>
    public class YouSheng_BarcodeScale : BarcodeScaleBase
    {
        /// <summary>
        /// Relative file name, so it resolves against the process current directory.
        /// GeneratePLUFile writes it, Upload checks for it, and the ini's TxFile line names it.
        /// </summary>
        private const string PLU_FILENAME = "JHScaleT.txt";

        /// <summary>
        /// dll文件名
        /// </summary>
        private const string dllName = "JHScale.dll";

        /// <summary>
        /// dll源文件路径
        /// </summary>
        private const string SourceName = @"BarcodeScale\YouSheng\JHScale.dll";

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The export takes no arguments, so the target address and file names reach it only
        /// through JHScale.ini. Upload treats a return of 0 as success.
        /// </summary>
        [DllImport("JHScale.dll", EntryPoint = "JHScale_TxDevice_Sim")]
        static extern int JHScale_TxDevice_Sim();

        public override BarCodeScaleModel ScaleModel
        {
            get { return BarCodeScaleModel.YouSheng; }
        }

        /// <summary>
        /// Recomputed on every access from the shared ScaleConfig instance for this scale model.
        /// </summary>
        private string DataPath
        {
            get
            {
                return ScaleConfig.Instance.GetDataPath(this.ScaleModel);
            }
        }

        /// <summary>
        /// Consistent with TestConnect and Upload, which both ignore their port argument.
        /// </summary>
        public override bool IsUserPort
        {
            get
            {
                return false;
            }
        }

        public override void Init()
        {

            try
            {
                // Creating the directory first keeps GetFiles from throwing on a first run.
                if (!Directory.Exists(this.DataPath))
                {
                    Directory.CreateDirectory(this.DataPath);
                }

                // Only files at the top level are deleted; subdirectories and their contents are
                // left in place.
                string[] fileNames = Directory.GetFiles(this.DataPath);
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
                // Failure is only logged, because Init has no return value to report it.
                _logger.Info(string.Format("{0},友声条码秤初始化失败", ex));
            }

        }

        public override bool CheckDll()
        {
            try
            {
                //如果不存在则拷贝一份
                if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName)))
                {
                    // Copying only when the file is missing avoids overwriting it on every check.
                    // CopyToFile does nothing when the source is absent, so the FileExists check
                    // below decides the result.
                    CopyToFile();
                }
                var fileExists = new Dictionary<string, bool>
                {
                   { dllName, FileExists(dllName) }
                };

                // With a single entry this is true exactly when the DLL exists in the base
                // directory. Adding entries would require all of them to exist.
                return fileExists.Count(x => x.Value) == fileExists.Count();
            }
            catch (Exception ex)
            {
                _logger.Info(string.Format("{0},检查友声dll发生异常", ex));
                return false;
            }
        }


        /// <summary>
        /// 拷贝文件
        /// </summary>
        public void CopyToFile()
        {
            string dstPath = AppDomain.CurrentDomain.BaseDirectory;
            string fileName = Path.GetFileName(SourceName);
            string dstName = Path.Combine(dstPath, fileName);
            // SourceName is relative, so the source is looked up against the current directory
            // rather than the base directory. CopyTo with true replaces an existing copy.
            FileInfo sourceFile = new FileInfo(SourceName);
            if (sourceFile.Exists)
            {
                sourceFile.CopyTo(dstName, true);
            }

        }

        private static bool FileExists(string file)
        {

            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                file));

        }

        public override string GetInstallUrl()
        {
            return "http://tools.example/tools/YSDLL.zip";
        }

        /// <summary>
        /// 友声条码秤不需要生成热键文件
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
            //生成PLU文件
            //指示命令	PLU编号	商品标识	商品条码	商品名称	单价	计量形式	部门ID	保质期		快捷键对应的位置
            //PLU	    1100002	779589	2        	测试商品_圣女果    	0.06	1       1	          1下为称重商品	
            //Plu	    1101001	6900358	6900358     	今麦 罐装可可粉    	46	    0	    1	          2下为包装商品
            //Plu	    1102001	6900811	6900811     	韩美达 巧克力200g	23	    0	    1	          0为没有保质期


            try
            {
                List<string> list = new List<string>();
                string formatString = "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}";
                // A null or empty list writes nothing yet still returns true, so any earlier
                // JHScaleT.txt is left as it was.
                if (scaleProducts != null && scaleProducts.Count > 0)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    List<int> plusCodes = new List<int>();
                    // A header line carrying the scale's IP address, written before any product
                    // line.
                    stringBuilder.AppendLine("ZTD" + "\t" + barcodeScaleItem.IpAddress);

                    list.Add(stringBuilder.ToString());


                    int index = 0;
                    foreach (ScaleProduct product in scaleProducts)
                    {
                        index++;

                        stringBuilder = new StringBuilder();
                        if (!BarcodeScaleHelper.IsValidProductCode(product.BarCode, barcodeSign))
                        {
                            _logger.Info(string.Format("商品[{0} {1}]条码超过6位，当前秤[{2} {3}]不支持", product.BarCode, product.Name, barcodeScaleItem.ScaleModel, barcodeScaleItem.IpAddress));
                            continue;
                        }


                        string pluCode = string.IsNullOrEmpty(product.PluCode) ? "0" : product.PluCode;  //获取热键 //热键为0则为非热键

                        int value = 0;
                        //热键
                        if (!string.IsNullOrEmpty(product.HotKey)) //热键不为空
                        {

                            // Keeps the last four characters. For example, "12345" becomes "2345",
                            // and "7" becomes "0007", which parses to 7.
                            string hotKey = product.HotKey.PadLeft(4, '0');
                            pluCode = hotKey.Substring(hotKey.Length - 4, 4);
                        }

                        // A non-numeric key falls back to 0, which marks the product as having no
                        // hot key.
                        if (!int.TryParse(pluCode, out value))
                        {

                            _logger.Info("热键类型有误, " + product.BarCode + ", " + pluCode);
                            pluCode = "0";
                        }

                        // A repeated key is dropped to 0. Since 0 is also added for every product
                        // without a key, all such products share 0 without clearing anyone else's
                        // key.
                        if (plusCodes.Contains(pluCode.ToIntEx()))
                        {
                            _logger.Info(String.Format("商品[{0}热键重复{1}, {2}, {3}", 0, 1, product.BarCode, pluCode));
                            pluCode = "0";
                        }

                        plusCodes.Add(pluCode.ToIntEx());

                        int index0 = 0;

                        // Splits the key into a page and a position, with 40 keys per page. For
                        // example, 45 gives page 1, position 5, and 100 gives page 2, position 20.
                        // Values 1–40, and anything above 120, stay on page 0 with the number
                        // unchanged.
                        if (pluCode.ToIntEx() > 40 && pluCode.ToIntEx() <= 80)
                        {
                            index0 = 1;
                            pluCode = (pluCode.ToIntEx() - 40).ToStringEx();
                        }
                        else if (pluCode.ToIntEx() > 80 && pluCode.ToIntEx() <= 120)
                        {
                            index0 = 2;
                            pluCode = (pluCode.ToIntEx() - 80).ToStringEx();
                        }
                        else
                        {
                            index0 = 0;
                        }

                        //商品标识码
                        string barcode = product.BarCode.PadLeft(5, '0');

                        //计量形式 计重为1，计件为2
                        string weightWay = (product.WeightWay == 1) ? "1" : "2";

                        string shelfDate = "000"; //保质期//必须是三位

                        // For example, 7 days becomes "007", and 1000 or more is clamped to "999".
                        // The format call later applies ToIntEx, so "007" is written as 7.
                        if (product.ValidDays < 1000)
                        {
                            shelfDate = product.ValidDays.GetInt().ToString().PadLeft(3, '0');
                        }
                        else
                        {
                            shelfDate = "999";
                        }
                        // The PLU number column uses the raw PluCode when it is set, otherwise the
                        // barcode. It does not use the hot-key-derived value computed above.
                        string index2 = (string.IsNullOrEmpty(product.PluCode) ? product.BarCode : product.PluCode);
                        
                        string barloadName = product.Name;
                        // The name is cut to its first nine characters.
                        if (barloadName.Length > 9)
                        {
                            barloadName = barloadName.Substring(0, 9);
                        }

                        // Columns in order: command, PLU number, padded barcode, a fixed digit
                        // string, name, unit price, weighing mode, department 1, shelf days, and
                        // "page,position" (for example "1,5").
                        string str3 = string.Format(formatString, "PLU", index2, barcode, "1234567890123", barloadName, product.UnitPrice, weightWay, 1, shelfDate.ToIntEx(), string.Format("{0},", index0) + pluCode.ToIntEx().ToString());
                        stringBuilder.AppendLine(str3);

                        list.Add(stringBuilder.ToString());



                    }

                    //先传文件头 再传插件码
                    FileOP.WriteLineGBK(PLU_FILENAME, list);

                }

                // Returns true even when every product was skipped by the code check.
                return true;
            }
            catch (Exception ex)
            {
                _logger.Info(string.Format("{0},生成友声PLU文件异常", ex));
                return false;
            }


        }

        public override bool TestConnect(string ipAddress, int port)
        {
            try
            {
                Ping pingSender = new Ping();
                // Uses Ping's default timeout. Any status other than Success returns false, and
                // exceptions such as an unresolvable host are caught below.
                PingReply reply = pingSender.Send(ipAddress);
                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _logger.Info(string.Format("{0},友声检测状态发生异常", ex));
            }
            return false;
        }

        public override bool Upload(string ipAddress, int port, bool fullSync)
        {
            var success = false;
            try
            {
                //文件使用空格或者Tab格开 
                List<string> ListData = new List<string>();

                // Path.Combine with one argument returns it unchanged, so this checks the relative
                // file in the current directory. If GeneratePLUFile has not produced it, nothing
                // is sent and the method returns false.
                if (File.Exists(Path.Combine(PLU_FILENAME)))
                {
                    ListData = new System.Collections.Generic.List<string>();
                    ListData.Add("TxFile = JHScaleT.txt");
                    ListData.Add("RxFile=JHScaleR.txt");
                    ListData.Add("ResultFile=JHScaleE.txt");
                    // This layout string is passed to the native library verbatim.
                    ListData.Add("TxFormat=FILE_PLU#S#DPLU#S#@Number#S#@ItemCode#S#@Index#S#@Name#S#f0.2#@Price#S#@Unit#S#f1#@PS_ShelfDate#S#f1#@PC_ShelfDate#_SCP#S#DPLU#S#@PLU#S#S#S#S#S#S#S#S#@PageID");
                    ListData.Add("RxFormat=");
                    ListData.Add("UDPSearch=5000");
                    ListData.Add("TCPList=");
                    // The only value that changes per call; it ties the transfer to the given
                    // ipAddress.
                    ListData.Add(string.Format("TCPDevice={0}", ipAddress));
                    ListData.Add("ASKCMD=");
                    ListData.Add("AutoClose=0");

                    // Must be written before the native call, since the export reads its settings
                    // from this file.
                    FileOP.WriteLineGBK("JHScale.ini", ListData);

                    // A non-zero result leaves success false without raising an exception.
                    if (JHScale_TxDevice_Sim() == 0)
                    {
                        success = true;
                    }

                }

            }
            catch (Exception ex)
            {
                _logger.Info(string.Format("{0},友声下传发生异常", ex));
            }
            return success;
        }
    }
}
