/*
 * Zip64 setting with three choices: Off, On or Dynamic.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum UseZip64
	{

		Off,

		On,

		Dynamic,
	}
}
