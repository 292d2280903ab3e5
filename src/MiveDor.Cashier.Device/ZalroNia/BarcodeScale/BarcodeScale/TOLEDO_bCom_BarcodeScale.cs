/*
 * Drives a network label scale through the native MTScaleAPI library, passing data only as XML
 * files in the folder given by DataPath. Init creates and empties that folder, GenerateHotKeyFile
 * and GeneratePLUFile write the preset key, item and barcode rule files, and Upload writes a
 * command list, a device list and a task file before starting the task and polling the library
 * until it reports Complete or Error. TestConnect follows the same task-and-poll path with a
 * check-online command, then reads the status file that the result names. The methods share the
 * fixed file names in that one folder, so the generate calls must come before Upload, and each
 * later call overwrites mtcommand.xml, mtdevicelist.xml and mttask.xml. Both TestConnect and
 * Upload call Release in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using NLog;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// 托利多条码秤
    /// </summary>
    public class TOLEDO_bCom_BarcodeScale : BarcodeScaleBase
    {
        #region DLL

        /// <summary>
        ///  DLL库自定义前缀目录
        /// </summary>
        private const string DllPath = @"BarcodeScale\TOLEDO_bCom\";
        /// <summary>
        /// DllPath is the folder, relative to the application base directory, that CheckDll
        /// inspects; dllName adds the entry library to that folder and is used by all four imports
        /// below.
        /// </summary>
        private const string dllName = @"BarcodeScale\TOLEDO_bCom\MTScaleAPI.dll";

        /// <summary>
        /// Starts the task described by szInputFile, with the result written to szOutputFile. Both
        /// callers pass bSynch as false, so they then poll QueryTask for the status instead of
        /// relying on the return value alone.
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ExecuteTaskInFile(string szTaskID, string szInputFile, string szOutputFile, bool bSynch);
  

        /// <summary>
        /// Returns a pointer to an ANSI string that holds the task result XML. Callers copy it with
        /// Marshal.PtrToStringAnsi and then hand the pointer back to Free.
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr QueryTask(string szInput);
    

        /// <summary>
        /// Releases a buffer returned by QueryTask; it is called right after the string is copied
        /// into managed memory.
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.StdCall)]
        public static extern void Free(IntPtr p);

        /// <summary>
        /// Called in the finally blocks of TestConnect and Upload, so it also runs after their
        /// early returns and caught exceptions.
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.StdCall)]
        public static extern void Release();
        #endregion

        /// <summary>
        /// DataPath passes this value to ScaleConfig to choose the working folder for this scale
        /// type.
        /// </summary>
        public override BarCodeScaleModel ScaleModel => BarCodeScaleModel.TOLEDO;

        private string DataPath
        {
            // Looked up again on every access, so each file path in this class is built from the
            // current configuration value.
            get { return ScaleConfig.Instance.GetDataPath(ScaleModel); }
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public override bool IsUserPort { get; } = true;

        /// <summary>
        /// Makes sure the working folder exists and deletes the top-level files in it. After Init,
        /// Upload does nothing until GeneratePLUFile writes a new mtplu.xml, so files left from an
        /// earlier session cannot be sent by mistake. There is no catch here, so a file that cannot
        /// be deleted throws to the caller.
        /// </summary>
        public override void Init()
        {
            if (!Directory.Exists(DataPath))
            {
                Directory.CreateDirectory(DataPath);
            }

            // 先清除临时文件夹里的文件
            var allFiles = Directory.GetFiles(DataPath);
            // Only files directly in the folder are deleted. Subfolders and their contents are
            // left in place.
            if (allFiles.Count() > 0)
            {
                foreach (var f in allFiles)
                {
                    File.Delete(f);
                }
            }
        }

        /// <summary>
        /// Reports whether every file the native library needs sits under the application base
        /// directory plus DllPath. It checks file presence only and never loads anything.
        /// </summary>
        public override bool CheckDll()
        {
            try
            {
                // 检查所需的DLL文件是否都存在
                var checkDict = new Dictionary<string, bool>()
                {
                    {"framework", FileExists("Framework.dll")},
                    {"msvcp100", FileExists("msvcp100.dll")},
                    {"msvcr100", FileExists("msvcr100.dll")},
                    {"MTCommonScaleAPI", FileExists("MTCommonScaleAPI.dll")},
                    {"MTConfiguration", FileExists("MTConfiguration.dll")},
                    {"MTEncrypt", FileExists("MTEncrypt.dll")},
                    {"MTLogger", FileExists("MTLogger.dll")},
                    {"MTScaleAPI", FileExists("MTScaleAPI.dll")},
                    {"MTScaleKey.config", FileExists("MTScaleKey.config")},
                    {"MTScaleKeyData", FileExists("MTScaleKeyData.dll")},
                    {"MTSTDData", FileExists("MTSTDData.dll")},
                    {"MTXML", FileExists("MTXML.dll")},
                    {"MTZip", FileExists("MTZip.dll")},
                    {"Platform", FileExists("Platform.dll")},
                    {"TransferEth", FileExists("TransferEth.dll")}
                };

                // True only when all fifteen entries are true, so a single missing file, for
                // example MTZip.dll, makes the whole check false. An exception is logged and also
                // gives false.
                return checkDict.Count(x => x.Value == true) == checkDict.Count;
            }
            catch (Exception ex)
            {
                _logger.Info($"{ex}，检查托利多dll发生异常");
                return false;
            }
        }

        /// <summary>
        /// dll文件是否存在
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private static bool FileExists(string file)
        {
            // Joins the base directory, the relative DllPath folder and the file name into one
            // absolute path.
            return System.IO.File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DllPath, file));
        }

        /// <summary>
        /// Returns a fixed download address for the library package, used when CheckDll reports
        /// missing files.
        /// </summary>
        public override string GetInstallUrl()
        {
            return @"http://static.example/tools/MTScaleAPI.zip";
        }

        /// <summary>
        /// Writes mthotkey.xml, which places each product on a preset PLU key on page 1. The key's
        /// position comes from its PLU code, and the XML is built by string formatting of the
        /// keyItem template. The method returns false only when an exception is caught and logged.
        /// </summary>
        public override bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig)
        {
            var bOk = false;
            try
            {
                // 快捷键的二级属性
                string keyItem = @"<PresetKey>
                                        <PageID>1</PageID>
                                        <Type>PLU</Type>
                                        <KeyNo>{0}</KeyNo>
                                        <Row>{1}</Row>
                                        <Column>{2}</Column>
                                        <Level>{3}</Level>
                                        <Destination DepartmentID=""{4}"">{5}</Destination>
                                        <Title Language =""zho"">{6}</Title>
                                     </PresetKey>";

                // With a null or empty list, no file is written and the method still returns true.
                // Any mthotkey.xml already in the folder stays there unless Init has cleared it.
                if (scaleProducts != null && scaleProducts.Count > 0)
                {
                    #region 初始化完整的Xml文件

                    // 初始化头部
                    var writeHeadString = @"<?xml version=""1.0"" encoding =""utf-8"" ?>
                                    <Data>
                                        <PresetDefinition>
                                        <PresetPage>
                                            <ID>1</ID>
                                            <KeyCount>80</KeyCount>
                                        </PresetPage>";
                    // The header opens Data and PresetDefinition and contains a complete
                    // PresetPage element. Each key is appended after it, and the closing tags are
                    // added after the loop.
                    StringBuilder ss = new StringBuilder();
                    ss.AppendLine(writeHeadString);

                    #endregion

                    #region 组装Xml快捷键列表

                    foreach (var item in scaleProducts)
                    {
                        // Products whose barcode fails validation against the configured
                        // identification, or that have no PLU code, get no key. barcodeConfig is
                        // only read here, so a null config matters only when the list has items.
                        if (!BarcodeScaleHelper.IsValidProductCode(item.BarCode, barcodeConfig.BarCodeIdentification)
                            || string.IsNullOrEmpty(item.PluCode))
                        {
                            continue;
                        }

                        // The PLU code is the key number, and the row, column and level below are
                        // all derived from it.
                        var keyNo = item.PluCode.GetInt();
                        // Keys fill rows of ten. For example, key 23 gives row (23-1)/10+1 = 3,
                        // and key 20 gives row (19)/10+1 = 2.
                        var row = (keyNo - 1) / 10 + 1; // 行

                        // A multiple of ten goes to column 10 instead of 0. Key 20 lands in column
                        // 10 and key 23 in column 3.
                        var column = keyNo % 10 == 0 ? 10 : keyNo % 10; // 列

                        var level = 1;
                        // Rows past 7 move to level 2 and start again at row 1. Key 75 gives row
                        // 8, which becomes row 1 on level 2, column 5. Keys 1 to 70 stay on level
                        // 1, and keys 71 to 140 fill rows 1 to 7 of level 2.
                        if (row > 7)
                        {
                            row -= 7;
                            level = 2;
                        }

                        // The name is escaped before it goes into the XML; the barcode is written
                        // as it is.
                        var addString = string.Format(keyItem, item.PluCode, row, column, level, 0,
                            item.BarCode, System.Security.SecurityElement.Escape(item.Name));

                        // Each product adds one PresetKey element whose department ID is always 0
                        // and whose destination is the product barcode.
                        ss.AppendLine(addString);
                    }

                    // Closes the two elements left open by the header, so the file is well formed
                    // only if the loop's own entries were.
                    ss.AppendLine("</PresetDefinition>");
                    ss.Append("</Data>");

                    // 创建文件并写入文本
                    System.IO.File.WriteAllText(Path.Combine(DataPath, "mthotkey.xml"), ss.ToString(), Encoding.UTF8);

                    #endregion
                }
                // Reached for both the empty-list case and a successful file write.
                bOk = true;
            }
            catch (Exception ex)
            {
                _logger.Info($"{ex}，生成托利多HOTKEY文件异常");
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Writes mtplu.xml with one Item per valid product and then writes mtbarcode.xml, the
        /// barcode rule for the scale. The rule file is written even when dataSource is empty. An
        /// unsupported barcodeType throws after mtplu.xml is already written, so that case leaves
        /// an item file with no matching rule and returns false.
        /// </summary>
        public override bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> dataSource,
            BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision)
        {
            var bOk = false;
            try
            {
                // Placeholders 0 to 17 are filled by string.Format. The $LabelNo token is not a
                // format placeholder and is replaced afterwards with the product's label number.
                var itemPattern = @"<Item>
                            <PLU>{0}</PLU>
                            <DepartmentID>{17}</DepartmentID>
                            <AlternativeItemIDs>
                                <AlternativeItemID>{1}</AlternativeItemID>
                            </AlternativeItemIDs>
                            <Descriptions>
                                <Description ID=""0"" Language=""zho"" Type=""ItemName"" Index=""0"">{2}</Description>
                            </Descriptions>
                            <Dates>
                                <Dateoffset Type=""{3}"" UnitOfOffset=""{4}"" PrintFormat=""{5}"" PrintEnabled=""{6}"">{7}</Dateoffset> 
                            </Dates>
                            <CategoryIDs>
                                <CategoryID>{8}</CategoryID>
                            </CategoryIDs>
                            <Tares>
                                <TareID>{9}</TareID>
                            </Tares>
                            <ItemPrices>
                                <ItemPrice Index=""0"" UnitOfMeasureCode=""{10}"" UnitDes=""{11}"" PriceOverrideFlag = ""{12}"" DiscountFlag = ""{13}"" Quantity = ""{14}"" Currency = ""{15}"">{16}</ItemPrice>
                            </ItemPrices>
                            <LabelFormats>
                                <LabelFormatID Index = ""0"">$LabelNo</LabelFormatID>
                            </LabelFormats>
                        </Item>";

                if (dataSource != null && dataSource.Count > 0)
                {
                    StringBuilder soldProductSB = new StringBuilder();
                    soldProductSB.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    soldProductSB.AppendLine(@"<Data>");
                    foreach (var item in dataSource)
                    {
                        // A WeightWay of 1 marks a weighed item measured in KGM. Every other value
                        // is treated as a counted item in PCS.
                        var unitOfMeasureCode = item.WeightWay == 1 ? "KGM" : "PCS";

                        // Validation here uses barcodeSign, and a product that fails is logged as
                        // a warning and left out of the file instead of failing the method.
                        if (BarcodeScaleHelper.IsValidProductCode(item.BarCode, barcodeSign))
                        {
                            // The barcode is used both as the PLU number and as the alternative
                            // item ID. The price is multiplied by 100, so a unit price of 12.5 is
                            // written as 1250. Only the name is escaped for XML.
                            var addString = string.Format(itemPattern, new object[]
                                {
                                    item.BarCode, // 0 PLU号
                                    item.BarCode, // 1 替代货号
                                    System.Security.SecurityElement.Escape(item.Name),  // 2 商品名称
                                    "SellBy",  // 3 日期类型
                                    "day",  // 4 保质天数单位
                                    "MMDD",  // 5 日期格式
                                    "true",  // 6 保质启用  false/true
                                    item.ValidDays,  // 7 保质天数
                                    "0",  // 8 商品类别ID
                                    0,  // 9 皮重ID
                                    unitOfMeasureCode,  // 10 单位编码
                                    item.UnitName,  // 11 单位名称
                                    "false",  // 12 价格是否允许修改
                                    "false",  // 13 折扣允许标识  false/true
                                    0,  // 14 数量
                                    "CNY",  // 15 币种
                                    item.UnitPrice * 100, // 16 单价
                                    0, // 17 部门ID
                                    System.DateTime.Now.ToString("YYYY-MM-DD")
                                }
                            ).Replace("$LabelNo",
                                BarcodeScaleHelper.GetValidLabelNo(item.labelNo, "0").ToString());

                            soldProductSB.AppendLine(addString);
                        }
                        else
                        {
                            // A skipped product only produces this warning. The method can still
                            // return true with fewer items than were passed in.
                            _logger.Warn("商品[" + item.BarCode + " " + item.Name + "]条码长度不符合规则,忽略该商品");
                        }
                    }
                    // Closes the Data root opened before the loop, and the finished file then
                    // replaces any earlier mtplu.xml.
                    soldProductSB.Append(@"</Data>");

                    // 创建文件并写入文本
                    System.IO.File.WriteAllText(Path.Combine(DataPath, "mtplu.xml"), soldProductSB.ToString(), Encoding.UTF8);
                }

                #region 生成托利多条码的生成规则

                // Holds one EAN13 barcode rule. Its Definition and shift values are filled in
                // below from the barcode type and the precision arguments.
                var barcodePattern = @"<?xml version=""1.0"" encoding =""UTF-8"" ?>
                                        <Data>
                                            <Barcode Symbology=""{0}"" >
                                            <ID>1</ID>
                                            <Description>Barcode1</Description>
                                            <Definition>{1}</Definition>
                                            <Parity>Normal</Parity>
                                            <ItemNoShift>{2}</ItemNoShift>
                                            <TotalShift>{3}</TotalShift>
                                            <WeightShift>{4}</WeightShift>
                                            <CountShift>{5}</CountShift>
                                            <PriceShift>{6}</PriceShift>
                                            </Barcode>
                                         </Data>";

                string toledoBarcode = string.Empty;
                // The definition is the barcode sign followed by fixed letter fields, sized so
                // that a one- or two-character sign gives 13 characters. With sign "2" it is
                // 1+6+5+1 = 13, and with sign "20" it is 2+5+5+1 = 13.
                switch (barcodeType)
                {
                    case BarCodeType.Price:
                        if (barcodeSign.Length == 1)
                        {
                            toledoBarcode = $"{barcodeSign}AAAAAABBBBBC";
                        }
                        else
                        {
                            toledoBarcode = $"{barcodeSign}AAAAABBBBBC";
                        }

                        break;
                    case BarCodeType.Amount:
                        if (barcodeSign.Length == 1)
                        {
                            toledoBarcode = $"{barcodeSign}AAAAAAQQQQQC";
                        }
                        else
                        {
                            toledoBarcode = $"{barcodeSign}AAAAAQQQQQC";
                        }

                        break;
                    // Any type other than Price or Amount throws here. The outer catch turns this
                    // into a logged false, and no mtbarcode.xml is written.
                    default:
                        throw new ServiceException($"暂不支持{barcodeType}");
                }

                // WeightShift takes weightPrecision, while CountShift and PriceShift both take
                // amountPrecision. ItemNoShift and TotalShift are fixed at 0.
                barcodePattern = string.Format(barcodePattern, new object[]
                    {
                        "EAN13", // 0
                        toledoBarcode,// 1
                        0,// 2
                        0,// 3
                        weightPrecision,// 4
                        amountPrecision,// 5
                        amountPrecision// 6
                    }
                );

                #endregion

                // 创建文件并写入文本
                System.IO.File.WriteAllText(Path.Combine(DataPath, "mtbarcode.xml"), barcodePattern, Encoding.UTF8);

                // Set only after both files have been written without an exception.
                bOk = true;
            }
            catch (Exception ex)
            {
                _logger.Info($"{ex}，生成托利多PLU文件异常");
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Asks the library whether the scale at ipAddress and port is online. It writes a
        /// CheckOnline command, a device list and a task file, runs the task, and polls until it
        /// ends. It returns true only when the status file named by the task result contains Status
        /// 1, and every other path returns false.
        /// </summary>
        public override bool TestConnect(string ipAddress, int port)
        {
            try
            {
                // The command asks the scale to read its online state into mtcheckonline.xml.
                // Writing it also replaces any command list left by Upload.
                var commandStrPattern = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                                                  <Commands>
                                                    <Command>
                                                        <CommandText>CheckOnline</CommandText>
                                                        <CommandID>1392f2df-e76b-46bf-9ff2-46bbc8e71b91</CommandID>
                                                        <Control>Read</Control>
                                                        <DataFile>mtcheckonline.xml</DataFile>
                                                    </Command>
                                                   </Commands>";

                // 创建文件并写入文本
                var commandPath = Path.Combine(DataPath, "mtcommand.xml");
                System.IO.File.WriteAllText(commandPath, commandStrPattern, Encoding.UTF8);

                #region mtdevicelist.xml 设置机器的连接方式等

                // Points the library at a single networked scale using the address and port given
                // by the caller.
                var deviceListStrPattern = string.Format(
                    @"<?xml version=""1.0"" encoding =""utf-8""?>
                                                    <Devices>
                                                      <Scale>
                                                        <DeviceID>1</DeviceID>
                                                        <ScaleNo>1</ScaleNo>
                                                        <ScaleType>bCom</ScaleType>
                                                        <ConnectType>Network</ConnectType>
                                                        <ConnectParams>
                                                          <NetworkParams Type=""Network"" Address =""{0}"" Port =""{1}"" />
                                                        </ConnectParams>
                                                      </Scale>
                                                    </Devices>", ipAddress, port);

                var deviceListPath = System.IO.Path.Combine(DataPath, "mtdevicelist.xml");
                // 创建文件并写入文本
                System.IO.File.WriteAllText(deviceListPath, deviceListStrPattern, Encoding.UTF8);

                #endregion

                #region 设置任务文件

                var createTime = DateTime.Now;

                // The task ID is the current time to the second, so two tasks started within the
                // same second get the same ID.
                var taskId = createTime.ToString("yyyyMMddHHmmss");

                // This task is TaskType 3 and names mtdevicelist.xml as its data file. Upload uses
                // TaskType 0 with the same device list name.
                var taskStrPattern = string.Format(
                    @"<?xml version=""1.0"" encoding =""UTF-8""?>
                                                <MTTask>
                                                    <TaskID>{0}</TaskID>
                                                    <TaskType>3</TaskType>
                                                    <DataFile>mtdevicelist.xml</DataFile>
                                                </MTTask>", taskId);

                // 任务路径
                var taskInputPath = System.IO.Path.Combine(DataPath, "mttask.xml");
                System.IO.File.WriteAllText(taskInputPath, taskStrPattern, Encoding.UTF8);

                // 结果路径 
                var taskOutputPath = System.IO.Path.Combine(DataPath, "mttaskresult.xml");

                #endregion

                // 启动任务 
                if (!ExecuteTaskInFile(taskId, taskInputPath, taskOutputPath, false))
                {
                    // If the task cannot be started, the method returns false, and the finally
                    // block still calls Release.
                    _logger.Info("启动检测联网任务失败");
                    return false;
                }

                // 请求联网状态 
                var checkStatusStr = @"<MTTask><TaskID>" + taskId + @"</TaskID><TaskType>98</TaskType></MTTask>";

                // Polls the task status with a TaskType 98 query, with no delay and no attempt
                // limit. It leaves only on Complete or Error. A reply without an MTTaskResult root
                // is queried again, and a reply that is not valid XML throws into the catch, which
                // returns false.
                for (;;)
                {
                    var checkStatus = QueryTask(checkStatusStr);
                    var statusStr = Marshal.PtrToStringAnsi(checkStatus);
                    // The pointer is freed as soon as its text has been copied, so each loop pass
                    // frees its own buffer.
                    Free(checkStatus);

                    var doc1 = new XmlDocument();
                    doc1.LoadXml(statusStr);

                    if (doc1.SelectSingleNode("MTTaskResult") is null)
                    {
                        continue;
                    }

                    var taskStatus = doc1.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus");
                    // Error also ends the loop. The result is then decided only by what the output
                    // and status files contain.
                    if (taskStatus != null && (taskStatus.InnerText.Equals("Complete", StringComparison.OrdinalIgnoreCase)
                        || taskStatus.InnerText.Equals("Error", StringComparison.OrdinalIgnoreCase)))
                    {
                        break;
                    }
                }

                // Reads the first DataFile element of the task result and loads that file from
                // DataPath. Only a Status text of exactly "1" counts as online. A missing Status
                // element leaves "0", and a missing file falls through to the final false.
                if (File.Exists(taskOutputPath))
                {
                    var result = new XmlDocument();
                    result.Load(taskOutputPath);

                    string dataFileName = null;

                    XmlNodeList dataFiles = result.GetElementsByTagName("DataFile");

                    if (dataFiles != null && dataFiles.Count > 0)
                    {
                        dataFileName = dataFiles[0].InnerText;
                    }

                    if (!string.IsNullOrEmpty(dataFileName))
                    {
                        var deviceStatusStr = "0";
                        var statusPath = Path.Combine(DataPath, dataFileName);
                        if (File.Exists(statusPath))
                        {
                            var status = new XmlDocument();
                            status.Load(statusPath);

                            var statusFiles = status.GetElementsByTagName("Status");
                            if (statusFiles != null && statusFiles.Count > 0)
                            {
                                deviceStatusStr = statusFiles[0].InnerText;
                            }
                            return deviceStatusStr.Equals("1");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.Info($"{ex}，托利多检测状态发生异常");
            }
            finally
            {
                // Runs after the early return on a failed start, after the return of the status,
                // and after a caught exception.
                Release();
            }

            return false;
        }

        /// <summary>
        /// Sends the generated item, barcode rule and preset key files to the scale at ipAddress
        /// and port. It runs only when mtplu.xml exists, then polls the task until Complete (true)
        /// or Error (false). With no item file it returns false without starting a task, although
        /// Release still runs.
        /// </summary>
        public override bool Upload(string ipAddress, int port, bool fullSync)
        {
            var bOk = false;

            try
            {
                #region 任务ID

                var createTime = DateTime.Now;

                var taskId = createTime.ToString("yyyyMMddHHmmss");

                #endregion

                var commandPath = Path.Combine(DataPath, "mtplu.xml");

                // The item file decides whether anything is sent. The barcode and hotkey files are
                // listed in the command set without being checked here.
                if (File.Exists(commandPath))
                {
                    #region mtcommand.xml 命令集 把 mthotkey.xml  mtbarcode.xml mtplu.xml 写入数据

                    // Three update commands load mtplu.xml, mtbarcode.xml and mthotkey.xml with
                    // ClearData false. This replaces the check-online command list that
                    // TestConnect may have written.
                    var commandStrPattern =
                        @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                                              <Commands>
                                                <Command>
                                                    <CommandText>Item</CommandText>
                                                    <CommandID>1392f2df-e76b-46bf-9ff2-46bbc8e71b91</CommandID>
                                                    <Control>Update</Control>
                                                    <ClearData>false</ClearData>
                                                    <DataFile>mtplu.xml</DataFile>
                                                </Command>
                                                <Command>
                                                    <CommandText>Barcode</CommandText>
                                                    <CommandID>1392f2df-e76b-46bf-9ff2-46bbc8e71b92</CommandID>
                                                    <Control>Update</Control>
                                                    <ClearData>false</ClearData>
                                                    <DataFile>mtbarcode.xml</DataFile>
                                                </Command>
                                                <Command>
                                                    <CommandText>PresetDefinition</CommandText>
                                                    <CommandID>1392f2df-e76b-46bf-9ff2-46bbc8e71b93</CommandID>
                                                    <Control>Update</Control>
                                                    <ClearData>false</ClearData>
                                                    <DataFile>mthotkey.xml</DataFile>
                                                </Command>
                                               </Commands>";

                    // 创建文件并写入文本
                    var deviceListPath = Path.Combine(DataPath, "mtcommand.xml");
                    System.IO.File.WriteAllText(deviceListPath, commandStrPattern, Encoding.UTF8);

                    #endregion

                    #region 设置机器的连接方式等

                    // Unlike the TestConnect version, this device list names mtcommand.xml as its
                    // data file. That links the chain from task file to device list, then to
                    // command list, then to the three data files.
                    var deviceListStrPattern = string.Format(
                        @"<?xml version=""1.0"" encoding =""utf-8""?>
                                                <Devices>
                                                  <Scale>
                                                    <DeviceID>1</DeviceID>
                                                    <ScaleNo>1</ScaleNo>
                                                    <ScaleType>bCom</ScaleType>
                                                    <ConnectType>Network</ConnectType>
                                                    <ConnectParams>
                                                      <NetworkParams Type=""Network"" Address =""{0}"" Port =""{1}"" />
                                                    </ConnectParams>
                                                    <DecimalDigits>0</DecimalDigits>
                                                    <DataFile>mtcommand.xml</DataFile>
                                                  </Scale>
                                                </Devices>", ipAddress, port);
                    // 创建文件并写入文本
                    var devicePath = Path.Combine(DataPath, "mtdevicelist.xml");
                    System.IO.File.WriteAllText(devicePath, deviceListStrPattern, Encoding.UTF8);


                    #endregion

                    #region 设置任务文件

                    // The upload task is TaskType 0 and reads the device list written just above.
                    var taskStrPattern = string.Format(
                        @"<?xml version=""1.0"" encoding =""UTF-8""?>
                                            <MTTask>
                                                <TaskID>{0}</TaskID>
                                                <TaskType>0</TaskType>
                                                <DataFile>mtdevicelist.xml</DataFile>
                                            </MTTask>", taskId);

                    // 任务路径
                    var taskInputPath = Path.Combine(DataPath, "mttask.xml");
                    System.IO.File.WriteAllText(taskInputPath, taskStrPattern, Encoding.UTF8);

                    // 结果路径 
                    var taskOutputPath = Path.Combine(DataPath, "mttaskresult.xml");

                    #endregion

                    // 设置下传任务
                    if (!ExecuteTaskInFile(taskId, taskInputPath, taskOutputPath, false))
                    {
                        // A failed start returns false straight away, and the finally block still
                        // releases the library.
                        _logger.Info("启动下传任务失败");
                        return bOk;
                    }

                    // 请求
                    var taskStatusStr = @"<MTTask><TaskID>" + taskId + @"</TaskID><TaskType>98</TaskType></MTTask>";

                    // Same polling as TestConnect, with no delay or limit. Complete sets the
                    // result to true, Error sets it to false, and any other reply, including one
                    // without TaskStatus, is queried again.
                    for (;;)
                    {
                        var status = QueryTask(taskStatusStr);
                        var statusStr = Marshal.PtrToStringAnsi(status);
                        Free(status);

                        var doc1 = new XmlDocument();
                        doc1.LoadXml(statusStr);

                        if (doc1.SelectSingleNode("MTTaskResult") != null && doc1.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus") != null &&
                            doc1.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus").InnerText.Equals("Complete"
                            , StringComparison.OrdinalIgnoreCase))
                        {
                            _logger.Info("查询结果显示Complete");
                            bOk = true;
                            break;
                        }
                        if (doc1.SelectSingleNode("MTTaskResult") != null && doc1.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus") != null &&
                            doc1.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus").InnerText.Equals("Error"
                            , StringComparison.OrdinalIgnoreCase))
                        {
                            _logger.Info("查询结果显示Error");
                            bOk = false;
                            break;
                        }
                    }


                    if (File.Exists(taskOutputPath))
                    {
                        var doc1 = new XmlDocument();
                        doc1.Load(taskOutputPath);

                        string dataFileName = null;

                        var dataFiles = doc1.GetElementsByTagName("DataFile");

                        if (dataFiles != null && dataFiles.Count > 0)
                        {
                            dataFileName = dataFiles[0].InnerText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including malformed status XML or a failed file write, is logged
                // and makes the upload report false.
                bOk = false;
                _logger.Info($"{ex}，托利多下传发生异常");
            }
            finally
            {
                Release();
            }
            // True only when a poll reported Complete, and false for every other way out of the
            // method.
            return bOk;

        }
    }
}
