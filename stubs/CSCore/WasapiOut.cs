// Stand-in for CSCore.SoundOut (ISoundOut, WasapiOut): plays a source through NAudio's WaveOutEvent.
using System;
using NAudio.Wave;

namespace CSCore.SoundOut
{
    public interface ISoundOut : IDisposable
    {
        /// <summary>Volume from 0.0 to 1.0.</summary>
        float Volume { get; set; }

        void Initialize(IWaveSource source);

        void Play();

        void Stop();
    }

    public class WasapiOut : ISoundOut
    {
        private readonly WaveOutEvent _waveOut = new WaveOutEvent();
        private float _volume = 1f;

        public float Volume
        {
            get => _volume;
            set
            {
                _volume = value;
                _waveOut.Volume = value;
            }
        }

        public void Initialize(IWaveSource source)
        {
            // Only sources made by these stubs are accepted; any other IWaveSource throws
            // InvalidCastException here, unlike CSCore.
            _waveOut.Init(((WaveSource)source).Provider);
            _waveOut.Volume = _volume;
        }

        public void Play()
        {
            _waveOut.Play();
        }

        public void Stop()
        {
            _waveOut.Stop();
        }

        public void Dispose()
        {
            _waveOut.Dispose();
        }
    }
}
