/*
 * Voice announcements for the cashier, built from prerecorded MP3 clips under Resources/Sounds.
 * The static constructor creates the cache directory, builds one AudioPlaybackQueue over
 * MediaPlayerPlayer, and queues a short silent WAV in the background. Play(msg) queues a single
 * clip named after the message. Play(list) turns text parts into clip paths and money parts into
 * spoken digits, joins the clips frame by frame into one MP3 in the cache, and queues that file.
 * Both return early when SaleConfig.IsViceBroadCast is off. All sound goes through the one queue,
 * so announcements don't overlap.
 */
using NAudio.Wave;
using NLog;
using MiveDor.Cashier.Infrastructure.Global;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Documents;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class SoundUtil
    {

        private static List WaitList = new List();

        #region 音量控制

        public static int Volume = 1000;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Cache/Sound under the application directory. It holds the silent WAV and the combined
        /// announcement files, and GetCacheDic returns it.
        /// </summary>
        private static string cacheDic = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache", "Sound");

        /// <summary>
        /// Extension for the combined files named in Play(list); CombineMp3 writes MP3 frames, so
        /// the name matches the content.
        /// </summary>
        private static string audioFormat = ".mp3"; // 明确设置为 mp3 格式

        /// <summary>
        /// Shared by every Play call and by the silent preload; it is the one place where
        /// announcements are put in order.
        /// </summary>
        private static readonly AudioPlaybackQueue playbackQueue;

        /// <summary>
        /// 初始化
        /// </summary>
        static SoundUtil()
        {
            // Runs once, on first use of SoundUtil. The directory has to exist before the silent
            // WAV or any combined file is written into it.
            if (!Directory.Exists(cacheDic))
            {
                Directory.CreateDirectory(cacheDic);
            }

            // MediaPlayerPlayer completes only when each file ends, which lets the queue play
            // announcements one after another without overlap.
            playbackQueue = new AudioPlaybackQueue(PlayerFactory.CreatePlayer(PlayerFactory.PlayerType.MediaPlayer));

            // 生成无声 WAV 文件
            string silentWavPath = Path.Combine(cacheDic, "silent.wav");
            // Written again on every start, because WaveFileWriter creates the file afresh.
            GenerateSilentWav(silentWavPath, 0.5); // 生成 0.5 秒无声文件

            // 使用 playbackQueue 播放无声 WAV 预加载
            Task.Run(async () =>
            {
                try
                {
                    // Runs inside a Task.Run that is not awaited, so the constructor returns at
                    // once. The silent file enters the queue first, and an announcement queued
                    // right after it waits behind its 0.5 s.
                    await playbackQueue.EnqueueAsync(silentWavPath);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "无声音频预加载失败");
                }
            });
        }

        // 生成无声 WAV 文件
        private static void GenerateSilentWav(string filePath, double durationSeconds)
        {
            int sampleRate = 44100; // 采样率 44.1 kHz
            int channels = 2;       // 立体声
            int bitsPerSample = 16; // 16 位

            using (var writer = new WaveFileWriter(filePath, new WaveFormat(sampleRate, bitsPerSample, channels)))
            {
                int bytesPerSample = bitsPerSample / 8;
                // Buffer size is samples per second × channels × bytes per sample × seconds: 44100
                // × 2 × 2 × 0.5 = 88200 bytes of zero-valued 16-bit PCM, which plays as silence.
                byte[] silenceData = new byte[(int)(sampleRate * channels * bytesPerSample * durationSeconds)];
                writer.Write(silenceData, 0, silenceData.Length);
            }
        }

        #endregion

        #region 试听（音量调节）

        /// <summary>
        /// 试听（音量调节）
        /// </summary>
        /// <returns></returns>
        public static async Task Audition(int volume)
        {
            // Plays a fixed prerecorded phrase through the normal Play path. It is therefore
            // subject to the broadcast switch and the queue, and the queue applies the volume from
            // SaleConfig.
            await Play("祝您生意兴隆", volume);
        }

        #endregion

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="volume"></param>
        /// <returns></returns>
        public static async Task Play(string msg, int volume = -1)
        {
            //是否开启语音播报
            if (!GlobalObject.SaleConfig.IsViceBroadCast)
            {
                _logger.Info($"语音播报未开启");
                return;
            }
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            // The message text is the file name; for example, "收款" maps to
            // Resources/Sounds/收款.mp3. A missing clip is logged and skipped without an error.
            string filePath = Path.Combine(basePath, @"Resources", "Sounds", $"{msg}.mp3");
            // 检查文件是否存在
            if (!File.Exists(filePath))
            {
                _logger.Info($"{msg} 文件不存在");
                return;
            }

            // 将音频文件加入播放队列
            await playbackQueue.EnqueueAsync(filePath);
        }

        /// <summary>
        /// Returns after the combined file is queued, or earlier when broadcasting is off, the list
        /// is empty or combining fails.
        /// </summary>
        public static async Task Play(List<PlayStruct> playStructs, string out_trade_no, string outPath = "")
        {
            //是否开启语音播报
            if (!GlobalObject.SaleConfig.IsViceBroadCast)
            {
                _logger.Info($"语音播报未开启");
                return;
            }
            // An empty list queues nothing.
            if (playStructs.Count <= 0)
            {
                return;
            }
            List<string> files = new List<string>();

            string audioFile = "";

            string playWord = string.Empty;

            //开始组装
            foreach (var ps in playStructs)
            {
                // Text parts use the clip named by msg, or external_file as given when it is set.
                // Money parts carry msg as an integer count of fen.
                if (!ps.is_money)
                {
                    if (string.IsNullOrEmpty(ps.external_file))
                    {
                        //内部文件
                        files.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"{ps.msg}.mp3"));
                    }
                    else
                    {
                        files.Add(ps.external_file);
                    }

                }
                else
                {
                    // The fen value is turned into yuan, spoken digit by digit and followed by the
                    // 元 clip. For example, msg "1235" becomes 12.35, giving the clips for the
                    // integer part 12, then 点, 三 and 五, then 元. A non-numeric msg throws
                    // FormatException from Convert.ToInt32.
                    files.AddRange(GetPlayMoneyList(MoneyConvertHelper.FenToYuan(Convert.ToInt32(ps.msg)).ToString()));
                    files.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", "元.mp3"));
                    // Only the last money part's value is kept, for the log line below.
                    playWord = MoneyConvertHelper.FenToYuan(Convert.ToInt32(ps.msg)).ToString();
                }
            }

            // outPath takes precedence. Otherwise the name is the date plus the order number, so
            // announcing the same order again on the same day overwrites the same file. Without an
            // order number, a timestamp plus a GUID keeps names unique.
            if (string.IsNullOrEmpty(outPath))
            {
                //音频文件名以日期加订单号进行命名
                if (!string.IsNullOrEmpty(out_trade_no))
                {
                    audioFile = Path.Combine(cacheDic, $"{DateTime.Now:yyyyMMdd}{out_trade_no}{audioFormat}");
                }
                else
                {
                    audioFile = Path.Combine(cacheDic, $"{DateTime.Now:yyyyMMddHHmmss}{Guid.NewGuid()}{audioFormat}");
                }
            }
            else
            {
                audioFile = outPath;
            }

            // If combining fails, for example because a clip is missing, the failure is logged and
            // nothing is queued.
            if (!CombineMp3(files, audioFile))
            {
                _logger.Info($"音频合成失败");
                return;
            }

            if (!File.Exists(audioFile))
            {
                _logger.Info($"播报失败，合成文件不存在");
                return;
            }
            if (!string.IsNullOrWhiteSpace(playWord))
            {
                _logger.Info($"播报{playWord}元,文件名:{Path.GetFileName(audioFile)}");
            }

            // 将音频文件加入播放队列
            await playbackQueue.EnqueueAsync(audioFile);
        }

        private static List<string> GetPlayMoneyList(string playMoney)
        {
            List<string> list = new List<string>();

            // With a fraction, the integer part goes through ConvertToChinese with one clip per
            // resulting character, followed by 点 and one clip per fraction digit from DotRight; an
            // empty conversion result is spoken as a single 零. A plain "0" is spoken as 零, and any
            // other whole number character by character.
            if (playMoney.Contains("."))
            {
                string chineseA = SoundUtil.ConvertToChinese(double.Parse(playMoney.Split('.')[0]));
                if (string.IsNullOrEmpty(chineseA))
                {
                    list.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"零.mp3"));
                }
                else
                {
                    foreach (char a in chineseA)
                    {
                        list.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"{a}.mp3"));
                    }
                }

                list.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"点.mp3"));
                SoundUtil.DotRight(playMoney.Split('.')[1], list);
            }
            else if (playMoney == "0")
            {
                list.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"零.mp3"));
            }
            else
            {
                foreach (char b in SoundUtil.ConvertToChinese(double.Parse(playMoney)))
                {
                    list.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", $"{b}.mp3"));
                }
            }

            return list;
        }

        /// <summary>
        /// 收款成功语音播报
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="paymentMethodName"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        public static async Task PaySuccessBroadcast(decimal amount, string paymentMethodName, string out_trade_no = "")
        {
            // Builds two parts, the 收款 clip and the amount in fen. For example, 12.345m rounds
            // away from zero to "1235" and is announced as 12.35 yuan.
            List<PlayStruct> list = new List<PlayStruct>
            {
                new PlayStruct
                {
                    msg = "收款",
                    is_money = false
                },
                new PlayStruct
                {
                    msg = MoneyConvertHelper.YuanToFen(amount.ToString()).ToString(),
                    is_money = true
                }
            };
            await Play(list, out_trade_no);
        }

        /// <summary>
        /// 合成音频
        /// </summary>
        /// <param name="inputFiles"></param>
        /// <param name="outputfullName"></param>
        /// <returns></returns>
        private static bool CombineMp3(List<string> inputFiles, string outputfullName)
        {
            try
            {
                // A .wav target name is changed to .mp3 only inside this method; the caller's
                // variable keeps the path it passed.
                if (outputfullName.EndsWith(".wav"))
                {
                    outputfullName = outputfullName.Replace(".wav", ".mp3");
                }
                // FileMode.Create truncates an existing file, so a reused name is written again
                // from scratch.
                using (FileStream outputStream = new FileStream(outputfullName, FileMode.Create))
                {
                    foreach (string input in inputFiles)
                    {
                        using (var reader = new Mp3FileReader(input))
                        {
                            // Only the first input's ID3v2 tag is kept, written while the output
                            // is still empty; later inputs add frames only.
                            if (outputStream.Position == 0 && reader.Id3v2Tag != null)
                            {
                                outputStream.Write(reader.Id3v2Tag.RawData, 0, reader.Id3v2Tag.RawData.Length);
                            }

                            Mp3Frame mp3Frame;
                            // Frames are copied byte for byte with no decoding or re-encoding.
                            while ((mp3Frame = reader.ReadNextFrame()) != null)
                            {
                                outputStream.Write(mp3Frame.RawData, 0, mp3Frame.RawData.Length);
                            }
                        }

                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a missing or unreadable clip, ends the join. The output
                // file may already exist, holding the frames written so far.
                _logger.Error(ex, $"语音合成失败");
                return false;
            }

        }

        /// <summary>
        /// mp3转wav
        /// </summary>
        /// <param name="mp3File"></param>
        /// <param name="wavFile"></param>
        public static void ConvertMp3ToWav(string mp3File, string wavFile)
        {
            // Decodes the MP3 and writes PCM in the reader's wave format.
            using (var reader = new Mp3FileReader(mp3File))
            {
                using (var writer = new WaveFileWriter(wavFile, reader.WaveFormat))
                {
                    reader.CopyTo(writer);
                }
            }
        }

        /// <summary>
        /// 合成音频
        /// </summary>
        /// <param name="inputFiles"></param>
        /// <param name="outputFile"></param>
        /// <returns></returns>
        public static bool CombineWav(List<string> inputFiles, string outputFile)
{
    try
    {
        if (outputFile.EndsWith(".mp3"))
        {
            outputFile = outputFile.Replace(".mp3", ".wav");
        }

        List<string> wavFiles = new List<string>();
        foreach (string input in inputFiles)
        {
            // 将每个MP3文件转换为WAV文件
            string wavFile = Path.ChangeExtension(input, ".wav");
            // Each input becomes a WAV beside it with the same base name, overwriting any existing
            // WAV, and these intermediate files stay on disk.
            ConvertMp3ToWav(input, wavFile);
            wavFiles.Add(wavFile);
        }

        // 合成WAV文件
        using (var output = new WaveFileWriter(outputFile, new WaveFormat()))
        {
            // The writer uses new WaveFormat(), NAudio's default of 44.1 kHz 16-bit stereo, and
            // each reader's bytes are appended without resampling.
            foreach (string wavFile in wavFiles)
            {
                using (var reader = new WaveFileReader(wavFile))
                {
                    reader.CopyTo(output);
                }
            }
        }

        return true;
    }
    catch (Exception ex)
    {
        _logger.Error(ex, $"语音合成失败");
        return false;
    }
}

        /// <summary>
        /// Adds one clip per fraction digit; for example, "35" gives 三.mp3 then 五.mp3. The path is
        /// built by string concatenation with backslashes rather than Path.Combine.
        /// </summary>
        private static void DotRight(string money, List<string> list)
        {
            string str = money;
            for (int index = 0; index < str.Length; index++)
            {
                char c = str[index];
                string a = "";
                switch (c.ToString())
                {
                    case "0":
                        a = "零";
                        break;
                    case "1":
                        a = "一";
                        break;
                    case "2":
                        a = "二";
                        break;
                    case "3":
                        a = "三";
                        break;
                    case "4":
                        a = "四";
                        break;
                    case "5":
                        a = "五";
                        break;
                    case "6":
                        a = "六";
                        break;
                    case "7":
                        a = "七";
                        break;
                    case "8":
                        a = "八";
                        break;
                    case "9":
                        a = "九";
                        break;
                }
                list.Add(AppDomain.CurrentDomain.BaseDirectory + $"Resources\\Sounds\\{a}.mp3");
            }
        }

        /// <summary>
        /// Turns a whole number into the characters whose clips GetPlayMoneyList plays, one clip
        /// per character.
        /// </summary>
        private static string ConvertToChinese(double x)
        {
            // A custom numeric format lays out the digits with marker characters. The regex below
            // then drops leading characters that carry no value and collapses runs of zeros.
            // Finally, each remaining character is replaced with the character at offset
            // (character − '-') in the lookup string.
            string s = x.ToString("#L#E#D#C#K#E#D#C#J#E#D#C#I#E#D#C#H#E#D#C#G#E#D#C#F#E#D#C#.0B0A");
            string r = Regex.Replace(s, @"((?<=-|^)[^1-9]*)|((?'z'0)[0A-E]*((?=[1-9])|(?'-z'(?=[F-L\.]|$))))|((?'b'[F-L])(?'z'0)[0A-L]*((?=[1-9])|(?'-z'(?=[\.]|$))))", "${b}${z}");
            return Regex.Replace(r, ".", m => "负 空零一二三四五六七八九空空空空空空空分角十百千万亿兆京垓秭穰"[m.Value[0] - '-'].ToString()).Trim();
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        public static void Dispose()
        {
            // Disposes the shared queue, which releases its semaphore.
            playbackQueue?.Dispose();
        }

        public static string GetCacheDic()
        {
            return cacheDic;
        }
    }
}
