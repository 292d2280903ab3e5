/*
 * Writes decimal values into JSON as raw numbers: a value whose string form passes
 * CommonMethods.IsInterger is written unchanged, others with two fixed decimals in invariant
 * culture. CanRead is false, so the serializer does not call ReadJson.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class DecimalJsonConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(decimal));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            try
            {
                if (CommonMethods.IsInterger(value.ToString()))
                {
                    writer.WriteRawValue(value.ToString());
                }
                else
                {
                    // F2 pads or rounds to two places, e.g. 12.5 becomes 12.50 and 3.14159 becomes
                    // 3.14.
                    writer.WriteRawValue(((decimal)value).ToString("F2", CultureInfo.InvariantCulture));
                }
            }
            catch (Exception)
            {
                writer.WriteRawValue(value.ToString());
            }
        }
    }
}
