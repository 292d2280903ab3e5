// Stand-in for CSCore (IWaveSource, ISampleSource and the ToSampleSource/ToWaveSource conversions):
// the sources hand on to NAudio's wave and sample providers.
using System;
using NAudio.Wave;

namespace CSCore
{
    /// <summary>
    /// Audio as bytes in its wave format.
    /// </summary>
    public interface IWaveSource : IDisposable
    {
    }

    /// <summary>
    /// Audio as 32-bit float samples.
    /// </summary>
    public interface ISampleSource : IDisposable
    {
    }

    public static class FluentExtensions
    {
        public static ISampleSource ToSampleSource(this IWaveSource waveSource)
        {
            var source = (WaveSource)waveSource;
            return new SampleSource(source.Provider.ToSampleProvider(), source);
        }

        public static IWaveSource ToWaveSource(this ISampleSource sampleSource)
        {
            var source = (SampleSource)sampleSource;
            return new WaveSource(source.Provider.ToWaveProvider(), source);
        }
    }

    /// <summary>
    /// An NAudio wave provider; disposing it disposes what it was made from.
    /// </summary>
    internal sealed class WaveSource : IWaveSource
    {
        private readonly IDisposable _owned;

        public WaveSource(IWaveProvider provider, IDisposable owned)
        {
            Provider = provider;
            _owned = owned;
        }

        public IWaveProvider Provider { get; }

        public void Dispose()
        {
            _owned?.Dispose();
        }
    }

    /// <summary>
    /// An NAudio sample provider; disposing it disposes what it was made from.
    /// </summary>
    internal sealed class SampleSource : ISampleSource
    {
        private readonly IDisposable _owned;

        public SampleSource(ISampleProvider provider, IDisposable owned)
        {
            Provider = provider;
            _owned = owned;
        }

        public ISampleProvider Provider { get; }

        public void Dispose()
        {
            _owned?.Dispose();
        }
    }
}
