// Stand-in for the Csv package (Csv.CsvWriter): writes a header line and the rows as CSV text.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Csv
{
    public static class CsvWriter
    {
        /// <summary>
        /// One line of headers, then one line a row, each ending in CRLF. A field holding the
        /// separator, a quote or a line break is quoted, with its quotes doubled.
        /// </summary>
        public static string WriteToText(string[] headers, IEnumerable<string[]> lines, char separator = ',')
        {
            var text = new StringBuilder();
            WriteLine(text, headers, separator);
            foreach (var line in lines)
            {
                WriteLine(text, line, separator);
            }
            return text.ToString();
        }

        private static void WriteLine(StringBuilder text, string[] fields, char separator)
        {
            text.Append(string.Join(separator.ToString(), fields.Select(f => Escape(f, separator))));
            text.Append("\r\n");
        }

        private static string Escape(string field, char separator)
        {
            if (field == null)
            {
                return string.Empty;
            }
            if (field.IndexOf(separator) >= 0 || field.IndexOf('"') >= 0 || field.IndexOf('\r') >= 0 || field.IndexOf('\n') >= 0)
            {
                return "\"" + field.Replace("\"", "\"\"") + "\"";
            }
            return field;
        }
    }
}
