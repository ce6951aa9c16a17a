/*
 * Internal factory that builds an ITaggedData from a short tag and the byte slice given by offset
 * and count.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	internal interface ITaggedDataFactory
	{

		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
