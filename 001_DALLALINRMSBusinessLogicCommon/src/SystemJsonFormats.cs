/*
 * System.Text.Json converters that read loosely and write in one fixed form. DateTime reads any
 * parseable text and writes a fixed pattern. Decimal and long read from either a number token or a
 * numeric string, and both write a number.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon;

/// <summary>
/// 日期按 yyyy-MM-dd HH:mm:ss 读写；读取时接受任意可解析的日期文本，空文本为 DateTime.MinValue
/// </summary>
public class DateTimeJsonFormat : JsonConverter<DateTime>
{
    private const string Format = "yyyy-MM-dd HH:mm:ss";

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var text = reader.GetString();
        if (string.IsNullOrWhiteSpace(text))
        {
            // Blank or null text becomes MinValue rather than an error.
            return DateTime.MinValue;
        }
        // Text that cannot be parsed throws FormatException. Parsing uses the invariant culture,
        // so the result does not depend on the machine's locale.
        return DateTime.Parse(text, CultureInfo.InvariantCulture);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // The pattern drops fractional seconds and any time zone, so a value read back may differ
        // from the one written.
        writer.WriteStringValue(value.ToString(Format, CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// 金额读取时接受数字或数字文本，写出为数字
/// </summary>
public class DecimalJsonFormat : JsonConverter<decimal>
{
    public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            var text = reader.GetString();
            // NumberStyles.Number allows a sign, a decimal point and thousands separators but no
            // exponent, so "1,234.50" reads as 1234.50.
            return string.IsNullOrWhiteSpace(text) ? 0m : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
        return reader.GetDecimal();
    }

    public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}

/// <summary>
/// 长整型（雪花Id）读取时接受数字或数字文本，写出为数字
/// </summary>
public class LongJsonFormat : JsonConverter<long>
{
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            var text = reader.GetString();
            // Integer style is used, so "12.0" or "1,000" throws instead of being read.
            return string.IsNullOrWhiteSpace(text) ? 0L : long.Parse(text, CultureInfo.InvariantCulture);
        }
        return reader.GetInt64();
    }

    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value);
    }
}
