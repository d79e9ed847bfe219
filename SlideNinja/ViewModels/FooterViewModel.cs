/*
 * Drives the audio controls in the footer for the active slide: it plays, pauses, seeks and
 * changes speed on the view's Player, and keeps the PlaybackSlider in step with it. SetView must
 * run before any member that touches _view, and SetActiveSlide supplies the slide whose audio
 * offsets are used. Slider values are relative to the slide's audio start, and Player positions
 * are absolute, so AudioOffsetInMiliSeconds is added or subtracted at each conversion. A 100 ms
 * DispatcherTimer moves the slider during playback, and _isDraggingSlider stops it from overriding
 * a position the user has chosen.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using SlideNinja.Views.Interfaces;
using System;
using System.Windows;
using System.Windows.Threading;

namespace SlideNinja.ViewModels
{
    public class FooterViewModel : BaseViewModel
    {
        #region Properties
        private const double PlaybackSpeedIncrement = 0.1;

        private MainViewModel _mainView;
        private ILogging _logger;
        /// <summary>
        /// Created and started in the constructor, and ticks every 100 ms on the dispatcher for as
        /// long as the view model exists.
        /// </summary>
        private DispatcherTimer _timer = null;
        
        private bool _tick = false;
        /// <summary>
        /// While true, Timer_Tick leaves the slider alone. SliderPositionChanged sets it when the
        /// slider is moved outside playback, and PlaybackStarted and setStartPosition clear it.
        /// </summary>
        private bool _isDraggingSlider = false;

        private IFooterView _view;
        private Slide _slide;

        private Visibility _mediaPanelVisibility;
        /// <summary>
        /// Worked out from AudioFilePath each time it is read: the panel is hidden when the active
        /// slide has no audio file.
        /// </summary>
        public Visibility MediaPanelVisibility
        {
            private set { _mediaPanelVisibility = value; NotifyPropertyChanged("MediaPanelVisibility"); }
            get {
                if (AudioFilePath == null)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }


        private Visibility _playing;
        /// <summary>
        /// PlaybackStarted sets this to Collapsed, and pausing, ending, or reading AudioFilePath
        /// without audio sets it to Visible; SliderPositionChanged seeks only while it is Visible.
        /// </summary>
        public Visibility Playing
        {
            get { return _playing; }
            set { _playing = value; NotifyPropertyChanged("Playing"); }
        }


        public Uri AudioFilePath
        {
            // The getter has a side effect: when there is no slide or no audio filename it sets
            // Playing to Visible before returning null.
            get { if (_slide == null || string.IsNullOrWhiteSpace(_slide.AudioFilename)) { Playing = System.Windows.Visibility.Visible; return null; }
                  else { return new Uri(_slide.AudioFilename); } 
            }
        }

        
        /// <summary>
        /// Length of the slide's audio segment in milliseconds: with offset 2000 and end offset
        /// 9500 this gives 7500.
        /// </summary>
        public double TotalTime
        {
            get { if (_slide == null) return 0;
                  else return _slide.AudioOffsetEndInMiliSeconds - _slide.AudioOffsetInMiliSeconds;
            }
        }


        public double PlaybackSpeed
        {
            get { return _view.Player.SpeedRatio; }
            // Setting the current value does nothing, so no change notifications are raised.
            set { if (_view.Player.SpeedRatio == value) return; onPlaybackSpeedChanged(value); }
        }
        

        public string PlaybackSpeedText
        {
            get { return String.Format("{0}x", _view.Player.SpeedRatio); }
        }


        private double _volume;
        public double Volume
        {
            get { return _volume; }
            set { _volume = value; NotifyPropertyChanged("Volume"); }
        }

        #endregion


        public FooterViewModel(ILogging logger, MainViewModel mainView)
        {
            _mainView = mainView;
            _logger = logger;
            try
            {
                _timer = new DispatcherTimer();
                _timer.Interval = TimeSpan.FromMilliseconds(100);
                _timer.Tick += new EventHandler(Timer_Tick);
                _timer.Start();
            }
            catch (Exception ex)
            {
                _logger.Error("FooterViewModel() failed.", ex);
                _mainView.ShowError();
            }
        }
        

        /// <summary>
        /// Speed and volume are reset to 1 for the new view. If the Player is already at speed 1,
        /// no speed notification is raised.
        /// </summary>
        public void SetView(IFooterView view)
        {
            try
            {
                _view = view;

                PlaybackSpeed = 1;
                Volume = 1;
            }
            catch (Exception ex)
            {
                _logger.Error("SetView() failed.", ex);
                _mainView.ShowError();
            }
        }


        public void PlayFaster()
        {
            try
            {
                // PlaySlower checks a lower bound and this method checks none, so each call adds
                // 0.1 to the Player's SpeedRatio.
                PlaybackSpeed = PlaybackSpeed + PlaybackSpeedIncrement;
            }
            catch (Exception ex)
            {
                _logger.Error("PlayFaster() failed.", ex);
                _mainView.ShowError();
            }
        }


        public void PlaySlower()
        {
            try
            {
                // The speed is only lowered while above 1: from 1.1 one call gives 1.0, and
                // further calls change nothing.
                if (PlaybackSpeed <= 1) return;
                PlaybackSpeed = PlaybackSpeed - PlaybackSpeedIncrement;
            }
            catch (Exception ex)
            {
                _logger.Error("PlaySlower() failed.", ex);
                _mainView.ShowError();
            }
        }


        public void SetActiveSlide(Slide slide)
        {
            try
            {
                // A null slide is ignored and the previous slide stays active.
                if (slide == null) return;
                _slide = slide;
                // These three properties are worked out from _slide, so they are announced again
                // whenever it changes.
                NotifyPropertyChanged("AudioFilePath");
                NotifyPropertyChanged("MediaPanelVisibility");
                NotifyPropertyChanged("TotalTime");
                setStartPosition();
            }
            catch (Exception ex)
            {
                _logger.Error("SetActiveSlide() failed.", ex);
                _mainView.ShowError();
            }
        }


        public void PlaybackStarted()
        {
            try
            {
                _isDraggingSlider = false;
                _view.Player.Play();
                Playing = System.Windows.Visibility.Collapsed;
                // Playback resumes where the slider points: with offset 2000 and slider 1500 the
                // Player is moved to 3500 ms.
                seekTo(_view.PlaybackSlider.Value + _slide.AudioOffsetInMiliSeconds);
            }
            catch (Exception ex)
            {
                _logger.Error("PlaybackStarted() failed.", ex);
                _mainView.ShowError();
            }
        }
        

        public void PlaybackPaused()
        {
            try
            {
                _view.Player.Pause();
                Playing = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                _logger.Error("PlaybackPaused() failed.", ex);
                _mainView.ShowError();
            }
        }
        

        public void PlaybackEnded()
        {
            try
            {
                _view.Player.Stop();
                Playing = System.Windows.Visibility.Visible;
                setStartPosition();
            }
            catch (Exception ex)
            {
                _logger.Error("PlaybackEnded() failed.", ex);
                _mainView.ShowError();
            }
        }
        

        public void UpdateSliderPosition()
        {
            try
            {
                // The inverse of the conversion in PlaybackStarted: Player position 3500 ms with
                // offset 2000 puts the slider at 1500.
                _view.PlaybackSlider.Value = _view.Player.Position.TotalMilliseconds - _slide.AudioOffsetInMiliSeconds;
            }
            catch (Exception ex)
            {
                _logger.Error("UpdateSliderPosition() failed.", ex);
                _mainView.ShowError();
            }
        }
        

        public void SliderPositionChanged()
        {
            try
            {
                // Reaching or passing the slider Maximum is treated as the end of playback, which
                // stops the Player and rewinds it.
                if (_view.PlaybackSlider.Value >= _view.PlaybackSlider.Maximum) { PlaybackEnded(); return; }
                if (this.Playing == System.Windows.Visibility.Visible)
                {
                    // A move made while Playing is Visible is taken as a user seek. The flag then
                    // stops Timer_Tick from overwriting the slider until PlaybackStarted clears
                    // it.
                    _isDraggingSlider = true;
                    seekTo(_view.PlaybackSlider.Value + _slide.AudioOffsetInMiliSeconds);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("SliderPositionChanged() failed.", ex);
                _mainView.ShowError();
            }
        }



        private void Timer_Tick(object sender, EventArgs e)
        {
            // Returns before the try block, so _tick is not set while a drag is in progress.
            if (_isDraggingSlider) { return; }
            try
            {
                _tick = true;
                var curPosMs = _view.Player.Position.TotalMilliseconds;
                // The slider is relative to the slide's audio start, as UpdateSliderPosition sets it.
                if (_slide != null && Math.Abs(_view.PlaybackSlider.Value - (curPosMs - _slide.AudioOffsetInMiliSeconds)) > 0)
                {
                    UpdateSliderPosition();
                }
            }
            finally
            {
                _tick = false;
            }
        }
        

        private void onPlaybackSpeedChanged(double speed)
        {
            try
            {
                _view.Player.SpeedRatio = speed;
                NotifyPropertyChanged("PlaybackSpeed");
                NotifyPropertyChanged("PlaybackSpeedText");
            }
            catch (Exception ex)
            {
                _logger.Error("onPlaybackSpeedChanged() failed.", ex);
                _mainView.ShowError();
            }
        }


        private void seekTo(double offset)
        {
            // The fractional part of the offset is dropped by the int cast, so 3500.9 ms seeks to
            // 3500 ms.
            _view.Player.Position = new TimeSpan(0, 0, 0, 0, (int)offset );
        }


        /// <summary>
        /// Rewinds the Player to the start of the slide's audio segment, and always leaves
        /// _isDraggingSlider false afterward, which also ends any drag state left by
        /// SliderPositionChanged.
        /// </summary>
        private void setStartPosition()
        {
            if (_slide == null) return;
            _isDraggingSlider = true;
            seekTo(_slide.AudioOffsetInMiliSeconds);
            _isDraggingSlider = false;
        }
    }
}
