/*
 * Json.NET converter that writes DateTime and DateTimeOffset values as second-precision text. It
 * reads them back from null, blank, native date or string tokens and handles nullable target
 * types.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 日期写为 yyyy-MM-dd HH:mm:ss；读取时接受任意可识别的日期文本，空文本读为 null（可空类型）或 DateTime.MinValue
    /// </summary>
    public class RMSDateTimeConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is DateTime)
            {
                // Fractional seconds and Kind are not written, so reading the value back loses
                // them.
                writer.WriteValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (value is DateTimeOffset)
            {
                // Only the offset's own clock time is written, so 08:00+08:00 and 08:00+00:00
                // produce the same text.
                writer.WriteValue(((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // For DateTime? or DateTimeOffset?, the underlying type drives the branches below, and
            // only these nullable targets can receive null.
            bool nullable = Nullable.GetUnderlyingType(objectType) != null;
            Type type = nullable ? Nullable.GetUnderlyingType(objectType) : objectType;
            if (reader.TokenType == JsonToken.Null || (reader.TokenType == JsonToken.String && string.IsNullOrWhiteSpace((string)reader.Value)))
            {
                if (nullable)
                {
                    return null;
                }
                return type == typeof(DateTimeOffset) ? (object)DateTimeOffset.MinValue : DateTime.MinValue;
            }
            if (reader.TokenType == JsonToken.Date)
            {
                if (type == typeof(DateTimeOffset))
                {
                    // A DateTime is widened according to its Kind: Utc gets offset zero, and Local
                    // or Unspecified gets the local offset.
                    return reader.Value is DateTimeOffset ? reader.Value : new DateTimeOffset((DateTime)reader.Value);
                }
                return reader.Value is DateTimeOffset ? ((DateTimeOffset)reader.Value).DateTime : reader.Value;
            }
            // Any other token is parsed as text using the current culture, and unparseable text
            // throws FormatException.
            string text = reader.Value.ToString();
            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse(text);
            }
            return DateTime.Parse(text);
        }
    }
}
