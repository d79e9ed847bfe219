/*
 * Receives audio sample values and has a settable notification count.
 */
namespace HyperSlide.Core.Services
{
    public interface ISampleAggregator
    {
        int NotificationCount { get; set; }
        void Add(float value);
    }
}
