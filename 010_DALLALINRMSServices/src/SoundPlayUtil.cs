/*
 * Plays mp3 files synchronously and chooses how by platform: on Windows through winmm MCI string
 * commands, elsewhere by starting mpg123 and waiting for it to exit. One static lock serializes
 * playback of single files across threads. The list overload plays each file through the
 * single-file method, so clips from other threads may run between two files of the same list.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 播放语音文件（mp3）。调用会等到播放结束才返回，多个文件按顺序依次播放。
    /// Windows 上用系统媒体控制接口（winmm）播放；其他系统交给 mpg123 命令播放。
    /// </summary>
    public static class SoundPlayUtil
    {
        /// <summary>
        /// Shared by every caller of PlayMP3, so only one clip plays at a time.
        /// </summary>
        private static readonly object _playLock = new object();

        /// <summary>
        /// MCI command interface. A return value of 0 means success, and any other value is an
        /// error code, which is logged below.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(string command, StringBuilder returnValue, int returnLength, IntPtr winHandle);

        /// <summary>
        /// 播放单个文件；文件不存在时不播放
        /// </summary>
        public static void PlayMP3(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return;
            }
            // One clip at a time, so announcements from different threads do not overlap.
            lock (_playLock)
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    PlayByMci(filePath);
                }
                else
                {
                    PlayByProcess(filePath);
                }
            }
        }

        /// <summary>
        /// 依次播放多个文件
        /// </summary>
        public static void PlayMP3(List<string> filePaths)
        {
            // A null list is ignored. Null, blank or missing paths inside the list are skipped by
            // the single-file overload.
            if (filePaths == null)
            {
                return;
            }
            foreach (var filePath in filePaths)
            {
                PlayMP3(filePath);
            }
        }

        private static void PlayByMci(string filePath)
        {
            // Each call gets its own alias, "voice" followed by 32 hex digits, so the play and
            // close commands below address only the device opened here.
            string alias = "voice" + Guid.NewGuid().ToString("N");
            // The mpegvideo type lets MCI open mp3 files, and the quotes keep paths with spaces
            // intact. If the open fails, the method returns without closing, because nothing was
            // opened.
            int error = mciSendString($"open \"{filePath}\" type mpegvideo alias {alias}", null, 0, IntPtr.Zero);
            if (error != 0)
            {
                LogUtil.Error($"打开语音文件失败({error})：{filePath}");
                return;
            }
            try
            {
                // "wait" blocks until the clip finishes, which is what makes PlayMP3 return only
                // after playback ends.
                error = mciSendString($"play {alias} wait", null, 0, IntPtr.Zero);
                if (error != 0)
                {
                    LogUtil.Error($"播放语音文件失败({error})：{filePath}");
                }
            }
            finally
            {
                // Closing in finally releases the device even when play fails.
                mciSendString($"close {alias}", null, 0, IntPtr.Zero);
            }
        }

        private static void PlayByProcess(string filePath)
        {
            // -q suppresses mpg123's console output. With no shell and no window, the player runs
            // as a direct child process.
            var startInfo = new ProcessStartInfo("mpg123", $"-q \"{filePath}\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var process = Process.Start(startInfo))
            {
                // Process.Start may return null, in which case there is nothing to wait for.
                // Otherwise the method blocks until the player exits, and the using block disposes
                // the process handle.
                process?.WaitForExit();
            }
        }
    }
}
