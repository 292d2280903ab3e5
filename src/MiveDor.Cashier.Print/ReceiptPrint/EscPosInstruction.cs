/*
 * Builds ESC/POS printer commands for receipt printing. Cut and font-size commands are returned as
 * strings, made by decoding raw command bytes through the class's Encoding so callers can put them
 * into the receipt text. BuildBitmapData instead returns raw bytes: it loads an image file and
 * turns it into 24-dot-high bands of column data. Each band starts with an ESC * header and ends
 * with a line feed. Line spacing is set once at the start so the bands stack without gaps.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper.Graphic;
using MiveDor.Cashier.Infrastructure.Text;
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace MiveDor.Cashier.Print.ReceiptPrint
{
    /// <summary>
    /// Esc Command
    /// </summary>
    public static class EscPosInstruction
    {
        /// <summary>
        /// GB18030, the code page receipt text is sent in, so each command byte below 0x80 maps
        /// one-to-one into a char and back when the string is sent.
        /// </summary>
        private static readonly Encoding Encoding = CharsetUtil.GB18030;

        private const byte HT = 0x09;
        private const byte LF = 0x0A;
        private const byte VT = 0x0B;
        private const byte CR = 0x0D;
        private const byte ESC = 0x1B;
        private const byte FS = 0x1C;
        private const byte GS = 0x1D;
        private const byte EXCLAMATION = 0x21;
        private const byte DOLLAR = 0x24;

        private const string Separator = ",";

        /// <summary>
        /// Mode 66 in ESC/POS GS V is a partial cut that first feeds the paper by verticalUnits.
        /// </summary>
        public static string PartialCut(byte verticalUnits = 0)
        {
            return Cut(66, verticalUnits);
        }

        /// <summary>
        /// Mode 65 is the full-cut counterpart of PartialCut, also feeding verticalUnits before
        /// cutting.
        /// </summary>
        public static string FullCut(byte verticalUnits = 0) {

            return Cut(65, verticalUnits);
        }
        /// <summary>
        /// Emits the four-byte sequence GS 'V' m n, where m picks the cut type and n is the feed
        /// amount.
        /// </summary>
        private static string Cut(byte mode, byte verticalUnits = 0)
        {
            return Build(GS, (byte)'V', mode, verticalUnits);
        }
        /// <summary>
        /// Turns command bytes into a string so they can be mixed into receipt text, which is
        /// encoded with the same Encoding again when sent.
        /// </summary>
        private static string Build(params byte[] bytes)
        {
            return Encoding.GetString(bytes);
        }

        /// <summary>
        /// ESC ! n selects the print mode from the bits of n. Bit 4 (16) doubles the height and bit
        /// 5 (32) doubles the width.
        /// </summary>
        private static string FontSize(byte size)
        {
            return Build(ESC, EXCLAMATION, size);
        }

        public static string FontSizeNormal()
        {
            return FontSize(0);
        }

        /// <summary>
        /// 32 sets only the double-width bit.
        /// </summary>
        public static string FontSizeWidthBold()
        {
            return FontSize(32);
        }

        /// <summary>
        /// 16 sets only the double-height bit.
        /// </summary>
        public static string FontSizeHeightBold()
        {
            return FontSize(16);
        }

        /// <summary>
        /// 48 = 32 + 16, so both width and height are doubled.
        /// </summary>
        public static string FontSizeBold()
        {
            return FontSize(48);
        }        
        /// <summary>
        /// Reads the image at filename and returns raw bytes for the caller to send as they are.
        /// The result is not passed through Encoding like the string commands.
        /// </summary>
        public static byte[] BuildBitmapData(string filename)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    // ESC 3 24 sets the line spacing to the 24-dot band height, so each line feed
                    // moves to the next band and stacked bands print without gaps or overlap.
                    byte[] setLineSpacing24 = new byte[3] { 0x1B, 0x33, 0x18 };//设置行距
                    writer.Write(setLineSpacing24);

                    // One 24-dot column is three bytes. The buffer is reused for every column and
                    // cleared after each write.
                    byte[] eachRowData = new byte[3] { 0x00, 0x00, 0x00 };

                    //位图是由左到右、从上到下扫描点阵图中的所有点，按位映射。

                    Bitmap bitmap = new Bitmap(filename, true);

                    byte[] setBitmapData = new byte[5] { 0x1B, 0x2A, 0x00, 0x00, 0x00 };
                    //设置Bit-Mod  0-8点单密度 1-8点双密度 32-24点单密度 33-24点双密度(33 0x21) 
                    //这里是24点密度打印
                    setBitmapData[2] = 33;
                    // The width goes out low byte first, then high byte. For a 300-pixel-wide
                    // image that is 44 (300 % 256) and then 1 (300 / 256).
                    setBitmapData[3] = (byte)(bitmap.Width % 256);//低位
                    setBitmapData[4] = (byte)(bitmap.Width / 256);//高位

                    // Counts the 24-row bands, rounding up. A 50-pixel-high image gives
                    // ceil(50/24) = 3 bands covering rows 0–71.
                    var heightTime = Math.Ceiling(bitmap.Height / 24d).ToInt();
                    for (var thirdi = 0; thirdi < heightTime; thirdi++)
                    {
                        #region 循环每次打印横向的一行24像素的点阵 3个字节/Byte  一个字节/byte为8个像素点，三个字节正好是24像素点，正好对应纸张的24个点
                        // The header is repeated for every band, followed by exactly bitmap.Width
                        // three-byte columns, matching the width already written into the header.
                        writer.Write(setBitmapData);

                        for (var secondi = 0; secondi < bitmap.Width; secondi++)
                        {
                            #region 单一一行24像素 [ 一行纵向3个字节/Byte  共24像素有24个点 由eachRowData数组长度决定 ] 循环处理这3个字节的信息
                            for (var keyPoint = 0; keyPoint < 24; keyPoint++)
                            {
                                #region 获取从上到下的24个点，按位映射，一列列从左到右打印，扩展图像从上到下打印的指令
                                //这里要注意，本来一行8个点，用8bit就顺序表达了。
                                //但是我们要表达24个点，这一行24个点分别对应了最终打印的结果，index0 index1 index2分别表达了3个字节的信息
                                int i = thirdi * 24 + keyPoint;
                                // The row check keeps the last band from reading past the image.
                                // In the 50-pixel example, rows 50–71 stay 0 and print blank. Only
                                // pixels that IsNotBlankColor reports as ink set a bit. Example:
                                // keyPoint 10 gives m = 1, n = 2, o = 5, so bit 0x20 of the second
                                // byte is set.
                                if (i < bitmap.Height && bitmap.GetPixel(secondi, i).IsNotBlankColor())
                                {
                                    #region 这里非常重要

                                    //Math.Floor(a) 返回小于或等于指定数字的最大整数。
                                    //Math.Ceiling(a) 返回大于或等于指定数字的最小整数。

                                    int m = (int)Math.Floor((double)(keyPoint / 8));
                                    //取整  0 / 8  = 0    1 / 8 = 0    8/8 = 1
                                    //取整 确定这个点属于哪一个字节/byte 0-2个 与初始化的3个8bit数组对应 第几直排有效数字
                                    //这个点属于第几个字节/Byte

                                    int n = keyPoint % 8;
                                    //取余 确定这个点属于一个byte/字节的第几位 
                                    //[(1), 2, 3, (4), (5), (6), (7), 8] 对应 [0x80(1000 0000), 0x40(0100 0000), 0x20(0010 0000), 0x10(0001 0000), 0x08, 0x04,0x02,0x01] 贯穿整行水平方向 
                                    //(0 % 8) = 0  (8 % 8) = 0  (9 % 8) = 1
                                    //这个点属于这个字节/byte的第几个位 0-7个 由于高位在上，所以需要反转，这个点在第几个二进制位

                                    var o = 7 - n;
                                    // 如果结果为0则为第一个数 0 % 8 = 0  1 % 8 = 1  8 % 8 = 0
                                    // 如果结果为7则为最后一个数  7 % 8 = 7

                                    eachRowData[m] = (byte)(eachRowData[m] | (byte)(1 << o));
                                    //填充信息 1 * (2^0) = 1 或  1 * (2^1) = 2或     1 * (2^7) = 128 强行把这个点改为1 
                                    //2^0    0000 0001  |  0000 0000   =  0000 0001  1
                                    //2^1    0000 0010  |  0000 0001   =  0000 0011  3
                                    //2^2    0000 0100  |  0000 0011   =  0000 0111  7
                                    //2^3    0000 1000  |  0000 0111   =  0000 1111  15
                                    //......
                                    //2^7    1000 0000  |  0111 1111   =  1111 1111  255   0x80
                                    #endregion
                                }
                                #endregion
                            }

                            // Bits are only ever ORed in, so the three bytes must be zeroed after
                            // each write. Otherwise a column would carry the previous column's
                            // dots.
                            writer.Write(eachRowData);
                            eachRowData[0] = 0x00;
                            eachRowData[1] = 0x00;
                            eachRowData[2] = 0x00;
                            #endregion
                        }

                        //Line Feed(0x0a)  执行行进给
                        byte[] nextLine = new byte[1] { 0x0A };
                        // The line feed advances the paper by the 24-dot spacing set at the start,
                        // so the next band begins directly below this one.
                        writer.Write(nextLine);

                        #endregion
                    }

                    // Flushing before ToArray makes sure the BinaryWriter has pushed every byte
                    // into the MemoryStream.
                    writer.Flush();
                    bitmap.Dispose();
                    return stream.ToArray();
                }
            }
        }
    }
}
