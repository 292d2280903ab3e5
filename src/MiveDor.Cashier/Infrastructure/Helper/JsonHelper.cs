/*
 * Reads JSON text or files into objects through one settings object that the static constructor
 * builds once, and writes objects to files. Reads use those settings, but SaveToJson does not pass
 * them. Camel case, the date format and null skipping therefore apply to writes only if
 * JsonConvert.DefaultSettings supplies them.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class JsonHelper
    {
        private static readonly JsonSerializerSettings _serializerSettings;

        /// <summary>
        /// The settings are built once and shared by every Deserialize call, so changing them here
        /// changes all reads.
        /// </summary>
        static JsonHelper()
        {
            _serializerSettings = new JsonSerializerSettings
            {
                //用驼峰法则的作为序列化的样式
                ContractResolver = new CamelCasePropertyNamesContractResolver(),

                DateFormatString = "yyyy-MM-dd HH:mm:ss",

                //忽略空值
                NullValueHandling = NullValueHandling.Ignore,

                MissingMemberHandling = MissingMemberHandling.Ignore,

                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };

            // BoolConverter takes part in every deserialization made with these settings.
            _serializerSettings.Converters.Add(new Serialization.Converter.BoolConverter());
        }

        /// <summary>
        /// 从json文件中读取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath">json文件路径</param>
        /// <returns></returns>
        public static T DeserializeFromFile<T>(string filePath)
        {
            return DeserializeFromFile<T>(filePath, Encoding.UTF8);
        }

        /// <summary>
        /// 从json文件中读取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath">json文件路径</param>
        /// <returns></returns>
        public static T DeserializeFromFile<T>(string filePath, Encoding encoding)
        {
            // This StreamReader overload still honours a byte order mark, so a file with a BOM is
            // decoded by it even when UTF8 is passed; a missing file throws to the caller.
            using (var reader = new StreamReader(filePath, encoding))
            {
                var json = reader.ReadToEnd();
                return Deserialize<T>(json);
            }
        }

        /// <summary>
        /// 反序列化(使用驼峰法则的作为序列化的样式)
        /// </summary>
        /// <typeparam name="T">序列化类型</typeparam>
        /// <param name="json">json</param>
        /// <returns>对象</returns>
        public static T Deserialize<T>(string json)
        {
            // Null or empty text returns default(T), e.g. null for classes and 0 for int, instead
            // of throwing.
            if (json.IsNullOrEmpty())
            {
                return default;
            }
            else
            {
                var jsonSerializerSettings = _serializerSettings;

                return JsonConvert.DeserializeObject<T>(json, jsonSerializerSettings);
            }
        }

        /// <summary>
        /// 序列化Json 方法
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="obj">对象</param>
        public static void SaveToJson(string path, object obj)
        {
            try
            {
                // An empty file is created first when none exists, and WriteAllText then replaces
                // the whole content; any exception goes to ExceptionHandler.Handle and is not
                // rethrown here.
                if (!File.Exists(path))
                {
                    FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    fileStream.Close();
                }
                File.WriteAllText(path, JsonConvert.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "");
            }
        }
    }
}
