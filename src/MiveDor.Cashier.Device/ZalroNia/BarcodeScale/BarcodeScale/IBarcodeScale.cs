using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    #region IBarcodeScale - 条码秤接口
    /// <summary>
    /// 电子秤
    /// </summary>
    public interface IBarcodeScale
    {
        /// <summary>
        /// 条码秤的标识
        /// </summary>
        BarCodeScaleModel ScaleModel { get; }

        /// <summary>
        /// 初始化操作
        /// </summary>
        void Init();

        /// <summary>
        /// 检查是厂家秤否已经完成部署（检查相应的dll等文件）
        /// </summary>
        /// <returns></returns>
        bool CheckDll();

        /// <summary>
        /// 安装包地址
        /// </summary>
        /// <returns></returns>
        string GetInstallUrl();

        /// <summary>
        /// 生成条码秤plu文件
        /// </summary>
        /// <returns></returns>
        bool GeneratePLUFile(BarcodeScaleItem barcodeScaleItem, List<ScaleProduct> scaleProducts, BarCodeType barcodeType, string barcodeSign, int amountPrecision, int weightPrecision);

        /// <summary>
        /// 生成热键设置文件
        /// </summary>
        /// <returns></returns>
        bool GenerateHotKeyFile(List<ScaleProduct> scaleProducts, BarCodeConfig barcodeConfig);

        /// <summary>
        /// 上传数据到条码秤
        /// </summary>
        /// <returns></returns>
        bool Upload(string ip, int port, bool fullSync);

        /// <summary>
        /// 检测连接性
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool TestConnect(string ip, int port);
    }
    #endregion

    #region PLU结构体
    /// <summary>
    /// Diffine the PLU structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct PLU
    {
        // The PLU item name
        public string Name;

        // The code of LTU(Look Up Table), example: LTU of 12345 is 1
        public int LFCode;

        // The code of PLU, example: 01, 10, 99, 101, 0100 and so on
        public string Code;

        // The code printed as Barcode
        public int BarCode;

        // The price of Unit
        public int UnitPrice;

        // The weight method
        public int WeightUnit;

        // The department of PLU
        public int Deptment;

        // The tare value of PLU
        public double Tare;

        // The shelf life of PLU item
        public int ShlefTime;

        // The type of package, 0 - none; 1 - Constant; 2 - Extra;
        public int PackageType;

        // The weight of package
        public double PackageWeight;

        // The tolerance
        public int Tolerance;

        // The message 1
        public int Message1;

        // The reserved byte, don't care it
        public byte Reserved;

        // The reserved word, don't care it
        public short Reserved1;

        // The message 2
        public byte Message2;

        // The reserved byte, don't care it
        public byte Reserved2;

        // Specify how many labels will be printed
        // 0 - (Ignore), 1 - 1 label, 2 - 2 labels, 3 - 3 labels, 4 - 4 labels, 5 - 5 labels
        public byte MultiLabel;

        // Specify whether the SM - 5000/6000 has discout or not.
        // 0 - (default), 1 - No Discount
        public byte Rebate;

        // Direct insert into the SM - 7000 account table
        // Accidental clear/Rollback will de - link this information
        // 0 - default, 1 - link to account P1, 2 - link to account P2
        public int Account;
    }
    #endregion

    #region SMDiscount结构体
    /// <summary>
    /// Discount record
    /// </summary>
    public struct SMDiscount
    {
        /// <summary>
        /// Each field is marshalled as a four-byte integer, so field order and count must match the
        /// native record exactly.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int StartDate; // From Date

        [MarshalAs(UnmanagedType.I4)]
        public int StartTime; // From time

        [MarshalAs(UnmanagedType.I4)]
        public int EndDate; // To date

        [MarshalAs(UnmanagedType.I4)]
        public int EndTime; // To time

        [MarshalAs(UnmanagedType.I4)]
        public int FirstLIM; // Min value 1 (%)

        [MarshalAs(UnmanagedType.I4)]
        public int Within1stLIM; // Qualify Min value 1 (%)

        [MarshalAs(UnmanagedType.I4)]
        public int SecondLIM; // Min value 2 (%)

        [MarshalAs(UnmanagedType.I4)]
        public int Within2ndLIM; // Qualify Min value 2 (%)

        [MarshalAs(UnmanagedType.I4)]
        public int DisType; // Discount type. 0 = None, 1 = Invidual Articles By %, 
                            //     2 = Invidual Articles By $, 3 = Total amount By %,
                            //     4 = Total amount By $

        [MarshalAs(UnmanagedType.I4)]
        public int MarkDown; // Value of discount. Eg: 30%, 5$   
    }
    #endregion
}
