/*
 * Declares a delegate that receives a TestStatus and a text message.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
