/*
 * Defines three structs whose fields are marshaled in their declared order to native code, with
 * strings as ANSI. Reordering, adding or retyping a field changes the native layout, so each
 * struct must match its native record field for field.
 */
using System.Runtime.InteropServices;

namespace ZalroNia.BarcodeScale.BarcodeScale
{
    /// <summary>
    /// Thirteen 4-byte integers with no padding, so the marshaled size is 13 × 4 = 52 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SMFlexiBarcode
    {
        [MarshalAs(UnmanagedType.I4)]
        public int RecordNo;
        [MarshalAs(UnmanagedType.I4)]
        public int RecSize;
        [MarshalAs(UnmanagedType.I4)]
        public int FlagType;
        [MarshalAs(UnmanagedType.I4)]
        public int ItemDigit;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData1Digit;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData2Digit;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int MidChkDigit;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int LastChkDigit;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int BarcodeType;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData1;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData2;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData1Shift;
        [MarshalAsAttribute(UnmanagedType.I4)]
        public int PData2Shift;
    }

    /// <summary>
    /// Ten 4-byte integers, so the marshaled size is 10 × 4 = 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SMPasswordFile
    {
        [MarshalAs(UnmanagedType.I4)]
        public int RecordNo;
        [MarshalAs(UnmanagedType.I4)]
        public int RecSize;
        [MarshalAs(UnmanagedType.I4)]
        public int XMode;
        [MarshalAs(UnmanagedType.I4)]
        public int SMode;
        [MarshalAs(UnmanagedType.I4)]
        public int ZMode;
        [MarshalAs(UnmanagedType.I4)]
        public int PMode;
        [MarshalAs(UnmanagedType.I4)]
        public int UMode;
        [MarshalAs(UnmanagedType.I4)]
        public int RMode;
        [MarshalAs(UnmanagedType.I4)]
        public int DMode;
        [MarshalAs(UnmanagedType.I4)]
        public int MMode;
    }

    /// <summary>
    /// Under default packing each double sits on an 8-byte boundary. UserID takes bytes 0–3, Name
    /// 4–39 and LFCode 40–43. Four padding bytes then put UnitPrice at 48, Quantity ends at 108,
    /// and the struct is rounded up to 112 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ScaleAccount
    {
        public int UserID;
        /// <summary>
        /// Marshaled inline as a fixed 36-character ANSI buffer, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public string Name;
        public int LFCode;
        public double UnitPrice;
        public int WeightUnit;//kg	0 = kg	1 = lb	2 = oz
        public double TotalPrice;
        public double Weight;
        public double SaleTime;
        public int Rebate;
        public double OnlineTime;
        public int Quantity;
    }
}
