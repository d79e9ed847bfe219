/*
 * Drives the recording screen. Slides sorted by Order are bound as a collection. Setting
 * ActiveSlide updates the app-wide active slide and the footer, and while recording it tells the
 * PresentationAudioRecorder to move from the previous slide to the new one. BeginRecording and
 * StopRecording toggle _isRecording and a half-second timer that refreshes RecordedTime. The
 * recorder's status changes are marshalled to the UI dispatcher, and BackButtonClicked stops
 * recording, detaches from the recorder, saves the presentation and goes back.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace SlideNinja.ViewModels
{
    /// <summary>
    /// The recording screen: the presentation's slides in order, the active slide with its notes,
    /// and narration recorded across the slides as the active slide changes.
    /// </summary>
    public class ContentViewModel : BaseViewModel
    {
        private readonly PresentationAudioRecorder _recorder;
        private readonly Presentation _presentation;
        private readonly FooterViewModel _footer;
        private readonly DatabaseManager _dbManager;
        private readonly ILogging _logger;
        private readonly MainViewModel _mainView;
        /// <summary>
        /// Each tick only raises PropertyChanged for RecordedTime, so the bound time refreshes
        /// twice a second while the timer runs.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        private Slide _activeSlide;
        private bool _isRecording;
        /// <summary>
        /// Set by BeginRecording and by the dispatched action in onStatusChanged.
        /// </summary>
        private RecordingState _status = RecordingState.Stopped;

        public ContentViewModel(PresentationAudioRecorder recorder, Presentation presentation, FooterViewModel footer,
                                DatabaseManager dbManager, ILogging logger, MainViewModel mainView)
        {
            _recorder = recorder;
            _presentation = presentation;
            _footer = footer;
            _dbManager = dbManager;
            _logger = logger;
            _mainView = mainView;

            // A sorted copy; the Slide objects are shared with the presentation, but the list
            // itself is not.
            Slides = new ObservableCollection<Slide>(presentation.Slides.OrderBy(slide => slide.Order));
            _mainView.Title = presentation.Title;
            // Removed again in BackButtonClicked.
            _recorder.StatusChanged += onStatusChanged;
            _timer.Tick += (sender, e) => NotifyPropertyChanged("RecordedTime");
            // The first slide becomes active once the view has handed the footer its player.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => ActiveSlide = Slides.FirstOrDefault()));
        }

        public ObservableCollection<Slide> Slides { get; private set; }

        public Slide ActiveSlide
        {
            get { return _activeSlide; }
            set
            {
                try
                {
                    // Null is ignored, and so is selecting the slide that is already active, so an
                    // unchanged selection never calls Record.
                    if (value == null || value == _activeSlide)
                    {
                        return;
                    }

                    // Kept because Record needs the slide that the narration is leaving.
                    var previous = _activeSlide;
                    _activeSlide = value;
                    App.ActiveSlide = value;
                    _footer.SetActiveSlide(value);
                    // While recording, the new slide starts where the previous one ends.
                    if (_isRecording)
                    {
                        _recorder.Record(_presentation, value, previous);
                    }
                    // Notes reads through _activeSlide, so it changes with it.
                    NotifyPropertyChanged("ActiveSlide");
                    NotifyPropertyChanged("Notes");
                }
                catch (Exception ex)
                {
                    // By this point _activeSlide may already be the new slide.
                    _logger.Error("ActiveSlide failed.", ex);
                    _mainView.ShowError();
                }
            }
        }

        /// <summary>
        /// The active slide's notes; an edit marks the slide Modified, so it is saved on going back.
        /// </summary>
        public string Notes
        {
            get { return _activeSlide?.Notes; }
            set
            {
                if (_activeSlide == null)
                {
                    return;
                }
                _activeSlide.Notes = value;
                // This marks the slide to be saved with the presentation by UpdatePresentation in
                // BackButtonClicked.
                _activeSlide.State = DataState.Modified;
                NotifyPropertyChanged("Notes");
            }
        }

        public RecordingState Status
        {
            get { return _status; }
            private set { _status = value; NotifyPropertyChanged("Status"); }
        }

        public string RecordedTime
        {
            get { return _recorder.RecordedTime; }
        }

        public void BeginRecording()
        {
            try
            {
                // No previous slide is passed: recording starts on the active slide, with no
                // earlier slide to end.
                _recorder.Record(_presentation, _activeSlide, null);
                // Set only after Record returns, so a failed start leaves later slide changes
                // unrecorded.
                _isRecording = true;
                Status = RecordingState.Recording;
                _timer.Start();
            }
            catch (Exception ex)
            {
                _logger.Error("BeginRecording() failed.", ex);
                _mainView.ShowError();
            }
        }

        public void StopRecording()
        {
            try
            {
                // Stopping when not recording would end the active slide at zero.
                if (!_isRecording)
                {
                    return;
                }
                // Cleared before the recorder call, so even if stopping throws, later slide
                // changes do not record.
                _isRecording = false;
                _timer.Stop();
                // Status stays Recording until the recorder raises StatusChanged.
                _recorder.StopRecording(_activeSlide);
            }
            catch (Exception ex)
            {
                _logger.Error("StopRecording() failed.", ex);
                _mainView.ShowError();
            }
        }

        public void BackButtonClicked()
        {
            try
            {
                // Returns at once when nothing is recording; the handler is then removed so later
                // status changes no longer reach this screen.
                StopRecording();
                _recorder.StatusChanged -= onStatusChanged;
                // Saves the presentation, including notes edits marked Modified.
                _dbManager.UpdatePresentation(_presentation);
                _mainView.GoBack();
            }
            catch (Exception ex)
            {
                _logger.Error("BackButtonClicked() failed.", ex);
                _mainView.ShowError();
            }
        }

        /// <summary>
        /// Raised off the UI thread; once stopped, the footer is handed the active slide again so
        /// it plays the new MP3.
        /// </summary>
        private void onStatusChanged(object sender, GenericEventArg<RecordingState> e)
        {
            // Status and the footer are bound UI state, so the change is queued onto the UI
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Status = e.Value;
                // A final refresh, because StopRecording has already stopped the timer.
                NotifyPropertyChanged("RecordedTime");
                if (e.Value == RecordingState.Stopped)
                {
                    _footer.SetActiveSlide(_activeSlide);
                }
            }));
        }
    }
}
