/*
 * Supplies a source stream on demand for a given zip entry and name.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	public interface IDynamicDataSource
	{
		
		Stream GetSource(ZipEntry entry, string name);
	}
}
