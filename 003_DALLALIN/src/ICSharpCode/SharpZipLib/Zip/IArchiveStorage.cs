/*
 * Storage contract for archive updates: either write to a temporary output and convert it to the
 * final stream, or open a stream for direct update.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	public interface IArchiveStorage
	{

		FileUpdateMode UpdateMode { get; }

		Stream GetTemporaryOutput();

		Stream ConvertTemporaryToFinal();

		Stream MakeTemporaryCopy(Stream stream);

		Stream OpenForDirectUpdate(Stream stream);

		void Dispose();
	}
}
