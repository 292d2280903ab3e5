/*
 * Plays an audio file through CSCore. Each PlayAsync decodes the file into a wave source, feeds it
 * to a new WASAPI output at the stored volume, and starts playback on a continuation about 100 ms
 * later. Stop and Dispose act on the latest output only.
 */
using System.Threading.Tasks;
using CSCore;
using CSCore.Codecs;
using CSCore.SoundOut;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class CSCoreAudioPlayer : IPlayer, System.IDisposable
    {
        private ISoundOut soundOut;
        private IWaveSource waveSource;

        public Task PlayAsync(string file)
        {
            // The returned task completes once setup is done and Play has been scheduled, not when
            // playback ends.
            return Task.Run(() =>
            {
                // Each call disposes the earlier source and output before overwriting the fields,
                // so Dispose frees only the last pair.
                this.soundOut?.Dispose();
                this.waveSource?.Dispose();
                this.waveSource = CodecFactory.Instance.GetCodec(file)
                    .ToSampleSource()
                    .ToWaveSource();
                this.soundOut = new WasapiOut();
                this.soundOut.Initialize(this.waveSource);
                // _volume is a percentage scaled to the 0.0 to 1.0 output volume, so 75 becomes
                // 0.75. SetVolume changes only later PlayAsync calls.
                this.soundOut.Volume = _volume / 100f;
                Task.Delay(100).ContinueWith(_ =>
                {
                    this.soundOut.Play();
                });

            });
        }

        public void Stop()
        {
            this.soundOut?.Stop();
        }

        public void Dispose()
        {
            this.soundOut?.Dispose();
            this.waveSource?.Dispose();
        }
        private int _volume = 100;

        public void SetVolume(int Volume)
        {
            this._volume = Volume;
        }
    }
}
