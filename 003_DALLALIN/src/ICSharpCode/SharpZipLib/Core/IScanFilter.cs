/*
 * Interface that decides whether a given name matches, returning true on a match.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public interface IScanFilter
	{
		bool IsMatch(string name);
	}
}
