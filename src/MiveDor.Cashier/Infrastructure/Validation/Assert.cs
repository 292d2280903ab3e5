/*
 * Guard methods that throw when a check fails. The null and empty checks go through ValidationUtil
 * and throw ValidationException; Null, True, the decimal sign checks, IsIp and IsJson throw
 * ServiceException through RaiseException. Overloads with a leading condition skip the check when
 * it is false. Func<string> overloads build the message only when throwing, except NotNull and
 * NotNullAndEmpty, which call the supplier whenever condition is true, even if obj then passes.
 */
using System;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Infrastructure.Validation
{
    /// <summary>
    /// 断言工具类
    /// </summary>
    public static class Assert
    {
        /// <summary>
        /// 断言参数是否为Null、断言参数是否为Null，为Null则抛出Exception
        /// </summary>
        /// <param name="obj">输入对象</param>
        /// <param name="message">返回的消息提示的回调方法</param>
        public static void NotNull(object obj, string message)
        {
            // Passes condition true, so the check always runs. A null obj throws
            // ValidationException with message, or with a default text when message is null.
            NotNull(true, obj, message);
        }
        /// <summary>
        /// 断言参数是否为Null、断言参数是否为Null，为Null则抛出Exception
        /// </summary>
        /// <param name="obj">输入对象</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotNull(object obj, Func<string> messageSupplier)
        {
            // Passes condition true, so the supplier overload below runs unconditionally.
            NotNull(true, obj, messageSupplier);
        }
        /// <summary>
        /// 断言参数是否为Null、断言参数是否为Null，为Null则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="obj">输入对象</param>
        /// <param name="message">返回的消息提示的回调方法</param>
        public static void NotNull(bool condition, object obj, string message)
        {
            // When condition is false, obj is not examined and a null passes.
            if (condition)
                ValidationUtil.RequireNotNull(obj, message);
        }
        /// <summary>
        /// 断言参数是否为Null、断言参数是否为Null，为Null则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="obj">输入对象</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotNull(bool condition, object obj, Func<string> messageSupplier)
        {
            // messageSupplier() runs before RequireNotNull sees obj, so the message is built even
            // for a non-null obj. A supplier that throws makes the assert fail whatever obj is.
            if (condition)
                ValidationUtil.RequireNotNull(obj, messageSupplier());
        }



        /// <summary>
        //  断言参数是否为Null或者Empty，为Null或者Empty则抛出Exception
        /// </summary>
        /// <param name="obj">输入对象</param>
        /// <param name="message">返回的消息提示的回调方法</param>
        public static void NotNullAndEmpty(object obj, string message)
        {
            // Passes condition true, so null and empty values always throw.
            NotNullAndEmpty(true, obj, message);
        }
        /// <summary>
        /// 断言参数是否为Null或者Empty，为Null或者Empty则抛出Exception
        /// </summary>
        /// <param name="obj">输入对象</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotNullAndEmpty(object obj, Func<string> messageSupplier)
        {
            // Passes condition true, so the supplier is always evaluated.
            NotNullAndEmpty(true, obj, messageSupplier);
        }
        /// <summary>
        //  断言参数是否为Null或者Empty，为Null或者Empty则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="obj">输入对象</param>
        /// <param name="message">返回的消息提示的回调方法</param>
        public static void NotNullAndEmpty(bool condition, object obj, string message)
        {
            // RequireNotEmpty rejects null, strings that are empty or whitespace only, and any
            // IEnumerable with no first item. Other objects pass: "  " throws, while 0 and false
            // pass.
            if (condition)
                ValidationUtil.RequireNotEmpty(obj, message);

        }
        /// <summary>
        /// 断言参数是否为Null或者Empty，为Null或者Empty则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="obj">输入对象</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotNullAndEmpty(bool condition, object obj, Func<string> messageSupplier)
        {
            // As in NotNull, the supplier is called before the value is tested, whether or not the
            // value is empty.
            if (condition)
                ValidationUtil.RequireNotEmpty(obj, messageSupplier());
        }

        /// <summary>
        /// 断言参数是否为Null，不为Null则抛出Exception
        /// </summary>
        /// <param name="obj">输入参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void Null(object obj, string message)
        {

            // The opposite of NotNull, with no condition or supplier overload. It throws
            // ServiceException rather than ValidationException.
            if (obj != null)
                throw new ServiceException(message);

        }

        #region True

        /// <summary>
        /// 断言一个布尔表达式，如果值为False则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的布尔表达式</param>
        /// <param name="message">返回的消息提示</param>
        public static void True(bool value, string message)
        {
            // RaiseException throws when its trigger is true, so the value is negated: True(false,
            // m) throws and True(true, m) does not.
            RaiseException(!value, message);
        }

        /// <summary>
        /// 断言一个布尔表达式，如果值为False则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的布尔表达式</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void True(bool value, Func<string> messageSupplier)
        {
            // The supplier is invoked only when value is false.
            RaiseException(!value, messageSupplier);
        }

        /// <summary>
        /// 断言一个布尔表达式，如果值为False则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="value">用于断言的布尔表达式</param>
        /// <param name="message">返回的消息提示</param>
        public static void True(bool condition, bool value, string message)
        {
            // When condition is false, value is ignored and nothing throws.
            if (condition)
                RaiseException(!value, message);
        }

        /// <summary>
        /// 断言一个布尔表达式，如果值为False则抛出Exception
        /// </summary>
        /// <param name="condition">绑定条件</param>
        /// <param name="value">用于断言的布尔表达式</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void True(bool condition, bool value, Func<string> messageSupplier)
        {
            // When condition is false, neither value nor the supplier is evaluated.
            if (condition)
                RaiseException(!value, messageSupplier);
        }

        #endregion True
        /// <summary>
        /// 断言一个decimal参数是否不为负数，如果为负数则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void NotNegative(decimal value, string message)
        {
            // Zero passes; only values below zero throw, e.g. −0.01.
            RaiseException(value < 0, message);
        }
        /// <summary>
        /// 断言一个decimal参数是否不为负数，如果为负数则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotNegative(decimal value, Func<string> messageSupplier)
        {
            // Same trigger as the string overload; the supplier runs only for negative values.
            RaiseException(value < 0, messageSupplier);
        }

        /// <summary>
        /// 断言一个decimal参数是否等于零，如果不等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void Zero(decimal value, string message)
        {
            // Decimal equality ignores scale, so 0.00m passes while 0.001m and −0.001m throw.
            RaiseException(value != 0, message);
        }
        /// <summary>
        /// 断言一个decimal参数是否等于零，如果不等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void Zero(decimal value, Func<string> messageSupplier)
        {
            RaiseException(value != 0, messageSupplier);
        }

        /// <summary>
        /// 断言一个decimal参数是否不等于零，如果等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void NotZero(decimal value, string message)
        {
            // Throws only for exactly zero; negative values pass.
            RaiseException(value == 0, message);
        }

        /// <summary>
        /// 断言一个decimal参数是否不等于零，如果等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void NotZero(decimal value, Func<string> messageSupplier)
        {
            RaiseException(value == 0, messageSupplier);
        }
        /// <summary>
        /// 断言一个decimal参数是否大于零，如果小于等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void GreaterThanZero(decimal value, string message)
        {
            // Zero and negative values throw, while 0.01 passes. This is stricter than
            // NotNegative, which lets zero through.
            RaiseException(value <= 0, message);
        }

        /// <summary>
        /// 断言一个decimal参数是否大于零，如果小于等于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void GreaterThanZero(decimal value, Func<string> messageSupplier)
        {
            RaiseException(value <= 0, messageSupplier);
        }

        /// <summary>
        /// 断言一个decimal参数是否大于等于零，如果小于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="messageSupplier">返回的消息提示的回调方法</param>
        public static void GreaterThanOrEqualZero(decimal value, Func<string> messageSupplier)
        {
            // Same trigger as NotNegative (value < 0), so the two are interchangeable.
            RaiseException(value < 0, messageSupplier);
        }

        /// <summary>
        /// 断言一个decimal参数是否大于等于零，如果小于零则抛出Exception
        /// </summary>
        /// <param name="value">用于断言的decimal参数</param>
        /// <param name="message">返回的消息提示</param>
        public static void GreaterThanOrEqualZero(decimal value, string message)
        {
            RaiseException(value < 0, message);
        }

        /// <summary>
        /// The single throw point for the bool, decimal, IsIp and IsJson asserts. The message
        /// reaches ServiceException unchanged.
        /// </summary>
        private static void RaiseException(bool trigger, string message)
        {
            if (trigger)
                throw new ServiceException(message);
        }
        /// <summary>
        /// The supplier is invoked only when trigger is true, so message formatting costs nothing
        /// when the check passes.
        /// </summary>
        private static void RaiseException(bool trigger, Func<string> messageSupplier)
        {
            if (trigger)
                throw new ServiceException(messageSupplier.Invoke());
        }

        public static void IsIp(string ip, string message)
        {
            // The format rule lives in GlobalUtils.IsIp; this only turns a false result into a
            // ServiceException.
            RaiseException(!GlobalUtils.IsIp(ip), message);
        }
        public static void IsJson(string jsonText, string message)
        {
            // This is only a shape check on the trimmed text: it must start with { and end with },
            // or start with [ and end with ]. Contents are not parsed, so " [1,2] " and "{x}" pass
            // while "{]" throws. When IsNotNullAndEmpty is false, isFormat stays false and the
            // method throws.
            bool isFormat = false;
            if (jsonText.IsNotNullAndEmpty())
            {
                string str = jsonText.Trim();
                isFormat = str.StartsWith("{") && str.EndsWith("}") ||
                     str.StartsWith("[") && str.EndsWith("]"); ;
            }
            RaiseException(!isFormat, message);
        }
    }
}
