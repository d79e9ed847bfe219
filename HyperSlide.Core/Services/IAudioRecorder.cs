/*
 * Microphone capture: monitoring, recording to a path, stopping, level, state and elapsed time.
 */
using System;

namespace HyperSlide.Core.Services
{
    public interface IAudioRecorder
    {
        void BeginMonitoring(int recordingDevice);

        void BeginRecording(string path);

        void Stop();

        double MicrophoneLevel { get; set; }

        RecordingState RecordingState { get; }

        ISampleAggregator SampleAggregator { get; }

        /// <summary>
        /// PresentationAudioRecorder starts its MP3 conversion from this event.
        /// </summary>
        event EventHandler Stopped;

        IWaveFormat RecordingFormat { get; set; }

        TimeSpan RecordedTime { get; }
    }
}
