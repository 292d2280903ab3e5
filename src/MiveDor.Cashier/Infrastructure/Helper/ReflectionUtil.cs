/*
 * Turns an object's public instance properties into name/string-value pairs in a SortedDictionary,
 * ordered by property name; a null model gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Linq;
using System.Reflection;


namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class ReflectionUtil
    {
        public static SortedDictionary<string, string> PropertiesToSortedDictionary(
            object model,
            bool ignoreValueNullOrEmptyItem = true,
            params string[] ignorePropertyNames)
        {
            // The default string comparer is culture-sensitive, so the order is not plain ordinal
            // order.
            var dictionary = new SortedDictionary<string, string>();

            if (model == null)
                return dictionary;

            foreach (var property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Name matching is exact and case-sensitive.
                if (ignorePropertyNames.Contains(property.Name))
                    continue;

                var value = property.GetValue(model, null);
                if (ignoreValueNullOrEmptyItem && value == null)
                    continue;
                // With the flag on, null values and empty strings are skipped; whitespace and
                // values of other types are kept and converted by ToStringEx.
                if (ignoreValueNullOrEmptyItem && property.PropertyType == typeof(string) && value.ToString() == "")
                    continue;
                dictionary.Add(property.Name, value.ToStringEx());
            }
            return dictionary;
        }
    }
}
