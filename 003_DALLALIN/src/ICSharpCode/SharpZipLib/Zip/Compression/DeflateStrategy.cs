/*
 * Deflate strategy choices; the values 0, 1 and 2 match zlib's default, filtered and Huffman-only
 * strategies.
 */
namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	public enum DeflateStrategy
	{

		Default = 0,

		Filtered = 1,

		HuffmanOnly = 2,
	}
}
