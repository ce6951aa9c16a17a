/*
 * Json.NET converter for long, ulong and their nullable forms. It writes a value as a JSON string
 * when TryConvertUtil's int and long conversions give different results, and passes the original
 * value through otherwise; reading through it is not supported.
 */
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Long返回JSON字符串时 超出int范围时进行转换为string，处理方法
    /// </summary>
    public class LongJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(long) || objectType == typeof(long?)
            || objectType == typeof(ulong) || objectType == typeof(ulong?));
        }

        /// <summary>
        /// 如果在前端序列化时，有需要将前端的字符串serializer成long类型，此方法不处理
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // CanRead is not overridden and stays true, so deserializing any of these types with
            // this converter registered throws.
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if(value==null)
            {
                // Null becomes an empty string before conversion, so what is written for null
                // depends on how TryConvertUtil converts an empty string.
                value = "";
            }
            int valueNative = TryConvertUtil.ToInt(value);
            long valueSrc = TryConvertUtil.ToBigInt(value);
            // When the results differ, the long result is written as its decimal string; when they
            // agree, the value goes to WriteValue unchanged, which writes a long as a JSON number.
            if (valueNative != valueSrc)
            {
                writer.WriteValue(valueSrc.ToString());
            }
            else
            {
                writer.WriteValue(value);
            }
        }
    }

}
