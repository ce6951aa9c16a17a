/*
 * Recursively copies a folder tree, creating target folders where missing and overwriting
 * same-named files.
 */
using System.IO;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 文件夹操作
    /// </summary>
    public static class DirectoryHelper
    {
        /// <summary>
        /// 复制文件夹（含子文件夹）到目标文件夹，同名文件覆盖
        /// </summary>
        public static void CopyFolder(DirectoryInfo source, DirectoryInfo target)
        {
            if (!target.Exists)
            {
                target.Create();
            }
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);
            }
            foreach (DirectoryInfo dir in source.GetDirectories())
            {
                // Recursion depth follows the folder nesting; files already in the target but
                // absent from the source are left in place.
                CopyFolder(dir, new DirectoryInfo(Path.Combine(target.FullName, dir.Name)));
            }
        }
    }
}
