namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Declares an event-handler delegate that takes a sender and a ScanFailureEventArgs describing
	/// the failure.
	/// </summary>
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
}
