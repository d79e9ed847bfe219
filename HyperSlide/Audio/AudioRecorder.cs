/*
 * Captures PCM audio from a WaveInEvent device, feeds every 16-bit sample to the level aggregator,
 * and writes the same buffers to a WAV file while recording. BeginMonitoring opens and starts the
 * device. BeginRecording also opens a WaveFileWriter, which onDataAvailable then fills. Stop only
 * asks the device to stop; the device's RecordingStopped callback closes the file, disposes the
 * device, returns the state to Stopped and raises Stopped. _sync is shared by the caller's thread
 * and the capture callback, and guards _writer.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using NAudio.Wave;
using System;

namespace HyperSlide.Audio
{
    /// <summary>
    /// Captures from a WaveInEvent device; while recording, captured audio is written to a WAV
    /// file. Stopped is raised once the device has stopped and the file is closed.
    /// </summary>
    public class AudioRecorder : IAudioRecorder
    {
        /// <summary>
        /// Guards _writer: the capture callback writes through it and closes it, while the caller's
        /// thread opens it and reads its length.
        /// </summary>
        private readonly object _sync = new object();
        private readonly SampleAggregator _sampleAggregator = new SampleAggregator();
        private WaveInEvent _waveIn;
        private WaveFileWriter _writer;
        /// <summary>
        /// Moves from Stopped to Monitoring to Recording, then to RequestedStop, and back to
        /// Stopped once the device reports it has stopped.
        /// </summary>
        private RecordingState _recordingState = RecordingState.Stopped;

        public AudioRecorder()
        {
            // The default is 44.1 kHz, 16-bit mono; levels are read only for 16-bit formats.
            RecordingFormat = new RecordingWaveFormat(44100, 16, 1);
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler Stopped = delegate { /* noop */ };

        public double MicrophoneLevel { get; set; } = 1;

        public RecordingState RecordingState
        {
            get { return _recordingState; }
        }

        public ISampleAggregator SampleAggregator
        {
            get { return _sampleAggregator; }
        }

        public IWaveFormat RecordingFormat { get; set; }

        /// <summary>
        /// Length of the audio written to the current file; zero when no file is open.
        /// </summary>
        public TimeSpan RecordedTime
        {
            get
            {
                lock (_sync)
                {
                    if (_writer == null)
                    {
                        return TimeSpan.Zero;
                    }
                    // Bytes written divided by bytes per second; at 44100 Hz, 16-bit mono that is
                    // 88200 B/s, so 441000 bytes gives 5 seconds.
                    return TimeSpan.FromSeconds((double)_writer.Length / _writer.WaveFormat.AverageBytesPerSecond);
                }
            }
        }

        public void BeginMonitoring(int recordingDevice)
        {
            if (_recordingState != RecordingState.Stopped)
            {
                throw new InvalidOperationException("Can't begin monitoring while in state " + _recordingState);
            }

            // RecordingFormat is read here, so changing it takes effect at the next
            // BeginMonitoring.
            _waveIn = new WaveInEvent
            {
                DeviceNumber = recordingDevice,
                WaveFormat = new WaveFormat(RecordingFormat.SampleRate, RecordingFormat.BitsPerSample, RecordingFormat.Channels)
            };
            // Handlers are attached before StartRecording, so the first buffer already has a
            // handler.
            _waveIn.DataAvailable += onDataAvailable;
            _waveIn.RecordingStopped += onRecordingStopped;
            _waveIn.StartRecording();
            // Set after StartRecording, so if starting throws, the state stays Stopped.
            _recordingState = RecordingState.Monitoring;
        }

        /// <summary>
        /// Starts the default device first when it isn't monitoring yet.
        /// </summary>
        public void BeginRecording(string path)
        {
            if (_recordingState == RecordingState.Stopped)
            {
                BeginMonitoring(0);
            }
            // After the call above, only Monitoring may go on; Recording and RequestedStop throw.
            if (_recordingState != RecordingState.Monitoring)
            {
                throw new InvalidOperationException("Can't begin recording while in state " + _recordingState);
            }

            lock (_sync)
            {
                // The file takes the device's own format, so captured buffers are written to it
                // unchanged.
                _writer = new WaveFileWriter(path, _waveIn.WaveFormat);
                _recordingState = RecordingState.Recording;
            }
        }

        public void Stop()
        {
            if (_recordingState == RecordingState.Recording || _recordingState == RecordingState.Monitoring)
            {
                // Set before asking the device to stop, so a second Stop, or a Begin call, is
                // refused until the device reports it has stopped.
                _recordingState = RecordingState.RequestedStop;
                // Cleanup does not happen here; it waits for the device's RecordingStopped
                // callback.
                _waveIn.StopRecording();
            }
        }

        private void onDataAvailable(object sender, WaveInEventArgs e)
        {
            lock (_sync)
            {
                // The writer is null while only monitoring, so buffers then only feed the level.
                if (_writer != null)
                {
                    _writer.Write(e.Buffer, 0, e.BytesRecorded);
                }
            }

            // Levels are read from 16-bit samples, the format this recorder captures in.
            if (_waveIn.WaveFormat.BitsPerSample == 16)
            {
                // Two bytes per sample; index + 1 < BytesRecorded skips a trailing odd byte, e.g.
                // 5 bytes read only offsets 0 and 2.
                for (var index = 0; index + 1 < e.BytesRecorded; index += 2)
                {
                    // Dividing by 32768 maps -32768..32767 onto -1 up to just under 1.
                    _sampleAggregator.Add(BitConverter.ToInt16(e.Buffer, index) / 32768f);
                }
            }
        }

        private void onRecordingStopped(object sender, StoppedEventArgs e)
        {
            lock (_sync)
            {
                if (_writer != null)
                {
                    // Disposing completes the WAV file and closes it.
                    _writer.Dispose();
                    _writer = null;
                }
            }
            // The device is dropped, so the next BeginMonitoring builds a new one.
            _waveIn.Dispose();
            _waveIn = null;
            _recordingState = RecordingState.Stopped;
            // Raised after the state is Stopped, so a handler can start monitoring again.
            Stopped(this, EventArgs.Empty);
        }
    }
}
