// Stand-in for NAudio.WinMM's WaveInEvent, the capture device, on machines without one. From
// StartRecording until StopRecording it hands out buffers of a generated 440 Hz tone in its PCM
// WaveFormat, in real time, then raises RecordingStopped.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveInEvent : IDisposable
    {
        private const int BufferMilliseconds = 100;
        private volatile bool _stopRequested;
        private Thread _thread;

        public int DeviceNumber { get; set; }

        public WaveFormat WaveFormat { get; set; } = new WaveFormat(8000, 16, 1);

        public event EventHandler<WaveInEventArgs> DataAvailable;

        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public void StartRecording()
        {
            if (_thread != null)
            {
                throw new InvalidOperationException("Already recording");
            }
            _stopRequested = false;
            _thread = new Thread(capture) { IsBackground = true };
            _thread.Start();
        }

        public void StopRecording()
        {
            _stopRequested = true;
        }

        public void Dispose()
        {
            StopRecording();
        }

        private void capture()
        {
            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (!_stopRequested)
            {
                Thread.Sleep(BufferMilliseconds);
                // As many frames as the time since the start calls for, so the stream keeps pace
                // with the clock.
                var due = clock.ElapsedMilliseconds * WaveFormat.SampleRate / 1000;
                var buffer = new byte[(due - frames) * WaveFormat.BlockAlign];
                var bytesPerSample = WaveFormat.BitsPerSample / 8;
                for (var offset = 0; offset < buffer.Length; offset += WaveFormat.BlockAlign, frames++)
                {
                    // A quarter of full scale; 8-bit PCM is unsigned, wider PCM signed little-endian.
                    var sample = (long)(Math.Sin(2 * Math.PI * 440 * frames / WaveFormat.SampleRate) * (1L << (WaveFormat.BitsPerSample - 1)) / 4);
                    if (bytesPerSample == 1)
                    {
                        sample += 128;
                    }
                    for (var index = 0; index < WaveFormat.Channels * bytesPerSample; index++)
                    {
                        buffer[offset + index] = (byte)(sample >> (8 * (index % bytesPerSample)));
                    }
                }
                DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, buffer.Length));
            }
            _thread = null;
            RecordingStopped?.Invoke(this, new StoppedEventArgs());
        }
    }
}
