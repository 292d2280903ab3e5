/*
 * JSON converter for bool and int targets. ReadJson turns the raw token value into a bool with
 * ToBoolean or into an int with ToIntEx, depending on the target type, so either kind of JSON
 * value can fill either property. WriteJson writes the value unchanged.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;

namespace MiveDor.Cashier.Infrastructure.Serialization.Converter
{
    public class BoolConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool) || objectType == typeof(int);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return objectType == typeof(bool) ? reader.Value.ToBoolean() : reader.Value.ToIntEx();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
