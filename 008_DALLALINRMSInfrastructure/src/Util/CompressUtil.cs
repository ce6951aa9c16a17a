/*
 * Packs and unpacks byte arrays with GZip or Zstandard. Helpers turn text into UTF-8 bytes first
 * and, for GZip, into Base64 text. Each compress method has a matching decompress method, and data
 * must be unpacked with the same format it was packed with. Null text is treated as an empty
 * string before encoding.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using ZstdSharp;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 数据压缩：GZip、Zstandard；文本按 UTF8 编码
    /// </summary>
    public static class CompressUtil
    {
        #region GZip
        /// <summary>
        /// GZip 压缩
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The GZip stream must be closed before ToArray so that its final block and
                // trailer are written into the memory stream; ToArray still works after that
                // stream is closed.
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// GZip 解压
        /// </summary>
        public static byte[] UnCompress(byte[] data)
        {
            using (MemoryStream input = new MemoryStream(data))
            using (GZipStream zip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                zip.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// GZip 解压，同 UnCompress
        /// </summary>
        public static byte[] DecompressByGZip(byte[] data)
        {
            return UnCompress(data);
        }

        /// <summary>
        /// 文本 GZip 压缩
        /// </summary>
        public static byte[] CompressStr(string text)
        {
            return Compress(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// 文本 GZip 压缩后转为 Base64
        /// </summary>
        public static string ZipCompressString(string text)
        {
            // ZipDeCompressString reverses these steps: Base64 decode, GZip unpack, then UTF-8
            // decode.
            return Convert.ToBase64String(CompressStr(text));
        }

        /// <summary>
        /// ZipCompressString 的解压
        /// </summary>
        public static string ZipDeCompressString(string base64)
        {
            return Encoding.UTF8.GetString(UnCompress(Convert.FromBase64String(base64)));
        }
        #endregion

        #region Zstandard
        /// <summary>
        /// Zstandard 压缩
        /// </summary>
        public static byte[] CompressByZstd(byte[] data)
        {
            using (Compressor compressor = new Compressor())
            {
                // Wrap produces the compressed frame as a span, which ToArray turns into a
                // standalone array.
                return compressor.Wrap(data).ToArray();
            }
        }

        /// <summary>
        /// 文本 Zstandard 压缩
        /// </summary>
        public static byte[] CompressByZstd(string text)
        {
            return CompressByZstd(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Zstandard 解压
        /// </summary>
        public static byte[] UnCompressByZstd(byte[] data)
        {
            using (Decompressor decompressor = new Decompressor())
            {
                // Unwrap reads a frame made by CompressByZstd; input that is not a Zstandard frame
                // makes the library throw.
                return decompressor.Unwrap(data).ToArray();
            }
        }
        #endregion
    }
}
