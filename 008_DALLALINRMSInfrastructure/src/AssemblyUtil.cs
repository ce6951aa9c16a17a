/*
 * Lets the process find a small set of support libraries in its base directory.
 * CurrentDomain_AssemblyLoad has the signature of an AppDomain.AssemblyResolve handler and maps a
 * few exact requested assembly names to DLL files there. UnblockDllFiles strips the
 * Zone.Identifier stream that Windows attaches to files marked as downloaded. Both build their
 * paths from AppDomain.CurrentDomain.BaseDirectory.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Infrastructure
{
    public static class AssemblyUtil
    {
        /// <summary>
        /// Given a "path:stream" name, DeleteFile removes only that NTFS alternate data stream and
        /// leaves the file itself in place.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool DeleteFile(string lpFileName);

        public static Assembly CurrentDomain_AssemblyLoad(object sender, ResolveEventArgs e)
        {
            // Matching is on the full display name, so any other version, culture or token falls
            // through to null and the runtime reports the load failure as usual. Both listed
            // versions of a library resolve to the same unversioned file, and LoadFrom throws if
            // that file is absent.
            if (e.Name == "System.Memory, Version=4.0.1.1, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Memory.dll"));
            else if (e.Name == "System.Memory, Version=4.0.1.2, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Memory.dll"));
            else if (e.Name == "System.Runtime.CompilerServices.Unsafe, Version=4.0.4.1, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Runtime.CompilerServices.Unsafe.dll"));
            else if (e.Name == "System.Runtime.CompilerServices.Unsafe, Version=6.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Runtime.CompilerServices.Unsafe.dll"));
            else if (e.Name == "System.Buffers, Version=4.0.3.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Buffers.dll"));
            else if (e.Name == "System.Numerics.Vectors, Version=4.1.4.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System.Numerics.Vectors.dll"));
            else
                return null;
        }

        static void UnblockFile(string filePath)
        {
            try
            {
                // DeleteFile reports failure, such as a missing stream, only through its return
                // value, so the catch sees only exceptions raised by the call itself.
                DeleteFile(filePath+ ":Zone.Identifier");
            }
            catch(Exception ex) { LogUtil.Error("解锁文件失败", ex); }           
        }
        static void UnblockFiles(List<string> filePaths)
        {
            // Each path is handled on its own, so one failure does not stop the rest.
            foreach (var filePath in filePaths)
            {
                UnblockFile(filePath);               
            }
        }

        public static void UnblockDllFiles()
        {
            // Both version-suffixed and plain names are resolved against the base directory; a
            // name with no file there just fails inside DeleteFile.
            foreach (var filePath in new List<string> {
                "System.Memory_4.5.4.dll",
                "System.Memory_4.5.5.dll",
                "System.Runtime.CompilerServices.Unsafe_4.5.3.dll",
                "System.Runtime.CompilerServices.Unsafe_6.0.0.dll",
                "System.Buffers_4.5.1.dll",
                "System.Numerics.Vectors_4.5.0.dll",
                "System.Memory.dll",
                "System.Runtime.CompilerServices.Unsafe.dll",
                "System.Buffers.dll",
                "System.Numerics.Vectors.dll"})
            {
                UnblockFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,filePath));
            }
        }

    }
}
