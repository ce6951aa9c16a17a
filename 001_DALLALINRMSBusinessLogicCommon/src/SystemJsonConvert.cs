/*
 * Provides extension methods that turn any object into JSON and turn a string back into T. All
 * calls go through one shared JsonSerializerOptions instance, built once by the static
 * constructor.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace DALLALIN.RMS.BusinessLogicCommon;

public static class SystemJsonConvert
{
    private static System.Text.Json.JsonSerializerOptions options;
    static SystemJsonConvert()
    {
        // All settings are applied here before first use, because System.Text.Json throws if
        // options are changed after they have been used.
        options = new System.Text.Json.JsonSerializerOptions();
        options.Converters.Add(new DateTimeJsonFormat());
        options.Converters.Add(new DecimalJsonFormat());
        options.Converters.Add(new LongJsonFormat());
        options.PropertyNameCaseInsensitive = true;
        options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;  // 去除unicode编码
    }

    public static T? Deserialize<T>(this string jsonData)
    {
        return System.Text.Json.JsonSerializer.Deserialize<T>(jsonData, options);
    }

    public static string Serialize<T>(this T data)
    {
        return System.Text.Json.JsonSerializer.Serialize(data, options);
    }
}
