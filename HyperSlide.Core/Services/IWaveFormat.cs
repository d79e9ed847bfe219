namespace HyperSlide.Core.Services
{
    /// <summary>
    /// The PCM format an audio recorder captures in.
    /// </summary>
    public interface IWaveFormat
    {
        int SampleRate { get; }
        int BitsPerSample { get; }
        int Channels { get; }
    }
}
