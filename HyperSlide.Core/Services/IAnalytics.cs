/*
 * Usage tracking: session start and end, screen views, and events with an optional label and
 * value.
 */
namespace HyperSlide.Core.Services
{
    public interface IAnalytics
    {
        void StartTrack();
        void NewScreen(Views viewName);
        void EndTrack();
        void TrackEvent(EventAction action, EventCategory category, int? value = null);
        void TrackEvent(EventAction action, EventCategory category, string label, int? value = null);
        void TrackEvent(string action, EventCategory category, string label, int? value = null);
    }
}
