/*
 * Packs a folder tree into a zip and unpacks a zip into a folder with SharpZipLib. Packing writes
 * to a sibling .tmp file and replaces the target zip only after every entry is written. It skips
 * the zip itself, the temp file and any excluded paths. Unpacking resolves each entry path and
 * refuses any entry that lands outside the target folder.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Zip 压缩与解压（SharpZipLib）
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 压缩整个文件夹（含子文件夹）到 zip 文件，条目路径相对于该文件夹；zip 文件本身及 excludeFiles 不压缩
        /// </summary>
        public static void ZipFileDirectory(string folder, string zipFile, params string[] excludeFiles)
        {
            // Trailing separators are trimmed so that Substring(root.Length + 1) below cuts
            // exactly the root and one separator. For example, folder "C:\data\" gives root
            // "C:\data", and file "C:\data\sub\a.txt" becomes entry "sub/a.txt" after CleanName.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string zipFullName = Path.GetFullPath(zipFile);
            // Blank exclude entries are dropped, and the rest are made absolute so they compare
            // case-insensitively with the enumerated full paths.
            string[] excludes = excludeFiles.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => Path.GetFullPath(f)).ToArray();
            // If building fails, the exception leaves any existing zip in place and only the .tmp
            // file behind.
            string tempFile = zipFullName + ".tmp";
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(tempFile)))
            {
                zipStream.SetLevel(6);
                foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string fullName = Path.GetFullPath(file);
                    if (string.Equals(fullName, zipFullName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(fullName, tempFile, StringComparison.OrdinalIgnoreCase)
                        || excludes.Any(e => string.Equals(e, fullName, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    string entryName = ZipEntry.CleanName(fullName.Substring(root.Length + 1));
                    ZipEntry entry = new ZipEntry(entryName);
                    entry.DateTime = File.GetLastWriteTime(fullName);
                    zipStream.PutNextEntry(entry);
                    // FileShare.ReadWrite lets files that are still open for writing elsewhere be
                    // read.
                    using (FileStream fs = new FileStream(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.CopyTo(zipStream);
                    }
                    zipStream.CloseEntry();
                }
            }
            // File.Move with two arguments does not overwrite, so an existing zip must be deleted
            // first.
            if (File.Exists(zipFullName))
            {
                File.Delete(zipFullName);
            }
            File.Move(tempFile, zipFullName);
        }

        /// <summary>
        /// 解压 zip 文件到指定文件夹
        /// </summary>
        /// <param name="zipFile">zip 文件</param>
        /// <param name="targetDir">解压到的文件夹，不存在时创建</param>
        /// <param name="overWrite">已存在的文件是否覆盖</param>
        public static void UnZip(string zipFile, string targetDir, bool overWrite)
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }
            string root = Path.GetFullPath(targetDir);
            using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    // Both slash kinds become the platform separator and GetFullPath resolves
                    // "..". With root "D:\out", entry "../x.txt" resolves to "D:\x.txt", fails the
                    // prefix check and throws.
                    string target = Path.GetFullPath(Path.Combine(root, entry.Name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar)));
                    if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("压缩包中的路径无效：" + entry.Name);
                    }
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // Existing files are kept when overWrite is false; otherwise File.Create
                    // truncates them. Files written before a rejected entry stay on disk.
                    if (File.Exists(target) && !overWrite)
                    {
                        continue;
                    }
                    using (FileStream fs = File.Create(target))
                    {
                        zipStream.CopyTo(fs);
                    }
                }
            }
        }
    }
}
