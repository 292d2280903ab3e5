/*
 * JSON converter that fixes decimal values to a set number of places on both read and write. The
 * constructor builds a format string from the scale with GlobalUtils.BuildScaleFixedFormat. Each
 * value is converted to decimal, formatted with that string and parsed back, and this round trip
 * through a string sets the scale.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using System;

namespace MiveDor.Cashier.Infrastructure.Serialization.Converter
{
    public class DecimalsConverter : JsonConverter
    {
        private readonly string _fotmater;

        public DecimalsConverter(int decimals)
        {
            _fotmater = GlobalUtils.BuildScaleFixedFormat(decimals);
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == null)
                return false;
            // Matches only exact decimal; decimal? properties are not picked up by CanConvert.
            return objectType == typeof(decimal);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value.ToDecimal().ToString(_fotmater).ToDecimal();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var val = value.ToDecimal().ToString(_fotmater).ToDecimal();
            writer.WriteValue(val);
        }
    }
}
