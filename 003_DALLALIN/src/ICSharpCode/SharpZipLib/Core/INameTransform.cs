/*
 * Interface with separate methods that map a file name and a directory name to transformed
 * strings.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public interface INameTransform
	{
		string TransformFile(string name);
		
		string TransformDirectory(string name);
	}
}
