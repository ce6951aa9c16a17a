/*
 * Declares a delegate taking a sender and a ScanEventArgs, the same signature as
 * CompletedFileHandler.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
}
