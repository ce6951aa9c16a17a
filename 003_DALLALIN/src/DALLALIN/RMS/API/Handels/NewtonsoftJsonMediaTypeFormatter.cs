/*
 * A write-only media type formatter that serializes response bodies with Newtonsoft.Json, using
 * SerializerSettings, which callers can change after construction. It advertises application/json
 * and UTF-8. CanReadType returns false for every type, so request bodies are never read through
 * it, while CanWriteType accepts every type. WriteToStreamAsync serializes synchronously and
 * returns a task that has already completed.
 */
extern alias formatting;
using formatting::System.Net.Http.Formatting;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    /// 用 Newtonsoft.Json 输出JSON的格式化器（Mono 的 JsonMediaTypeFormatter 自带一份 Json.NET，认不出模型上的 Newtonsoft.Json 特性和转换器）
    /// </summary>
    public class NewtonsoftJsonMediaTypeFormatter : MediaTypeFormatter
    {
        public NewtonsoftJsonMediaTypeFormatter()
        {
            SerializerSettings = new JsonSerializerSettings() { ContractResolver = new DefaultContractResolver() };
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/json"));
            // false leaves out the byte-order mark, and true makes the encoding throw on invalid
            // data instead of substituting characters.
            SupportedEncodings.Add(new UTF8Encoding(false, true));
        }

        public JsonSerializerSettings SerializerSettings { get; private set; }

        public override bool CanReadType(Type type)
        {
            return false;
        }

        public override bool CanWriteType(Type type)
        {
            return true;
        }

        public override Task WriteToStreamAsync(Type type, object value, Stream stream, HttpContentHeaders contentHeaders, TransportContext transportContext)
        {
            // SelectCharacterEncoding picks from SupportedEncodings based on the response content
            // headers. The writer is flushed but not disposed, because disposing a StreamWriter
            // would also close the response stream that the caller still owns.
            var writer = new StreamWriter(stream, SelectCharacterEncoding(contentHeaders));
            JsonSerializer.Create(SerializerSettings).Serialize(writer, value, type);
            writer.Flush();
            return Task.FromResult(0);
        }
    }
}
