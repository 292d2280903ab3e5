/*
 * Converts between version text and numbers: GetVersionNum strips v, V and dots and converts the
 * rest, while GetVersionStr reads the last nine digits of a number of at least ten digits as three
 * three-digit sections.
 */
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class VersionHelper
    {
        private const int MaxVersionSectionLength = 3;

        public static int GetVersionNum(string versionName)
        {
            if (string.IsNullOrWhiteSpace(versionName)) { return 0; }

            versionName = versionName.Replace("v", "").Replace("V", "").Replace(".", "");
            return versionName.ToInt();
        }

        /// <summary>
        /// ex:v3.3.3
        /// </summary>
        /// <param name="numStr"></param>
        /// <returns></returns>
        public static string GetVersionStr(string numStr)
        {
            long num = 0;
            long.TryParse(numStr, out num);
            // Unparsable text leaves num at 0, so it and anything under ten digits give an empty
            // string.
            if (num < 1000000000) return "";
            string numStrTemp = num.ToString();
            // Example: "1003003003" splits into 003, 003, 003 and gives "v3.3.3"; digits before
            // the last nine are ignored.
            return $"v{VerFormat(numStrTemp.Substring(numStrTemp.Length - 9, 3))}.{VerFormat(numStrTemp.Substring(numStrTemp.Length - 6, 3))}.{VerFormat(numStrTemp.Substring(numStrTemp.Length - 3, 3))}";
        }

        private static string VerFormat(string str)
        {
            // An all-zero section such as "000" becomes "0" rather than empty.
            if (str.TrimStart('0').Length != 0)
            {
                return str.TrimStart('0');
            }
            else
            {
                return "0";
            }
        }
    }
}
