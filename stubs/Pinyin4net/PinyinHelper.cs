// Stand-in for Pinyin4net (PinyinHelper): no served package converts Chinese to pinyin.
// It knows the pinyin initial of each character of the first level of GB2312, which that code
// page sorts by reading, and answers it as a one-element array in lower case ("z" for 张);
// it has no table of whole syllables or tones. Any other character gives null, as the
// callers expect for characters with no reading.
using System.Text;

namespace Pinyin4net
{
    public static class PinyinHelper
    {
        // First GB2312 code (high byte * 256 + low byte) of each initial; the first level ends
        // before LevelOneEnd. No reading starts with i, u or v.
        private static readonly int[] InitialStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7,
            0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6,
            0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1
        };

        private const string Initials = "abcdefghjklmnopqrstwxyz";

        private const int LevelOneEnd = 0xD7FA;

        private static readonly Encoding Gb2312;

        static PinyinHelper()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Gb2312 = Encoding.GetEncoding(936);
        }

        /// <summary>
        /// The readings of a Chinese character, or null when it has none (digits, letters, symbols).
        /// </summary>
        public static string[] ToHanyuPinyinStringArray(char ch)
        {
            if (ch < 0x4E00 || ch > 0x9FA5)
            {
                return null;
            }
            var bytes = Gb2312.GetBytes(new[] { ch });
            // Code page 936 also holds GBK's own characters, whose second byte is below 0xA1;
            // they are outside GB2312 and its order.
            if (bytes.Length != 2 || bytes[1] < 0xA1)
            {
                return null;
            }
            var code = bytes[0] * 256 + bytes[1];
            if (code < InitialStarts[0] || code >= LevelOneEnd)
            {
                return null;
            }
            var index = InitialStarts.Length - 1;
            while (code < InitialStarts[index])
            {
                index--;
            }
            return new[] { Initials[index].ToString() };
        }
    }
}
