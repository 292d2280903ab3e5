/*
 * Converts loosely typed values (strings, dates, byte arrays, database nulls) into int, long,
 * bool, decimal, double and string, falling back to a caller-chosen default instead of throwing.
 * It also copies and maps objects through Mapster, turns objects into and out of JSON with
 * Newtonsoft.Json, and flattens public instance properties into dictionaries. The number
 * converters follow one order: null and DBNull first, then strings, then special types, and
 * finally a Convert call inside a catch-all. No state is shared between the methods.
 */
using Mapster;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// Object扩展
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// 转换为int（任何异常都会返回0）
        /// </summary>
        public static int ToIntEx(this object obj)
        {
            // Goes through TryInt rather than ToInt, so strings get no comma stripping and no
            // DefaultConvert.ToDBC step: "1,234" gives 0 here but 1234 from ToInt.
            return TryInt(obj);
        }

        /// <summary>
        /// 安全转换为整数
        /// </summary>
        public static int ToInt(this object value, int defaultValue = 0)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            if (value is string str)
            {
                // Removes thousands separators first, so "1,234" parses as 1234.
                str = str.Replace(",", null);
                str = DefaultConvert.ToDBC(str).Trim();
                if (str.IsNullOrEmpty()) return defaultValue;
                if (int.TryParse(str, out var val)) return val;
                return defaultValue;
            }
            else if (value is DateTime)
            {
                var date = (DateTime)value;
                // MinValue maps to 0 and MaxValue to -1 rather than to a seconds count. These two
                // results ignore defaultValue.
                if (date == DateTime.MinValue) return 0;
                if (date == DateTime.MaxValue) return -1;
                var ts = date - DefaultConvert.Dt1970;
                // Any other date becomes whole seconds since DefaultConvert.Dt1970, cut toward
                // zero by the cast: a date 90.7 seconds after it gives 90.
                return (int)ts.TotalSeconds;
            }
            else if (value is DateTimeOffset)
            {
                var date = (DateTimeOffset)value;
                if (date == DateTimeOffset.MinValue) return 0;
                var ts = date - DefaultConvert.Dto1970;
                return (int)ts.TotalSeconds;
            }
            else if (value is byte[] bytes)
            {
                if (bytes == null || bytes.Length < 1) return defaultValue;
                // Bytes are read in machine byte order. Two bytes are read as a signed Int16, so
                // {0xFF,0xFF} gives -1 on a little-endian machine.
                switch (bytes.Length)
                {
                    case 1: return bytes[0];
                    case 2: return BitConverter.ToInt16(bytes, 0);
                    // Three bytes get a zero fourth byte: {0x01,0x02,0x03} becomes 0x030201 =
                    // 197121 on a little-endian machine.
                    case 3: return BitConverter.ToInt32(new byte[] { bytes[0], bytes[1], bytes[2], 0 }, 0);
                    case 4: return BitConverter.ToInt32(bytes, 0);
                }
            }
            // Arrays longer than four bytes fall through to this point, and Convert.ToInt32 cannot
            // take a byte[], so they return defaultValue.
            try
            {
                // Convert.ToInt32 rounds floating values half to even (12.5 gives 12, 13.5 gives
                // 14), unlike ToLong, which truncates.
                return Convert.ToInt32(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 安全转换为长整数，null、空或无法转换时返回defaultValue，小数截去小数部分
        /// </summary>
        public static long ToLong(this object value, long defaultValue = 0)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            if (value is string str)
            {
                str = DefaultConvert.ToDBC(str.Replace(",", null)).Trim();
                if (str.IsNullOrEmpty()) return defaultValue;
                // Whole numbers are tried first. A decimal string such as "12.9" fails
                // long.TryParse and is truncated through decimal to 12, and "-3.7" gives -3.
                if (long.TryParse(str, out var val)) return val;
                if (decimal.TryParse(str, out var dec)) return (long)decimal.Truncate(dec);
                return defaultValue;
            }
            // Floating and decimal inputs are truncated explicitly, because Convert.ToInt64 would
            // round them.
            if (value is double d) return (long)Math.Truncate(d);
            if (value is float f) return (long)Math.Truncate(f);
            if (value is decimal m) return (long)decimal.Truncate(m);
            try
            {
                return Convert.ToInt64(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 强行转换为int,转换失败时返回0
        /// </summary>
        public static int TryInt(object obj)
        {
            return TryInt(obj, 0);
        }

        /// <summary>
        /// 强行转换为int,指定转换失败时的默认值
        /// </summary>
        public static int TryInt(object obj, int def)
        {
            var result = def;
            try
            {
                // Null and values whose text is empty give the default before any conversion is
                // tried.
                if (obj == null || obj.ToStringEx() == "") return result;
                if (!obj.Equals(DBNull.Value) && !obj.Equals(null))
                {
                    // A string that is not an integer, such as "12.5", makes Convert.ToInt32
                    // throw. The catch then keeps the default.
                    result = Convert.ToInt32(obj);
                }
            }
            catch
            {
                // ignored
            }
            return result;
        }

        /// <summary>
        /// 安全转换为布尔
        /// </summary>
        public static bool ToBoolean(this object value, bool defaultValue = false)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            if (value is string)
            {
                var str = (string)value;
                str = str.Trim();
                if (str.IsNullOrEmpty()) return defaultValue;
                // bool.TryParse accepts "true" and "false" in any letter case.
                if (bool.TryParse(str, out var val)) return val;
                if (string.Equals(str, bool.TrueString, StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(str, bool.FalseString, StringComparison.OrdinalIgnoreCase)) return false;
                str = DefaultConvert.ToDBC(str);
                // Numeric text counts as true only when it is positive: "2" gives true, while "0"
                // and "-1" give false.
                if (int.TryParse(str, out var val2)) return val2 > 0;
                return defaultValue;
            }
            else
            {
                try
                {
                    // Numbers convert as true whenever they are non-zero, so -1 gives true here
                    // although the string "-1" gives false.
                    return Convert.ToBoolean(value);
                }
                catch
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// 把obj转换成decimal类型，失败或者异常则返回默认值0
        /// </summary>
        public static decimal ToDecimal(this object obj, decimal defaultValue = decimal.Zero)
        {
            if (obj == null || obj is DBNull) return defaultValue;
            // Every type is parsed through its ToString text with decimal.TryParse, so the result
            // depends on how that type formats itself and on the current culture.
            if (!decimal.TryParse(obj.ToString(), out decimal result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 将decimal对象去掉末尾的零（如果有小数部分），使用2位小数格式显示
        /// </summary>
        public static string ToDecimalWithoutTrailingZero(this decimal obj)
        {
            // 检查是否有小数部分
            if (obj % 1 != 0)
            {
                // 移除小数部分末尾的零
                return obj.ToString("0.##");
            }
            else
            {
                // 没有小数部分，正常返回整数形式
                return obj.ToString("0");
            }
        }

        /// <summary>
        /// 安全转换为双精度
        /// </summary>
        public static double ToDouble(this object value, double defaultValue = 0)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            if (value is string)
            {
                var str = (string)value;
                str = DefaultConvert.ToDBC(str).Trim();
                if (str.IsNullOrEmpty()) return defaultValue;
                if (double.TryParse(str, out var val)) return val;
                return defaultValue;
            }
            else if (value is byte[])
            {
                var bytes = (byte[])value;
                if (bytes == null || bytes.Length < 1) return defaultValue;
                switch (bytes.Length)
                {
                    // The 1–4 byte cases are read as integers, exactly as in ToInt, and then
                    // widened to double.
                    case 1: return bytes[0];
                    case 2: return BitConverter.ToInt16(bytes, 0);
                    case 3: return BitConverter.ToInt32(new byte[] { bytes[0], bytes[1], bytes[2], 0 }, 0);
                    case 4: return BitConverter.ToInt32(bytes, 0);
                    default:
                        if (bytes.Length < 8)
                        {
                            var bs = new byte[8];
                            Buffer.BlockCopy(bytes, 0, bs, 0, bytes.Length);
                            bytes = bs;
                        }
                        return BitConverter.ToDouble(bytes, 0);
                }
            }
            try
            {
                return Convert.ToDouble(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 强行转换为string,转换失败时返回空串
        /// </summary>
        public static string ToStringEx(this object obj)
        {
            var result = string.Empty;
            try
            {
                if (obj == null) return result;
                // A DBNull value leaves the result as the empty string rather than DBNull's own
                // text.
                if (!obj.Equals(DBNull.Value) && !obj.Equals(null))
                {
                    result = Convert.ToString(obj);
                }
            }
            catch
            {
                // ignored
            }
            return result;
        }

        /// <summary>
        /// 克隆生成新的对象，新对象除了获得源对象的属性值外，获得IgnoreAttribute属性标注的属性也会得到克隆，
        ///     如：部分编辑对象有时会为列表属性初始化空列表对象，如果希望克隆出来的新对象有同样的行为，可以使用IgnoreAttribute。
        /// </summary>
        public static T AdaptClone<T>(this T source)
        {
            ValidationUtil.RequireNotNull(source, "source参数不能为空");
            // Maps from the runtime type to itself, so a value typed as a base class is still
            // cloned as its actual derived type.
            var target = (T)source.Adapt(source.GetType(), source.GetType());
            //克隆Mapster.AdaptIgnoreAttribute属性
            foreach (var propertyInfo in source.GetType().GetProperties())
            {
                // Only attributes declared on the property itself are checked, because inherit is
                // false. The value of a marked property is assigned as is, so a reference-type
                // value is shared with source and not deep-copied.
                if (propertyInfo.IsDefined(typeof(AdaptIgnoreAttribute), false))
                {
                    //克隆值
                    propertyInfo.SetValue(target, propertyInfo.GetValue(source));
                }
            }
            return target;
        }

        /// <summary>
        /// 把source的属性复制到target，target的修改不会影响到source。
        /// 默认使用Mapster。source和target的属性名称命名一致、属性类型一致才可以正常复制，
        /// 若不能进行属性类型转换，可以考虑使用其他赋值操作，如：Mapster.TypeAdapter.Adapt方法。
        /// </summary>
        public static void CopyPropertiesTo<T>(this T source, T target)
        {
            // Target is checked before mapping, and its existing instance is filled in place
            // instead of being replaced.
            Assert.NotNull(target, "待复制属性的目标对象不能为空");
            //使用Mapster把source的属性复制到target
            Mapster.TypeAdapter.Adapt(source, target);
        }

        /// <summary>
        /// 映射属性从某对象到类型TDestination。映射后的对象与源对象无任何引用关系。
        ///     依赖Mapster。只要目标类型（TDestination）和源类型（source）的属性名称一致即可，两者属性值类型不一致时，系统自适应类型进行赋值，建议属性名称赋值时采用自动属性。
        ///     若属性类型无法自动适应则赋值不成功，赋值不成功的属性则为目标类型TDestination属性的默认值。
        /// 可对source 调用 DTO Reverse扩展方法以获得组合方式转换源类型，然后再调用本方法。
        /// </summary>
        /// <typeparam name="TDestination">待映射属性的目标类型</typeparam>
        /// <param name="source">待映射属性的源对象</param>
        public static TDestination Map<TDestination>(this object source)
        {
            if (source == null)
            {
                // A null source gives default(TDestination): null for reference types and 0 for
                // int.
                return default;
            }
            return Mapster.TypeAdapter.Adapt<TDestination>(source);
        }

        /// <summary>
        /// 把当前对象转换为json字符串
        /// </summary>
        public static string ToJson(this object obj)
        {
            // Null gives an empty string, not the JSON text "null".
            if (obj != null) return JsonConvert.SerializeObject(obj);
            return "";
        }

        /// <summary>
        /// 把当前的json字符串转换为对象
        /// </summary>
        public static T ToObject<T>(this string json)
        {
            // A new serializer with default settings is created on every call. A null json string
            // makes the StringReader constructor throw ArgumentNullException.
            var JsonSerializer = Newtonsoft.Json.JsonSerializer.Create(new JsonSerializerSettings());
            using var sr = new StringReader(json);
            using Newtonsoft.Json.JsonReader reader = new JsonTextReader(sr);
            return JsonSerializer.Deserialize<T>(reader);
        }

        /// <summary>
        /// 将对象转字符串字典（键值对）
        /// </summary>
        /// <param name="ignoreValueNullOrEmptyItem">是否忽略值为null或者空的字典项，默认=true</param>
        /// <param name="ignorePropertyNames">默认不传入组装字典项时要忽略的属性名称</param>
        public static IDictionary<string, string> ToStringDictionary(this object obj, bool ignoreValueNullOrEmptyItem  = true, params string[] ignorePropertyNames)
        {
            // Both the sorting and the filtering are done by
            // ReflectionUtil.PropertiesToSortedDictionary.
            return ReflectionUtil.PropertiesToSortedDictionary(obj, ignoreValueNullOrEmptyItem, ignorePropertyNames);
        }

        /// <summary>
        /// 对象转化为字典（请求参数专用）
        /// </summary>
        /// <param name="obj"></param>
        public static IDictionary<string, string> ObjToDictionary(this object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            var dic = new Dictionary<string, string>();
            foreach (var property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Each public instance property is checked for RequestCustomAttribute, and the
                // attribute's AttrType decides whether the property is added.
                var requestParamAttr = property.GetCustomAttribute<RequestCustomAttribute>();
                if (requestParamAttr != null)
                {
                    // NoAdd skips the property. Add adds it even when the value is null.
                    // NoEmptyAdd and unmarked properties are added only when their text is not
                    // blank.
                    if (requestParamAttr.AttrType != AttrEnums.AttrType.NoAdd)
                    {
                        // An Add property is stored even when its value is null, in which case the
                        // dictionary value is null.
                        if (requestParamAttr.AttrType == AttrEnums.AttrType.Add)
                            dic.Add(property.Name, property.GetValue(obj, null)?.ToString());
                        // A marked property whose AttrType is neither NoAdd, Add nor NoEmptyAdd
                        // adds nothing at all.
                        if (requestParamAttr.AttrType == AttrEnums.AttrType.NoEmptyAdd)
                        {
                            var val = property.GetValue(obj, null);
                            // Whitespace-only text counts as empty, so a value of "  " is left
                            // out.
                            if (val != null && !string.IsNullOrWhiteSpace(val.ToString()))
                            {
                                dic.Add(property.Name, val.ToString());
                            }
                        }
                    }
                }
                else
                {
                    // Each value is turned to text with its own ToString, so numbers and dates
                    // follow the current culture's format.
                    var val = property.GetValue(obj, null);
                    if (val != null && !string.IsNullOrWhiteSpace(val.ToString()))
                    {
                        dic.Add(property.Name, val.ToString());
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// 对象转化为字典
        /// </summary>
        public static IDictionary<string, object> ToDictionary(this object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target),"The target object cannot be null.");
            }

            var dictionary = new Dictionary<string, object>();

            foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Values are stored without conversion, so value types are boxed and null values
                // are kept as entries.
                var value = property.GetValue(target, null);
                dictionary.Add(property.Name, value);
            }

            return dictionary;
        }
    }
}
