/*
 * Writes a header row and data rows as comma-separated text with the Csv library. It returns an
 * empty string when data has no rows, so no header-only output is produced.
 */
using Csv;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.Text.Formatting
{
    /// <summary>
    /// Csv工具类
    /// </summary>
    public static class CsvUtil
    {
        public static string GenerateText(string[] columns, IEnumerable<string[]> data)
        {
            if (!data.IsNullOrEmpty())
            {
                return CsvWriter.WriteToText(columns, data, ',');
            }
            else
                return "";
        }
    }

}
