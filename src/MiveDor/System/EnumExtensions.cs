/*
 * Reads metadata declared on enum members through reflection. GetEnumField finds the FieldInfo for
 * a value, and the attribute readers and GetStringValue work from that field. GetName and
 * GetDescription fall back to empty strings when nothing is declared. GetRequestName works on any
 * object by looking up a field named by its ToString and reading its RequestNameAttribute.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using System.ComponentModel;
using System.Reflection;

namespace System;

  /// <summary>
       /// 针对枚举类型的扩展方法
       /// </summary>
       public static class EnumExtensions
   {
       /// <summary>
       /// 获取枚举类自定义属性 <see cref="EnumMetaAttribute"/>
       /// </summary>
       /// <param name="enumObj"></param>
       /// <returns></returns>
       public static EnumMetaAttribute GetMeta(this Enum enumObj)
       {
           var enumField = GetEnumField(enumObj);
   
           //获取当前枚举项的自定制特性
           var enumMetaType = typeof(EnumMetaAttribute);
           // Only attributes declared directly on the field are read, and the first
           // EnumMetaAttribute found is returned.
           var meta = enumField.GetCustomAttributes(enumMetaType, false);
           if (meta.Length > 0)
           {
               return (EnumMetaAttribute)meta[0];
           }
           return null;
       }
   
       private static FieldInfo GetEnumField(Enum enumObj)
       {
           //利用反射获取Type对象
           var enumType = enumObj.GetType();
   
           // 获取枚举成员的名称
           string name = Enum.GetName(enumType, enumObj);
           // A value can have several names, the later ones plain aliases without attributes;
           // the first declared field of the value is the one that carries them.
           foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
           {
               // Equals on the two boxed values compares both type and numeric value.
               if (Equals(field.GetValue(null), enumObj))
               {
                   return field;
               }
           }
           // This line is reached only when no field has the value, so name is null and GetField
           // throws ArgumentNullException; callers must pass a declared member.
           return enumType.GetField(name);
       }
   
       /// <summary>
       /// 获取枚举<see cref="EnumMetaAttribute"/>的自定义名称
       /// 如果没有标记<see cref="EnumMetaAttribute"/>，Description返回空字符串
       /// </summary>
       /// <param name="enumObj"></param>
       /// <returns></returns>
       public static string GetName(this Enum enumObj)
       {
   
           var m = GetMeta(enumObj);
           return m?.Name ?? "";
       }
   
       /// <summary>
       /// 获取枚举<see cref="EnumMetaAttribute"/>的描述
       /// 如果没有标记<see cref="EnumMetaAttribute"/>，Description返回空字符串
       /// </summary>
       /// <param name="enumObj"></param>
       /// <returns></returns>
       public static string GetDescription(this Enum enumObj)
       {
   
           var m = GetMeta(enumObj);
           if (m != null)
           {
               var description = m.Description;
               // A blank Description falls back to Name; without EnumMetaAttribute,
               // DescriptionAttribute's text is used, and otherwise "".
               return string.IsNullOrWhiteSpace(description) ? m.Name : description;
           }
   
           return GetAttributeProperty<string>(enumObj, typeof(DescriptionAttribute), "Description") ?? "";
       }
       /// <summary>
       /// 获取枚举的字符串值
       /// </summary>
       /// <param name="enumObj"></param>
       /// <returns></returns>
       public static string GetStringValue(this Enum enumObj)
       {
           var enumField = GetEnumField(enumObj);
   
           // Unboxing to int works only for enums whose underlying type is int; a member with
           // value 3 gives "3".
           return ((int)enumField.GetValue(null)).ToString();
       }
       /// <summary>
       /// 获取Attribute标记中的属性值
       /// </summary>
       /// <typeparam name="T"></typeparam>
       /// <param name="enumObject"></param>
       /// <param name="attributeType"></param>
       /// <param name="attributePropertyName"></param>
       /// <returns></returns>
       public static T GetAttributeProperty<T>(this Enum enumObject, Type attributeType, string attributePropertyName)
       {
           //如果有标记Attribute，则返回其属性值
           foreach (var item in GetEnumField(enumObject).GetCustomAttributes(attributeType, false))
           {
               // An exact type match is required, so attributes derived from attributeType are
               // skipped.
               if (item.GetType() == attributeType)
               {
                   var propertyInfo = attributeType.GetProperty(attributePropertyName);
                   if (propertyInfo != null)
                   {
                       // The cast to T throws if the property holds another type; a missing
                       // attribute or property gives default(T).
                       return (T)propertyInfo.GetValue(item, null);
                   }
               }
           }
           return default(T);
       }
   
   
       public static string GetRequestName(this object value)
       {
           if (value == null)
           {
               throw new ArgumentNullException(nameof(value));
           }
   
           // For an enum, ToString gives the member name; a combined flags value such as "A, B"
           // matches no field and yields null.
           var fi = value.GetType().GetField(value.ToString());
           if (fi == null)
           {
               return null;
           }
           
           var attribute = Attribute.GetCustomAttribute(fi, typeof(RequestNameAttribute)) as RequestNameAttribute;
           if (attribute != null)
           {
               return attribute.RequestName;
           }
           // A field without RequestNameAttribute returns its own name.
           return value.ToString();
       }
   }
