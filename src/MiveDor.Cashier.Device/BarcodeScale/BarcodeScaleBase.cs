/*
 * Shared base for barcode scale drivers. Subclasses supply the model, the SDK file list and the
 * generate and upload steps, and this class derives every file location from ScaleConfig for that
 * model. Generated PLU and hotkey text goes into DataPath as plu.txt and hotkey.txt through
 * SavePluFile and SaveHotkeyFile, which replace any earlier content. A subclass's CheckDll can
 * call IsSdkInstalledDefault to confirm that each listed SDK file exists under SdkPath.
 * CheckPingOrClientConnect uses a socket check or a ping, depending on IsUserPort and the port.
 */
using ZalroNia.BarcodeScale.BarcodeScale;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Net;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Device.BarcodeScale
{
    #region BarcodeScaleBase - 条码秤基类

    /// <summary>
    /// 条码秤基类
    /// <para>定义了所有条码秤厂家的基本操作</para>
    /// </summary>
    public abstract class BarcodeScaleBase : DefaultProgressingEventHandler, IBarcodeScale
    {
        #region Events

        protected int ProgressPhases = 1;

        #endregion

        #region Properties
        /// <summary>
        /// 秤厂家型号(具体的秤型号见对应的秤厂家)
        /// </summary>
        public abstract BarCodeScaleModel ScaleModel { get; }

        /// <summary>
        /// 厂家的SDK存储路径(默认所有厂家的SDK文件分别存放于与其历史原因有关的固定名称文件夹下的SDK子目录下)
        /// </summary>
        public string DataPath
        {
            // Looked up from ScaleConfig for the current ScaleModel on every read, so PluFile and
            // HotkeyFile below follow whatever folder is configured for that model.
            get { return ScaleConfig.Instance.GetDataPath(ScaleModel); }
        }

        /// <summary>
        /// 厂家发布的sdk文件所在目录
        /// </summary>
        public virtual string SdkPath
        {
            // FileExists resolves each SdkFiles name against this folder, and subclasses may
            // override it to point somewhere else.
            get { return ScaleConfig.Instance.GetBasePath(ScaleModel); }
        }

        #region 内部用

        /// <summary>
        /// 传秤前存储plu商品的文件
        /// </summary>
        protected virtual string PluFile
        {
            // The PLU and hotkey files sit side by side in DataPath, and a driver that needs other
            // names or locations overrides these properties.
            get { return Path.Combine(DataPath, "plu.txt"); }
        }

        /// <summary>
        /// 传秤前存储热键商品的文件
        /// </summary>
        protected virtual string HotkeyFile
        {
            get { return Path.Combine(DataPath, "hotkey.txt"); }
        }

        #endregion

        /// <summary>
        /// 厂家SDK文件(仅文件名)
        /// </summary>
        public virtual string[] SdkFiles { get; }

        /// <summary>
        /// 是否需要指定端口连接（false：tcp，true：client）（default：false）
        /// </summary>
        public virtual bool IsUserPort
        {
            get
            {
                // With the default false, CheckPingOrClientConnect always pings. Overriding it to
                // true makes a positive port use a socket connect instead.
                return false;
            }
        }
        #endregion

        #region IBarcodeScale members

        public abstract bool CheckDll();

        #region 重写 
        /// <summary>
        /// 生成热键文件
        /// </summary>
        /// <param name="scaleProducts"></param>
        /// <param name="barcodeConfig"></param>
        /// <returns></returns>
        public abstract bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig);

        /// <summary>
        /// 生成秤的Plu文件
        /// </summary>
        /// <param name="barcodeScaleItem"></param>
        /// <param name="scaleProducts"></param>
        /// <param name="barcodeType"></param>
        /// <param name="barcodeSign"></param>
        /// <param name="amountPrecision"></param>
        /// <param name="weightPrecision"></param>
        /// <returns></returns>
        public abstract bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision);

        /// <summary>
        /// 获取安装包下载地址
        /// </summary>
        /// <returns></returns>
        public abstract string GetInstallUrl();
        
        public abstract void Init();

        public abstract bool TestConnect(string ip, int port);

        public abstract bool Upload(string ip, int port, bool fullSync);

        /// <summary>
        /// 设置条码类型
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="barcodeType"></param>
        public virtual void SetScaleBardCodeType(string ipAddress, int port, BarCodeType barcodeType)
        {

        }


        #endregion
        #endregion

        #region Protected helpers

        /// <summary>
        /// 检测文件是否存在SdkPath下
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool FileExists(string file)
        {
            // SdkFiles entries are plain file names that are joined onto SdkPath here.
            return System.IO.File.Exists(Path.Combine(SdkPath, file));
        }

        /// <summary>
        /// 检测SdkFiles是否都存在
        /// </summary>
        protected bool IsSdkInstalledDefault()
        {
            // A model whose SdkFiles is null or empty counts as installed without any file check.
            if (SdkFiles.IsNullOrEmpty())
                return true;

            // The map is keyed by file name, so a name listed twice is checked again and
            // overwrites its own entry.
            var fileMap = new Dictionary<string, bool>();
            foreach (var file in SdkFiles)
            {
                fileMap[file] = FileExists(file);
            }

            // The SDK counts as installed only when every listed file exists. For example,
            // {"FBa.dll"} gives true only if FBa.dll is present directly under SdkPath.
            return fileMap.All(o => o.Value);
        }

        /// <summary>
        /// 保存plu文件
        /// </summary>
        /// <param name="content"></param>
        protected void SavePluFile(string content)
        {
            // Defaults to UTF-8. Drivers whose scale software reads another code page call the
            // overload with that encoding.
            SavePluFile(content, Encoding.UTF8);
        }

        /// <summary>
        /// 保存plu文件
        /// </summary>
        /// <param name="content"></param>
        /// <param name="encoding"></param>
        protected void SavePluFile(string content, Encoding encoding)
        {
            SaveFileInternal(PluFile, content, encoding);
        }

        /// <summary>
        /// 保存热键文件
        /// </summary>
        /// <param name="content"></param>
        protected void SaveHotkeyFile(string content)
        {
            SaveHotkeyFile(content, Encoding.UTF8);
        }

        /// <summary>
        /// 保存热键文件
        /// </summary>
        /// <param name="content"></param>
        /// <param name="encoding"></param>
        protected void SaveHotkeyFile(string content, Encoding encoding)
        {
            SaveFileInternal(HotkeyFile, content, encoding);
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="content"></param>
        /// <param name="encoding"></param>
        private static void SaveFileInternal(string filePath, string content, Encoding encoding)
        {
            // Because append is false, the file is replaced rather than extended. The target
            // directory must already exist, or the StreamWriter constructor throws. Encoding.UTF8
            // also writes a byte-order mark at the start of the file.
            using (var sw = new StreamWriter(filePath, false, encoding))
            {
                sw.Write(content);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// 检测端口联通性
        /// </summary>
        /// <returns></returns>
        public bool CheckPingOrClientConnect(string ip, int port)
        {
            // The socket check is used only when the driver asks for a port and the port is
            // positive. A zero or negative port falls back to the Ping extension, even for such
            // drivers.
            if (IsUserPort && port > 0)
            {
                return SocketHelper.CheckSocketConnect(ip, port);
            }
            else
            {
                if (ip.Ping(1))
                    return true;
                return false;
            }
        }

        #endregion

    }
    #endregion
}
