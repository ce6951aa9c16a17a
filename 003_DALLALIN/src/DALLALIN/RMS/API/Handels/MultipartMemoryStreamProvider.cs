/*
 * Buffers each part of a multipart request in memory for the formatting library's multipart
 * reader. The reader calls GetStream once per part with that part's headers and writes the part's
 * body into the returned stream. Each header set is stored next to its stream in _parts. Contents
 * then turns the buffered bytes back into HttpContent objects, so it is useful only after every
 * part has been written.
 */
extern alias formatting;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    /// 把 multipart 请求的每一部分读入内存（Mono 的 System.Net.Http.Formatting 中同名类不公开）；
    /// 读完后 Contents 按顺序给出每一部分（带原来的内容头）
    /// </summary>
    public class MultipartMemoryStreamProvider : formatting::System.Net.Http.IMultipartStreamProvider
    {
        /// <summary>
        /// The entries keep the order in which GetStream was called, and Contents returns the parts
        /// in that same order.
        /// </summary>
        private readonly List<KeyValuePair<HttpContentHeaders, MemoryStream>> _parts = new List<KeyValuePair<HttpContentHeaders, MemoryStream>>();

        public Stream GetStream(HttpContentHeaders headers)
        {
            var stream = new MemoryStream();
            _parts.Add(new KeyValuePair<HttpContentHeaders, MemoryStream>(headers, stream));
            return stream;
        }

        /// <summary>
        /// 已读入的各部分
        /// </summary>
        public Collection<HttpContent> Contents
        {
            get
            {
                // Each read builds a new collection and new content objects from ToArray copies,
                // so two reads give two independent sets.
                return new Collection<HttpContent>(_parts.Select(p => ToContent(p.Key, p.Value)).ToList());
            }
        }

        private static HttpContent ToContent(HttpContentHeaders headers, MemoryStream stream)
        {
            var content = new ByteArrayContent(stream.ToArray());
            foreach (var header in headers)
            {
                // Any value the new content may already carry for this header is removed first, so
                // the part's own value replaces it instead of being added beside it.
                // TryAddWithoutValidation keeps values that the typed header parsers would reject.
                content.Headers.Remove(header.Key);
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return content;
        }
    }
}
