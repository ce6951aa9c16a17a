/*
 * Compression method codes; the numbers match those stored in ZIP entry headers, for example 8 for
 * Deflate.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum CompressionMethod
	{

		Stored = 0,

		Deflated = 8,

		Deflate64 = 9,

		BZip2 = 11,

		WinZipAES = 99,
	}
}
