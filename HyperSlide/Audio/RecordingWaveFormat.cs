using HyperSlide.Core.Services;
using NAudio.Wave;

namespace HyperSlide.Audio
{
    /// <summary>
    /// An NAudio PCM format that the core can hold as an <see cref="IWaveFormat"/>.
    /// </summary>
    public class RecordingWaveFormat : WaveFormat, IWaveFormat
    {
        public RecordingWaveFormat(int sampleRate, int bitsPerSample, int channels) : base(sampleRate, bitsPerSample, channels)
        {
        }
    }
}
