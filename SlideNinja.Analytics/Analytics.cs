/*
 * Forwards screen and event reports to the CSharpAnalytics AutoMeasurement client, sending enum
 * values as their names; StartTrack and EndTrack open and close measurement using the version
 * given at construction.
 */
using CSharpAnalytics;
using HyperSlide.Core;
using HyperSlide.Core.Services;

namespace SlideNinja.Analytics
{
    public class Analytics : IAnalytics
    {
        private string _version;
        public Analytics(string version)
        {
            _version = version;
        }

        /// <summary>
        /// Being async void, this returns at the await, so callers can't wait for start to finish.
        /// </summary>
        public async void StartTrack()
        {
            await AutoMeasurement.Start(new MeasurementConfiguration("UA-XXXXXXXX-X", "Slide Ninja", _version));
        }

        public async void EndTrack()
        {
            await AutoMeasurement.End();
        }

        public void NewScreen(Views viewName)
        {
            AutoMeasurement.Client.TrackAppView(viewName.ToString());
        }

        /// <summary>
        /// The value is passed by name so the label keeps its default.
        /// </summary>
        public void TrackEvent(EventAction action, EventCategory category, int? value = null)
        {
            AutoMeasurement.Client.TrackEvent(action.ToString(), category.ToString(), value: value);
        }

        public void TrackEvent(EventAction action, EventCategory category, string label, int? value = null)
        {
            AutoMeasurement.Client.TrackEvent(action.ToString(), category.ToString(), label, value);
        }

        /// <summary>
        /// Sends the action string as given instead of an enum name.
        /// </summary>
        public void TrackEvent(string action, EventCategory category, string label, int? value = null)
        {
            AutoMeasurement.Client.TrackEvent(action, category.ToString(), label, value);
        }
    }
}
