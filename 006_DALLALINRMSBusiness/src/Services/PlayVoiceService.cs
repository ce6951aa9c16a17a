/*
 * Queues text for speech and plays it one entry at a time from a background timer. Play adds
 * entries to a shared queue, and a one-shot 100 ms timer dequeues at most one entry per tick, then
 * restarts itself once that entry is finished, so playback never overlaps. VIP entries shorter
 * than 100 characters are synthesized whole through CreateVipTTs and cached as an MP3 named by the
 * MD5 of the cleaned text. Other entries are split at commas, and each phrase is fetched through
 * CreateNormalTTs, cached under its own name, then played alone or as a list. Cached files sit
 * under AutoPlayVoice in the application base directory and are reused by later calls.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;

namespace DALLALIN.RMS.Business.Services
{
    public class PlayVoiceService
    {
        /// <summary>
        /// Callers of Play enqueue on their own threads and the timer callback dequeues on pool
        /// threads, hence the concurrent queue.
        /// </summary>
        static ConcurrentQueue<VoiceQueueInfo> ttsTxt = new ConcurrentQueue<VoiceQueueInfo>();

        /// <summary>
        /// Entries for "*" and "?" include surrounding spaces, so a bare "*" or "?" is not removed
        /// here; the normal path strips those itself because its phrases become file names.
        /// </summary>
        static string[] filterStrings = new string[] { @"\", "/", ":", " * ", " ? ", "\"", "<", ">", "|" };

        private static System.Timers.Timer _timer = null;
        private static readonly object _lockObj = new object();
        private const string playVoicePath = "AutoPlayVoice";
        static readonly VoiceApi _api=new VoiceApi();

        /// <summary>
        /// The static constructor runs once, before the type is first used, so the timer starts at
        /// the first Play or NeedPlayCount call.
        /// </summary>
        static PlayVoiceService()
        {
            lock (_lockObj)
            {
                if (_timer != null)
                {
                    return;
                }

                if (_timer == null)
                {
                    _timer = new System.Timers.Timer();
                    _timer.Interval = 100;
                    _timer.Enabled = true;
                    // With AutoReset off the timer fires once per Start. The callback's finally
                    // calls Start again, so the next entry is taken 100 ms after the previous one
                    // finished.
                    _timer.AutoReset = false;
                    _timer.Elapsed -= _timer_Elapsed;  //确保Elapsed事件最多有一个
                    _timer.Elapsed += _timer_Elapsed;  //指定回调函数    
                }
                _timer.Start();
            }
        }

        /// <summary>
        /// Handles a single queued entry per tick. Its outer catch logs anything thrown, including
        /// exceptions from awaited calls.
        /// </summary>
        private static async void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ttsTxt.TryDequeue(out var ttsInfo))
                {
                    // A VIP text of 100 characters or more falls to the phrase-splitting path
                    // below. For example, a 150-character VIP text is cut at its commas.
                    if (ttsInfo.IsVip && ttsInfo.TtsText.Length < 100)
                    {
                        string text = ttsInfo.TtsText;
                        foreach (var str in filterStrings)
                        {
                            text = text.Replace(str, "");
                        }

                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            // The cleaned text, not the raw input, is both sent for synthesis and
                            // hashed, so inputs that clean to the same text share one cache file.
                            text = text.Replace("，", ",");
                            var outNameString = text;
                            // Hashing gives a fixed-length file name whatever the text contains.
                            var md5 = SecurityUtil.ConvertToMD5(text);
                            try
                            {
                                string playVoiceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, playVoicePath, $"{md5}.mp3");
                                if (!File.Exists(playVoiceFile))
                                {
                                    var base64 = await _api.CreateVipTTs(outNameString).ConfigureAwait(false);
                                    if (base64.IsNullOrWhiteSpace())
                                    {
                                        // This exception is caught by the inner catch, so the
                                        // entry is logged and skipped without reaching the outer
                                        // handler.
                                        throw new Exception("获取语音文件错误");
                                    }
                                    var bts = Convert.FromBase64String(base64);
                                    if (!Directory.Exists(Path.GetDirectoryName(playVoiceFile)))
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(playVoiceFile));
                                    }

                                    await File.WriteAllBytesAsync(playVoiceFile, bts).ConfigureAwait(false);
                                }
                                await SoundPlayUtil.PlaySound(playVoiceFile).ConfigureAwait(false);
                                playVoiceFile = null;
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("获取语音文件错误", ex);
                            }
                        }
                    }
                    else
                    {
                        var text = ttsInfo.TtsText;
                        // Full-width commas are converted before splitting so that both kinds
                        // separate phrases. For example, "A，B,C" becomes phrases A, B and C,
                        // cached as A.mp3, B.mp3 and C.mp3.
                        text = text.Replace("，", ",");
                        foreach (var str in filterStrings)
                        {
                            text = text.Replace(str, "");
                        }

                        // Each phrase becomes a file name, so bare "*" and "?" must go here.
                        text = text.Replace("*", "").Replace("?", "");

                        if (string.IsNullOrWhiteSpace(text))
                        {
                            return;
                        }

                        // RemoveEmptyEntries drops the empty pieces left by ",," or a trailing
                        // comma. Spaces inside a phrase are kept and become part of the file name.
                        var txts = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var t in txts)
                        {
                            string playVoiceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, playVoicePath, $"{t}.mp3");

                            if (!File.Exists(playVoiceFile))
                            {
                                //获取语音文件
                                var txtBase64 = await _api.CreateNormalTTs(t).ConfigureAwait(false);
                                if (txtBase64.IsNullOrWhiteSpace())
                                {
                                    // This throw reaches the outer catch and abandons the whole
                                    // entry. Phrases already fetched stay cached for later
                                    // entries.
                                    throw new Exception("获取语音文件错误");
                                }

                                var bts = Convert.FromBase64String(txtBase64);
                                if (!Directory.Exists(Path.GetDirectoryName(playVoiceFile)))
                                {
                                    Directory.CreateDirectory(Path.GetDirectoryName(playVoiceFile));
                                }

                                await File.WriteAllBytesAsync(playVoiceFile, bts).ConfigureAwait(false);
                            }
                            playVoiceFile = null;
                        }

                        // Only phrases whose file now exists are played, in their original order.
                        var playFiles = new List<string>();
                        foreach (var t in txts)
                        {
                            string playVoiceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, playVoicePath, $"{t}.mp3");
                            if (File.Exists(playVoiceFile))
                            {
                                playFiles.Add(playVoiceFile);
                            }
                        }
                        // One file is played with PlaySound and several with PlayMP3. If no file
                        // exists, nothing plays.
                        if (playFiles.Count == 1)
                        {
                            await SoundPlayUtil.PlaySound(playFiles.FirstOrDefault()).ConfigureAwait(false);
                        }
                        else if (playFiles.Count > 1)
                        {
                            await SoundPlayUtil.PlayMP3(playFiles).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception t)
            {
                LogUtil.Error("获取tts合成错误", t);
            }
            finally
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// The entry currently being played has already been dequeued, so it is not counted.
        /// </summary>
        public static int NeedPlayCount()
        {
            return ttsTxt.Count;
        }


        /// <summary>
        /// Each repeat is a separate entry and plays on its own tick, and a repeatCount of zero or
        /// less enqueues nothing. By default isVip is true, so entries take the whole-text path.
        /// </summary>
        public static void Play(string txt, int repeatCount = 1, bool isVip = true)
        {
            for (int i = 0; i < repeatCount; i++)
            {
                ttsTxt.Enqueue(new VoiceQueueInfo(txt, isVip));
            }
        }

        public class VoiceQueueInfo
        {
            public VoiceQueueInfo(string ttsText, bool isVip)
            {
                this.TtsText = ttsText;
                this.IsVip = isVip;
            }

            public string TtsText { get; set; }
            public bool IsVip { get; set; }
        }
    }
}
