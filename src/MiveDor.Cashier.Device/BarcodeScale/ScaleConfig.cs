using System;
using System.IO;
using MiveDor.Cashier.Model.Enums.Peripherals;

namespace MiveDor.Cashier.Device.BarcodeScale
{
    /// <summary>
    /// 条码秤文件目录配置
    /// <para>每个厂家一个以型号命名的文件夹(位于程序目录的BarcodeScale下)，存放厂家SDK；传秤前生成的文件存放于其下的Data子目录</para>
    /// </summary>
    public class ScaleConfig
    {
        public static ScaleConfig Instance { get; } = new ScaleConfig();

        private ScaleConfig()
        {
        }

        /// <summary>
        /// 条码秤文件根目录
        /// </summary>
        public string RootPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarcodeScale");

        /// <summary>
        /// 厂家SDK所在目录
        /// </summary>
        public string GetBasePath(BarCodeScaleModel scaleModel)
        {
            return Path.Combine(RootPath, scaleModel.ToString());
        }

        /// <summary>
        /// 传秤文件(plu、热键等)所在目录
        /// <para>The drivers empty this folder on Init, so it is kept apart from the SDK files.</para>
        /// </summary>
        public string GetDataPath(BarCodeScaleModel scaleModel)
        {
            return Path.Combine(GetBasePath(scaleModel), "Data");
        }
    }
}
