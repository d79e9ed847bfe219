/*
 * Records narration slide by slide into shared WAV files, then converts them to MP3 when the
 * recorder stops. Record runs on each slide change: it closes the previous slide's segment at the
 * elapsed time and either continues the running file or starts a new one. The recorder's Stopped
 * event runs the conversion on a worker thread, saves a copy of the presentation if slides
 * changed, and reports Encoding then Stopped.
 */
using HyperSlide.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HyperSlide.Core
{
    public class PresentationAudioRecorder
    {
        private const string RecordingFileExtension = "wav";
        private const string PostProcessingFileExtension = "mp3";
        /// <summary>
        /// Set once any slide's audio properties change, so the stop handler knows to save the
        /// presentation.
        /// </summary>
        private bool isPresDirty;
        /// <summary>
        /// Path of the WAV being written, reset to empty after each stop.
        /// </summary>
        private string _audioFilename;
        private Slide _slide;
        private IAudioRecorder _recorder;
        private IAudioConverter _converter;
        private IStoreRepository _repository;
        private IFileSystemService _fs;
        public PresentationAudioRecorder(IAudioRecorder recorder, IStoreRepository repository, IAudioConverter converter, IFileSystemService fileSystem)
        {
            _recorder = recorder;
            _converter = converter;
            _fs = fileSystem;
            _recorder.Stopped += OnRecorderStopped;
            _repository = repository;
        }

        public Presentation Presentation { get; set; }

        public event EventHandler<GenericEventArg<RecordingState>> StatusChanged = delegate { /* noop */ };

        public string RecordedTime
        {
            get
            {
                var time = _recorder.RecordedTime;
                // Shows only the minutes and seconds components, so 1 h 2 min 5 s displays as
                // 02:05.
                return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            }
        }

        public void Record(Presentation presentation, Slide activeSlide, Slide previousActiveSlide)
        {
            Presentation = presentation;
            _slide = activeSlide;
            // The elapsed time marks both where the previous slide ends and where this slide
            // starts.
            var endOffSet = _recorder.RecordedTime.TotalMilliseconds;
            setEndRecordingTime(previousActiveSlide, endOffSet);

            var hasrecording = !string.IsNullOrWhiteSpace(_slide.AudioFilename);
            var isRecording = _recorder.RecordingState.Equals(RecordingState.Recording);

            // The outcome depends only on whether the recorder is running: if it is, the slide
            // joins the current file at the elapsed offset; if not, a new file starts at 0. Any
            // existing AudioFilename is replaced either way.
            if (hasrecording && isRecording)
            {
                setAudioProperties(endOffSet);
            }

            if (hasrecording && !isRecording)
            {
                createAudioFile();
                setAudioProperties(0);
            }

            if (!hasrecording && isRecording)
            {
                setAudioProperties(endOffSet);
            }

            if (!hasrecording && !isRecording)
            {
                createAudioFile();
                setAudioProperties(0);
            }
        }

        public void StopRecording(Slide activeSlide)
        {
            setEndRecordingTime(activeSlide, _recorder.RecordedTime.TotalMilliseconds);
            _recorder.Stop();
        }

        private void createAudioFile()
        {
            var name = Guid.NewGuid().ToString();
            // The new file sits in the slide's folder under a fresh GUID name with the .wav
            // extension.
            _audioFilename = String.Format("{0}{1}{2}.{3}", _slide.Path, System.IO.Path.DirectorySeparatorChar, name, RecordingFileExtension);
            _recorder.BeginRecording(_audioFilename);
        }

        private void setAudioProperties(double offsetInMiliSeconds)
        {
            _slide.AudioFilename = _audioFilename;
            _slide.AudioOffsetInMiliSeconds = offsetInMiliSeconds;
            isPresDirty = true;
        }

        /// <summary>
        /// async void because it is an event handler; the save and the Stopped notification wait
        /// until the conversion task finishes.
        /// </summary>
        private async void OnRecorderStopped(object sender, EventArgs e)
        {
            StatusChanged(this, new GenericEventArg<RecordingState>(RecordingState.Encoding));
            await Task.Run(() => postProcessing());
            if (isPresDirty)
            {
                // A clone is stored, detached from the slide objects still in use.
                _repository.UpdatePresentation(Presentation.Clone());
            }
            _audioFilename = string.Empty;
            StatusChanged(this, new GenericEventArg<RecordingState>(RecordingState.Stopped));
        }

        private void postProcessing()
        {
            if (Presentation == null || Presentation.Slides == null)
            {
                return;
            }

            var converted = new HashSet<string>();
            foreach (var slide in Presentation.Slides)
            {
                // Every slide with a wav file points to its mp3; slides sharing one file refer to the
                // same name, which is converted once.
                if (!string.IsNullOrWhiteSpace(slide.AudioFilename) && slide.AudioFilename.EndsWith(RecordingFileExtension))
                {
                    var name = slide.AudioFilename;
                    // Strips the trailing wav and appends mp3, so talk.wav becomes talk.mp3; the
                    // EndsWith check makes the last wav the extension.
                    var mp3Filename = name.Remove(name.LastIndexOf(RecordingFileExtension), RecordingFileExtension.Length);
                    mp3Filename += PostProcessingFileExtension;
                    if (converted.Add(name))
                    {
                        _converter.Convert(name, mp3Filename);
                    }
                    slide.AudioFilename = mp3Filename;
                    _fs.DeleteFile(name);
                }
            }
        }

        private void setEndRecordingTime(Slide slide, double endTime)
        {
            if (slide != null)
            {
                slide.AudioOffsetEndInMiliSeconds = endTime;
            }
        }
    }
}
