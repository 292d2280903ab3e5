/*
 * Reads a CsvHelper field as an int, giving 0 for null, empty or whitespace text, and writes any
 * value back through ToString, with null staying null.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Product.Model.Product;
using System;

namespace Product.Model.Converter
{
    public class EmptyToIntConverter : ITypeConverter
    {
        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            var result = 0;
            // A failed parse, as with "abc", "12.5" or a number past int range, sets result to 0,
            // so bad text reads the same as a blank field.
            int.TryParse(text,out result);
            return result;
        }

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return value?.ToString();
        }
    }
}
