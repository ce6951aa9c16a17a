/*
 * Queues text to be spoken and plays it on one background loop. The audio is fetched as MP3 from a
 * remote text-to-speech endpoint and cached on disk under the application base directory. Play
 * starts the loop once, guarded by a double-checked lock on _isStarted, then enqueues entries.
 * StartPlay polls the shared queue every 100 ms. VIP entries are fetched whole and cached under an
 * MD5 name, while other entries are split at commas and each fragment is cached under its own
 * text. CreateTTS fetches a single file synchronously and returns its path.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Web;


namespace DALLALIN.RMS.Services
{
    public class PlayVoiceService
    {
        /// <summary>
        /// Base address for every speech request, read once from the "aiurl" app setting, with a
        /// built-in fallback when the setting is absent.
        /// </summary>
        static string OpenApiUrl = ConfigurationManager.AppSettings["aiurl"] ?? "https://ai.voice-api.example";

        /// <summary>
        /// 队列，获取VOICENo.txt文件内容，循环播放
        /// </summary>
        private static ConcurrentQueue<VoiceQueueInfo> ttsTxt = new ConcurrentQueue<VoiceQueueInfo>();

        /// <summary>
        /// Guards only the one-time start of the playback loop in Play.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Set once and never reset, so StartPlay runs as a single task for the life of the
        /// process.
        /// </summary>
        private static bool _isStarted = false;

        /// <summary>
        /// One queued item: the raw text and whether it takes the VIP path, which fetches the whole
        /// text as one clip instead of comma fragments.
        /// </summary>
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

        /// <summary>
        /// Blocks the caller between copies. With repeatCount 3 it enqueues three copies with two
        /// 4-second sleeps, returning after about 8 seconds. With 0 or less it enqueues nothing but
        /// still starts the loop.
        /// </summary>
        public static void Play(string txt, int repeatCount = 1, bool isVip = false)
        {
            // Double-checked so the common case skips the lock, while two first callers still
            // start only one task.
            if (!_isStarted)
            {
                lock (locker)
                {
                    if (!_isStarted)
                    {
                        _isStarted = true;
                        var task = System.Threading.Tasks.Task.Factory.StartNew(StartPlay);
                    }
                }
            }

            while (repeatCount > 0)
            {
                repeatCount--;
                ttsTxt.Enqueue(new VoiceQueueInfo(txt, isVip));
                if (repeatCount > 0)
                {
                    // Sleeps only between copies, so the last enqueue returns at once.
                    System.Threading.Thread.Sleep(1000 * 4);
                }
            }
        }

        /// <summary>
        /// Returns the cached file when it exists, otherwise downloads and writes it. Returns an
        /// empty string when the response is blank. The text is used as the file name with no
        /// filtering, and the flag only picks the subfolder. Request and write exceptions reach the
        /// caller.
        /// </summary>
        public static string CreateTTS(string txt, bool enableBaiduDaintinessVoice = false)
        {
            string subDirectory = "AutoPlayVoice";
            if (enableBaiduDaintinessVoice)
            {
                subDirectory = "AutoPlayDaintinessVoice";
            }
            var FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subDirectory, $"{txt}.mp3");
            if (!File.Exists(FilePath))
            {
                // The shop key is sent as its MD5, and the text is URL-encoded.
                var url = $"{OpenApiUrl}/{DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopCode}/Api/CreateTTs?text={HttpUtility.UrlEncode(txt)}&shopKey={SecurityUtil.ConvertToMD5(DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopKey)}";
                // 20 is passed as the timeout argument, with an empty header/parameter dictionary.
                string content = (string)HttpClientUtil.Instance.SendByWebRequest(url, new System.Collections.Generic.Dictionary<string, string>(), 20, false);
                if (string.IsNullOrWhiteSpace(content))
                {
                    return string.Empty;
                }
                // The body is a JSON string of base64, which Newtonsoft reads straight into a byte
                // array.
                byte[] b64 = JsonConvert.DeserializeObject<byte[]>(content);
                if (!Directory.Exists(Path.GetDirectoryName(FilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                }
                File.WriteAllBytes(FilePath, b64);
            }
            return FilePath;
        }

        /// <summary>
        /// Runs forever on the task started by Play. The fragment folder is chosen once here, so
        /// later changes to the flag are not seen. The VIP path always uses AutoPlayVoice whatever
        /// the flag is.
        /// </summary>
        private static void StartPlay()
        {
            string subDirectory = "AutoPlayVoice";
            if (Consts.EnableBaiduDaintinessVoice)
            {
                subDirectory = "AutoPlayDaintinessVoice";
            }
            while (true)
            {
                try
                {
                    //从队列中取出的数据
                    VoiceQueueInfo ttsTxtDT;
                    // Non-blocking; an empty queue falls through to the 100 ms sleep at the end.
                    if (ttsTxt.TryDequeue(out ttsTxtDT))
                    {
                        if (ttsTxtDT.IsVip)
                        {
                            string ttsText = ttsTxtDT.TtsText;
                            // Strips characters that cannot appear in a file name.
                            foreach (var item in filterStrings)
                            {
                                ttsText = ttsText.Replace(item, "");
                            }
                            if (string.IsNullOrWhiteSpace(ttsText))
                            {
                                System.Threading.Thread.Sleep(100);
                                // continue skips the loop's trailing sleep, so each early exit
                                // sleeps itself first.
                                continue;
                            }
                            string playTxt = ttsText;
                            // Naming the file by the MD5 of the filtered text gives a valid name
                            // for any text, including commas, and reuses the clip when the same
                            // text returns.
                            var md5 = SecurityUtil.ConvertToMD5(ttsText);
                            try
                            {
                                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoPlayVoice", $"{md5}.mp3");
                                if (!File.Exists(filePath))
                                {
                                    var url = $"{OpenApiUrl}/{DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopCode}/Api/CreateVipTTs?text={HttpUtility.UrlEncode(playTxt)}&shopKey={SecurityUtil.ConvertToMD5(DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopKey)}";
                                    string content = (string)HttpClientUtil.Instance.SendByWebRequest(url, new System.Collections.Generic.Dictionary<string, string>(), 15, false);
                                    if (string.IsNullOrWhiteSpace(content))
                                    {
                                        System.Threading.Thread.Sleep(100);
                                        continue;
                                    }
                                    // The VIP endpoint returns raw base64, unlike the JSON-wrapped
                                    // bytes of CreateTTs.
                                    byte[] b64 = Convert.FromBase64String(content);
                                    if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                                    }
                                    File.WriteAllBytes(filePath, b64);
                                }
                                SoundPlayUtil.PlayMP3(filePath);

                            }
                            catch (Exception ce)
                            {
                                // Logs the failure and drops this entry; the loop keeps running.
                                LogUtil.Error("获取语音文件错误", ce);
                            }
                        }
                        else
                        {
                            string ttsText = ttsTxtDT.TtsText;
                            foreach (var item in filterStrings)
                            {
                                ttsText = ttsText.Replace(item, "");
                            }
                            // Bare * and ? are removed here because filterStrings only matches
                            // them when spaces surround them.
                            ttsText = ttsText.Replace("*", "").Replace("?", "");
                            if (string.IsNullOrWhiteSpace(ttsText))
                            {
                                System.Threading.Thread.Sleep(100);
                                continue;
                            }
                            // For "A12,,window 3" the split gives "A12" and "window 3", because
                            // empty entries are dropped. Each fragment becomes its own file,
                            // "A12.mp3" and "window 3.mp3".
                            var playTxtArr = ttsText.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var item in playTxtArr)
                            {
                                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subDirectory, $"{item}.mp3");
                                if (!File.Exists(filePath))
                                {
                                    var url = $"{OpenApiUrl}/{DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopCode}/Api/CreateTTs?text={HttpUtility.UrlEncode(item)}&shopKey={SecurityUtil.ConvertToMD5(DALLALIN.RMS.Business.Infrastructure.ShopConfig.Instance.ShopKey)}";
                                    string content = (string)HttpClientUtil.Instance.SendByWebRequest(url, new System.Collections.Generic.Dictionary<string, string>(), 15, false);
                                    if (string.IsNullOrWhiteSpace(content))
                                    {
                                        System.Threading.Thread.Sleep(100);
                                        // This continue belongs to the fragment loop, so only this
                                        // fragment is skipped and the rest are still fetched.
                                        continue;
                                    }
                                    byte[] b64 = JsonConvert.DeserializeObject<byte[]>(content);
                                    if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                                    }
                                    File.WriteAllBytes(filePath, b64);
                                }

                            }

                            // A second pass keeps only files now on disk. Fragments whose download
                            // failed are left out, and the rest play in their original order.
                            System.Collections.Generic.List<string> voicePath = new System.Collections.Generic.List<string>();
                            foreach (var item in playTxtArr)
                            {
                                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subDirectory, $"{item}.mp3");
                                if (File.Exists(filePath))
                                {
                                    voicePath.Add(filePath);
                                }

                            }
                            SoundPlayUtil.PlayMP3(voicePath);
                        }

                    }

                }
                catch (Exception ce)
                {
                    // Catches download, decode and write errors from the fragment path so the loop
                    // survives.
                    LogUtil.Error("获取tts合成错误", ce);
                }
                // Poll interval of the queue.
                System.Threading.Thread.Sleep(100);
            }
        }



        /// <summary>
        /// Characters removed before a text is used as a file name. " * " and " ? " only match when
        /// surrounded by spaces; the normal path strips bare ones itself, as its fragments become
        /// file names.
        /// </summary>
        static string[] filterStrings = new string[] { @"\", @"/", @":", @" * ", @" ? ", "\"", "<", ">", "|" };
    }
}
