/*
 * Stages of an archive test, listed from Initialising through the per-entry steps to Complete.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum TestOperation
	{

		Initialising,

		EntryHeader,

		EntryData,

		EntryComplete,

		MiscellaneousTests,

		Complete,
	}
}
