/*
 * The two update modes, Safe and Direct, reported by IArchiveStorage.UpdateMode.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum FileUpdateMode
	{

		Safe,

		Direct,
	}
}
