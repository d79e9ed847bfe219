/*
 * Drives narration recording end to end through the service locator. One test records two slides
 * in a row. It checks that the recorder reports Encoding and then Stopped, leaves one MP3 in the
 * presentation's store folder with chained millisecond offsets, and persists those fields. The
 * other two tests exercise the converter and the bare recorder directly, waiting on event-set
 * signals because stopping completes asynchronously.
 */
using HyperSlide.Audio;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace HyperSlide.Tests
{
    public class RecordingTests : LocatorTest
    {
        [Fact]
        public void NarrationAcrossTwoSlidesEndsInOneMp3()
        {
            var db = Get<DatabaseManager>();
            db.ImportPresentation(MakePptx(3));
            var presentation = db.RetrievePresentations().Single();
            var first = presentation.Slides[0];
            var second = presentation.Slides[1];
            var recorder = Get<PresentationAudioRecorder>();
            var states = new List<RecordingState>();
            // Set from the StatusChanged handler once Stopped arrives, so the test can block until
            // encoding has finished.
            var stopped = new ManualResetEventSlim();
            recorder.StatusChanged += (sender, e) =>
            {
                states.Add(e.Value);
                if (e.Value == RecordingState.Stopped)
                {
                    stopped.Set();
                }
            };

            // The first slide has no previous slide, and the second call passes the first as
            // previous. The offset checks below show that this is how one slide's end becomes the
            // next slide's start.
            recorder.Record(presentation, first, null);
            // Each pause gives its slide a non-zero span, which the end-offset assertions need.
            Thread.Sleep(600);
            recorder.Record(presentation, second, first);
            Thread.Sleep(600);
            recorder.StopRecording(second);

            Assert.True(stopped.Wait(TimeSpan.FromSeconds(30)));
            // The exact match allows only two events: Encoding, then Stopped, with no Recording
            // status reported.
            Assert.Equal("Encoding Stopped", string.Join(" ", states));
            var folder = Path.Combine(StoreFolder, presentation.Id);
            Assert.Equal(first.AudioFilename, second.AudioFilename);
            Assert.Equal(folder, Path.GetDirectoryName(first.AudioFilename));
            Assert.EndsWith(".mp3", first.AudioFilename);
            // Leading zero bytes are skipped and the first remaining byte must be 0xFF; the next
            // check shows the intermediate wave was removed.
            Assert.Equal(0xFF, File.ReadAllBytes(first.AudioFilename).SkipWhile(b => b == 0).First());
            Assert.Empty(Directory.GetFiles(folder, "*.wav"));
            Assert.Equal(0, first.AudioOffsetInMiliSeconds);
            Assert.True(first.AudioOffsetEndInMiliSeconds > 0);
            Assert.Equal(first.AudioOffsetEndInMiliSeconds, second.AudioOffsetInMiliSeconds);
            Assert.True(second.AudioOffsetEndInMiliSeconds > second.AudioOffsetInMiliSeconds);

            var stored = db.RetrievePresentations().Single().Slides;
            // The unrecorded third slide keeps an empty filename, while the first two share the
            // single file.
            Assert.Equal(new[] { first.AudioFilename, first.AudioFilename, "" }, stored.Select(s => s.AudioFilename).ToArray());
            Assert.Equal(second.AudioOffsetEndInMiliSeconds, stored[1].AudioOffsetEndInMiliSeconds);
        }

        [Fact]
        public void ConverterThrowsOnAFailedEncodeAndKeepsTheWave()
        {
            var converter = Get<IAudioConverter>();
            var wav = Path.Combine(Home, "take.wav");

            File.WriteAllText(wav, "not audio");
            // The text cannot be encoded and the output folder does not exist. The failure must
            // surface as ApplicationException and leave the source wave in place.
            Assert.Throws<ApplicationException>(() => converter.Convert(wav, Path.Combine(Home, "gone", "take.mp3")));
            Assert.True(File.Exists(wav));
        }

        [Fact]
        public void RecorderStartsItsDeviceForRecordingAndRefusesToMonitorWhileRecording()
        {
            var recorder = new AudioRecorder();
            var stopped = new ManualResetEventSlim();
            recorder.Stopped += (sender, e) => stopped.Set();
            var wav = Path.Combine(Home, "take.wav");

            recorder.BeginRecording(wav);
            Assert.Equal(RecordingState.Recording, recorder.RecordingState);
            Assert.Throws<InvalidOperationException>(() => recorder.BeginMonitoring(0));
            Thread.Sleep(300);
            // Read before Stop, because once stopped the recorder reports TimeSpan.Zero.
            var recorded = recorder.RecordedTime;
            recorder.Stop();

            Assert.True(stopped.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(RecordingState.Stopped, recorder.RecordingState);
            Assert.Equal(TimeSpan.Zero, recorder.RecordedTime);
            Assert.True(recorded > TimeSpan.Zero);
            Assert.True(new FileInfo(wav).Length > 44);
        }
    }
}
