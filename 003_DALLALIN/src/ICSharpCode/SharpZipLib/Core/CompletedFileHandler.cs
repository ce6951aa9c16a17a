/*
 * Declares an event-handler delegate that takes a sender and a ScanEventArgs.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
}
