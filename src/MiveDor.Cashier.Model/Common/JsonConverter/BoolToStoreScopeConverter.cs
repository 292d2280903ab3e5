/*
 * Newtonsoft.Json converter that maps between a JSON boolean and StoreScope, with true meaning
 * StoreDefined and anything else meaning AllStore. It is applied by attribute to
 * PromotionPlanShop.storeScope.
 */
using MiveDor.Cashier.Model.Enums;
using System;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.Common.JsonConverter
{
    public class BoolToStoreScopeConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null reader or null value becomes "", which reads as AllStore. The comparison
            // ignores case, so "True" also maps to StoreDefined.
            var value = reader?.Value?.ToString() ?? "";
            return value.ToLower() == "true" ? StoreScope.StoreDefined : StoreScope.AllStore;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The enum is written as the boolean the reader expects: true for StoreDefined,
            // false otherwise.
            writer.WriteValue(value is StoreScope scope && scope == StoreScope.StoreDefined);
        }
    }
}
