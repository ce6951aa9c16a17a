/*
 * Declares an event-handler delegate that takes a sender and a ProgressEventArgs.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void ProgressHandler (object sender, ProgressEventArgs e);
}
