/*
 * Declares a delegate that receives the tar archive, the entry concerned and a text message.
 */
namespace ICSharpCode.SharpZipLib.Tar
{
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
