/*
 * Static helpers for the business layer. They compress bytes in three formats (LZ4 pickles, GZip
 * and Zstd), and each compress method pairs only with its own decompress method. They convert
 * objects to primitives leniently, returning a caller default on null, DBNull or unparsable input.
 * They also truncate decimals, mask phone numbers and other strings, cache enum descriptions, turn
 * weekday numbers into Chinese characters and build base-62/base-58 short IDs. Pow10Cache and the
 * base-62 lookup table are built once and then only read, while the enum cache is concurrent so
 * any thread may fill it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using K4os.Compression.LZ4;
using Mapster;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using ZstdSharp;

namespace DALLALIN.RMS.BusinessLogicCommon;

static class Ds
{
    /// <summary>
    /// Powers of ten from 10^0 to 10^28 (29 entries); 10^28 is the largest power of ten a decimal
    /// can hold.
    /// </summary>
    private static readonly decimal[] Pow10Cache = 
    {
        1m, 10m, 100m, 1000m, 10000m, 100000m, 1000000m, 10000000m,
        100000000m, 1000000000m, 10000000000m, 100000000000m,
        1000000000000m, 10000000000000m, 100000000000000m,
        1000000000000000m, 10000000000000000m, 100000000000000000m,
        1000000000000000000m, 10000000000000000000m,
        100000000000000000000m, 1000000000000000000000m,
        10000000000000000000000m,
        100000000000000000000000m, 1000000000000000000000000m,
        10000000000000000000000000m, 100000000000000000000000000m,
        1000000000000000000000000000m, 10000000000000000000000000000m
    };

    /// <summary>
    /// Per enum type, a map from each value to its Description text, filled on first use by
    /// GetDescription.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, ConcurrentDictionary<Enum, string>> _enumDescriptionCache = new();

    /// <summary>
    /// 短ID：数字 + 大小写字母
    /// </summary>
    static char[] _convert62Keys = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
    /// <summary>
    /// Table from an ASCII code to that character's digit in _convert62Keys, built right after the
    /// keys so the field order here matters.
    /// </summary>
    static byte[] _convert62Lookup = Convert62Lookup(_convert62Keys);
    
    /// <summary>
    /// 进制数 
    /// </summary>
    const int _convert6Exponent = 62;

    /// <summary>
    /// 短ID：数字、大小写字母  去除了 0OI1l 容易看错的字母
    /// </summary>
    static char[] _convert58Keys = "123456789abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ".ToCharArray();

    /// <summary>
    /// 进制数 
    /// </summary>
    const int _convert58Exponent = 58;

    /// <summary>
    /// Runs once, before the first use of any member of Ds, and changes Mapster's process-wide
    /// defaults, the same settings ObjectCopyUtil's static constructor applies.
    /// </summary>
    static Ds()
    {
        TypeAdapterConfig.GlobalSettings.Default.NameMatchingStrategy(NameMatchingStrategy.Flexible);
        TypeAdapterConfig.GlobalSettings.Default.NameMatchingStrategy(NameMatchingStrategy.IgnoreCase);
    }

    public static byte[] DecodeBytes(byte[] f)
    {
        // Reverses EncodeBytes; the input must be an LZ4 pickle, which carries its own header, not
        // raw LZ4 or GZip data.
        return LZ4Pickler.Unpickle(f);
    }

    public static byte[] EncodeBytes(byte[] f)
    {
        // The fastest LZ4 level, trading ratio for speed.
        return LZ4Pickler.Pickle(f, LZ4Level.L00_FAST);
    }

    /// <summary>
    /// GZip 压缩
    /// </summary>
    public static byte[] Gzip(this byte[] f)
    {
        using (var output = new System.IO.MemoryStream())
        {
            // The GZip stream must be disposed before output.ToArray so its last block and footer
            // are flushed; reading output inside this inner block would give truncated data.
            using (var gzip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress))
            {
                gzip.Write(f, 0, f.Length);
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// GZip 解压，只接受 Gzip 写出的数据
    /// </summary>
    public static byte[] UnGzip(this byte[] f)
    {
        using (var input = new System.IO.MemoryStream(f))
        using (var gzip = new System.IO.Compression.GZipStream(input, System.IO.Compression.CompressionMode.Decompress))
        using (var output = new System.IO.MemoryStream())
        {
            // Reads the compressed stream to its end, so the whole payload is decompressed
            // regardless of size.
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }

    public static byte[] CompressString(string f)
    {
        // UTF-8 is the encoding a caller must use to turn DecompressString's bytes back into text.
        var bytes = Encoding.UTF8.GetBytes(f);
        return CompressString(bytes);
    }

    public static byte[] CompressString(byte[] f)
    {
        // Zstd compression at the library's default level, unrelated to the LZ4 and GZip formats
        // above.
        using (var bz = new Compressor())
        {
            // Wrap returns a span over the compressor's buffer, so ToArray copies it out before
            // the compressor is disposed.
            var result = bz.Wrap(f);
            return result.ToArray();
        }
    }

    public static byte[] DecompressString(byte[] f)
    {
        using (var bz = new Decompressor())
        {
            // Returns bytes, not text; callers of the string overload of CompressString decode
            // them as UTF-8 themselves.
            var result = bz.Unwrap(f);
            return result.ToArray();
        }
    }

    /// <summary>
    /// 根据保留小数位数截取小数
    /// </summary>
    /// <param name="dot"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static decimal DecimalCount(this decimal dot, int count = 2)
    {
        // The result keeps count decimals and truncates toward zero: 3.14159 with count 2 becomes
        // 314.159, then 314, then 3.14, and -1.239 becomes -1.23.
        var tenDecimal = GetPower10(count);
        return Math.Truncate(dot * tenDecimal) / tenDecimal;
    }

    private static decimal GetPower10(int exponent)
    {
        // The unsigned cast sends negative exponents past the table to the loop, which then runs
        // zero times and returns 1.
        if ((uint)exponent < (uint)Pow10Cache.Length)
        {
            return Pow10Cache[exponent];
        }

        // Exponents above 28 reach this loop, and the multiplication passes decimal's range and
        // throws OverflowException.
        decimal result = 1m;
        for (int i = 0; i < exponent; i++)
        {
            result *= 10;
        }
        return result;
    }

    /// <summary>
    /// Decimal and float values are cast, truncating toward zero (7.9m gives 7); anything else is
    /// parsed from its ToString, so a double 3.7 fails int parsing and returns g.
    /// </summary>
    public static int ToInt(object f, int g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            var n = 0;
            if (f is decimal)
            {
                return (int)((decimal)f);
            }
            else if (f is float)
            {
                return (int)((float)f);
            }
            else
            {
                if (!int.TryParse(f.ToString(), out n))
                {
                    return g;
                }
                return n;
            }
        }
        return g;
    }

    public static int ToInt(object f)
    {
        // The default here is int.MinValue, not 0 as in the other one-argument overloads, so
        // callers can tell a missing value from zero.
        return ToInt(f, int.MinValue);
    }

    public static uint TouInt(object f)
    {
        return ToUint(f, 0u);
    }

    /// <summary>
    /// Same rules as ToInt: decimal and float are cast, and anything else is parsed from its text
    /// or falls back to g.
    /// </summary>
    public static uint ToUint(object f, uint g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            uint n = 0;
            if (f is decimal)
            {
                return (uint)((decimal)f);
            }
            else if (f is float)
            {
                return (uint)((float)f);
            }
            else
            {
                if (!uint.TryParse(f.ToString(), out n))
                {
                    return g;
                }
                return n;
            }
        }
        return g;
    }

    public static byte ToByte(object f, byte g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            byte n = 0;
            // Parses the text form, so 300 or -1 fails and returns g instead of wrapping.
            if (!byte.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    public static short ToShort(object f, short g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            short n = 0;
            if (!short.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    public static decimal ToDecimal(object f, decimal g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            decimal n = new decimal();
            // Parsing uses the current culture's number format.
            if (!decimal.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    public static float ToFloat(object f, float g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            float n = 0f;
            if (!float.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    /// <summary>
    /// Same parsing and result type as ToShort.
    /// </summary>
    public static short TouShort(object f, short g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            short n = 0;
            if (!short.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    public static long ToLong(object f, long g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            long n = 0;
            if (!long.TryParse(f.ToString(), out n))
            {
                return g;
            }
            return n;
        }
        return g;
    }

    public static bool ToBool(object f, bool g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            if (f != null)
            {
                // Accepts "true"/"false" in any case and "1"/"0"; a boxed bool works because its
                // ToString is "True" or "False". Any other text returns g.
                if (f.ToString().ToLower() == "true")
                    return true;
                else if (f.ToString().ToLower() == "false")
                    return false;
                else if (f.ToString().ToLower() == "1")
                    return true;
                else if (f.ToString().ToLower() == "0")
                    return false;
            }
            return g;
        }
        return g;
    }

    public static byte ToByte(object f)
    {
        return ToByte(f, 0);
    }

    public static short ToShort(object f)
    {
        return ToShort(f, 0);
    }

    public static decimal ToDecimal(object f)
    {
        return ToDecimal(f, 0.00m);
    }

    public static float ToFloat(object f)
    {
        return ToFloat(f, 0f);
    }

    public static long ToLong(object f)
    {
        return ToLong(f, 0);
    }

    public static bool ToBool(object f)
    {
        return ToBool(f, false);
    }

    public static DateTime ToDateTime(object f)
    {
        // DateTime.MinValue is the default, so callers compare against it to detect a missing
        // value.
        return ToDateTime(f, DateTime.MinValue);
    }

    public static string ToStr(object f)
    {
        return ToStr(f, string.Empty);
    }

    public static DateTime ToDateTime(object f, DateTime g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            // A dictionary must hold all seven keys from Year to Millisecond with boxed int
            // values; a missing key or another value type throws instead of falling back to g.
            if ((f is Dictionary<string, object>))
            {
                var s = f as Dictionary<string, object>;
                return new DateTime(
                    (int)s["Year"], (int)s["Month"], (int)s["Day"],
                    (int)s["Hour"], (int)s["Minute"], (int)s["Second"], (int)s["Millisecond"]);
            }
            var time = DateTime.MinValue;
            // Other inputs are parsed from their text with the current culture.
            if (!DateTime.TryParse(f.ToString(), out time))
            {
                return g;
            }
            return time;
        }
        return g;
    }

    public static string ToStr(object f, string g)
    {
        if (f != null && !Convert.IsDBNull(f))
        {
            return f.ToString();
        }
        return g;
    }

    public static string Securitemobile(string f)
    {
        if (string.IsNullOrWhiteSpace(f)) return string.Empty;
        // Keeps the first three and everything from the eighth character on: "13812345678" becomes
        // "138****5678". Inputs shorter than 7 characters are returned unmasked.
        if (f.Length >= 7)
        {
            return f.Substring(0, 3) + "****" + f.Substring(7);
        }
        else
        {
            return f;
        }
    }

    public static string Desensitive(string f, double g = 0.60)
    {
        if (string.IsNullOrEmpty(f)) return f;
        int totalLength = f.Length;
        // With the default 0.60, an 11-character input gives (int)(11 × 0.4) = 4 visible
        // characters.
        int hiddenLength = (int)(totalLength * (1 - g));

        // When nothing stays visible, e.g. g of 1 or a very short input, the whole string becomes
        // asterisks.
        if (hiddenLength <= 0) return new string('*', totalLength);

        // The visible characters are split between the two ends, with the extra one on the right:
        // 4 gives 2 and 2, so "13812345678" becomes "13*******78".
        int leftReserve = hiddenLength / 2;
        int rightReserve = hiddenLength - leftReserve;

        string left = f.Substring(0, leftReserve);
        string right = f.Substring(f.Length - rightReserve);

        int asteriskCount = totalLength - leftReserve - rightReserve;

        return left + new string('*', asteriskCount) + right;
    }

    public static string GetDescription(this Enum value)
    {
        var type = value.GetType();
        // The first call for an enum type fills the cache with every defined value at once.
        var cache = _enumDescriptionCache.GetOrAdd(type, t =>
        {
            var dict = new ConcurrentDictionary<Enum, string>();
            foreach (Enum enumValue in Enum.GetValues(t))
            {
                dict[enumValue] = GetDescriptionFromAttribute(enumValue);
            }
            return dict;
        });

        // Values that are not defined members, such as flag combinations or cast integers, are
        // looked up and added on demand.
        return cache.GetOrAdd(value, GetDescriptionFromAttribute);
    }

    private static string GetDescriptionFromAttribute(Enum value)
    {
        // For a value that is not a single member, GetField finds nothing and the value's ToString
        // is used as the description.
        var fieldInfo = value.GetType().GetField(value.ToString());
        return fieldInfo?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }

    /// <summary>
    /// 集合映射称中文字符串
    /// </summary>
    /// <param name="list"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static string DayOfWeekMapString(List<int> list, string separator = "、")
    {
        var builder = new StringBuilder();
        foreach (int item in list)
        {
            // The separator goes before every item after the first, so [1, 3, 0] gives "一、三、日".
            if (builder.Length > 0) builder.Append(separator);
            // 0 stands for Sunday and 1–6 for Monday–Saturday; numbers outside 0–6 add no
            // character.
            switch (item)
            {
                case 0:
                    builder.Append("日");
                    break;
                case 1:
                    builder.Append("一");
                    break;
                case 2:
                    builder.Append("二");
                    break;
                case 3:
                    builder.Append("三");
                    break;
                case 4:
                    builder.Append("四");
                    break;
                case 5:
                    builder.Append("五");
                    break;
                case 6:
                    builder.Append("六");
                    break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Convert a non-negative Int64 to a base-62 char array.
    /// Only works for numbers >= 0
    /// </summary>
    /// <returns>returns the base-62 char array</returns>
    public static string Convert62(long value)
    {
        // Zero and negative values both give "0", the first key.
        if (value <= 0)
        {
            return "0";
        }

        // Twelve characters are enough: long.MaxValue needs 11 base-62 digits.
        Span<char> buffer = stackalloc char[12];
        int position = buffer.Length;

        // Digits come out least significant first and are written from the right end of the
        // buffer: 125 gives 125 % 62 = 1 ('1'), then 2 ('2'), so the result is "21".
        while (value > 0)
        {
            buffer[--position] = _convert62Keys[(int)(value % _convert6Exponent)];
            value /= _convert6Exponent;
        }

        return buffer[position..].ToString();
    }

    /// <summary>
    /// Converts a base-62 string back into a Int64
    /// </summary>
    /// <returns>returns the Int64</returns>
    public static long BackConvert62(string c)
    {
        long result = 0;
        byte[] lookup = _convert62Lookup;

        for (int i = 0; i < c.Length; i++)
        {
            // Each character is mapped through the 128-entry ASCII table built by Convert62Lookup.
            var value = lookup[c[i]];
            if (value == 255)
                throw new ArgumentException($"Invalid base-62 character: {c[i]}");
            // Horner's rule: "21" gives 2 × 62 + 1 = 125, the inverse of Convert62.
            result = result * 62 + value;
        }

        return result;
    }

    private static byte[] Convert62Lookup(char[] keys)
    {
        // 255 marks characters that are not base-62 digits and is what BackConvert62 checks for.
        var lookup = new byte[128];
        for (int i = 0; i < 128; i++)
        {
            lookup[i] = 255;
        }

        for (int i = 0; i < keys.Length; i++)
        {
            // Each key character's ASCII code maps to its position, i.e. its digit value.
            lookup[keys[i]] = (byte)i;
        }

        return lookup;
    }


    /// <summary>
    /// Convert a non-negative Int64 to a base-58 char array.
    /// Only works for numbers >= 0
    /// </summary>
    /// <returns>returns the base-58 char array</returns>
    public static string Convert58(long value)
    {
        // "1" is the zero digit in this alphabet, so non-positive values map to it.
        if (value <= 0) return "1";

        // 58^11 exceeds long.MaxValue, so 11 digits always suffice and the 13-character buffer has
        // room to spare.
        Span<char> buffer = stackalloc char[13];
        int position = buffer.Length;

        while (value > 0)
        {
            // Same right-to-left fill as Convert62: 58 gives digits 0 and 1, i.e. "21".
            buffer[--position] = _convert58Keys[(int)(value % _convert58Exponent)];
            value /= _convert58Exponent;
        }

        return buffer.Slice(position).ToString();
    }

    /// <summary>
    /// 获取中封面拼音首字母简化缩写
    /// </summary>
    public static string GetPinyinFirst(string? str)
    {
        if (string.IsNullOrWhiteSpace(str)) return string.Empty;
        // Uses the TinyPinyin library to return the pinyin initials of the input; null or blank
        // input gives an empty string.
        return TinyPinyin.PinyinHelper.GetPinyinInitials(str);
    }
}
