extern alias formatting;
using System;
using System.Collections.Generic;
using System.Net.Http;
using formatting::System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web;


namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    /// Every negotiation ignores the requested type, the Accept header and the offered formatters,
    /// so responses are always JSON.
    /// </summary>
    public class JsonContentNegotiator : IContentNegotiator
    {
        private readonly NewtonsoftJsonMediaTypeFormatter _jsonFormatter;

        public JsonContentNegotiator(NewtonsoftJsonMediaTypeFormatter formatter)
        {
            // The cast throws InvalidCastException unless the resolver is a
            // DefaultContractResolver. Setting IgnoreSerializableAttribute makes [Serializable]
            // types serialize by public members rather than by fields.
            _jsonFormatter = formatter;
            ((Newtonsoft.Json.Serialization.DefaultContractResolver)_jsonFormatter.SerializerSettings.ContractResolver).IgnoreSerializableAttribute = true;
        }

        public ContentNegotiationResult Negotiate(Type type, HttpRequestMessage request,
                                                  IEnumerable<MediaTypeFormatter> formatters)
        {
            return new ContentNegotiationResult(_jsonFormatter, new MediaTypeHeaderValue("application/json"));
        }
    }
}
