/*
 * Supplies a source stream through a single parameterless GetSource call.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{

	public interface IStaticDataSource
	{

		Stream GetSource();
	}
}
