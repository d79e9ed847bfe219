/*
 * A footer view that passes each playback button, the media-ended event and slider changes to its
 * FooterViewModel. The view holds no playback state of its own. The constructor binds the view
 * model as DataContext and then gives itself to SetView, so the view model can reach the
 * MediaElement and Slider through the IFooterView properties Player and PlaybackSlider.
 */
using System.Windows;
using System.Windows.Controls;
using SlideNinja.ViewModels;
using SlideNinja.Views.Interfaces;

namespace SlideNinja
{
    public partial class FooterContent : IFooterView
    {
        private FooterViewModel _vm;

        public FooterContent(FooterViewModel viewModel)
        {
            InitializeComponent();

            _vm = viewModel;
            this.DataContext = _vm;
            // SetView runs after InitializeComponent, so Media and timelineSlider already exist
            // when the view model receives the view.
            _vm.SetView(this);
        }

        public MediaElement Player
        {
            get { return Media; }
            set { Media = value; }
        }

        public Slider PlaybackSlider
        {
            get { return timelineSlider; }
            set { timelineSlider = value; }
        }

        private void btnRewind_Click(object sender, RoutedEventArgs e)
        {
            _vm.PlaySlower();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            _vm.PlaybackStarted();
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            _vm.PlaybackPaused();
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            _vm.PlayFaster();
        }

        private void Element_MediaEnded(object sender, RoutedEventArgs e)
        {
            _vm.PlaybackEnded();
        }

        /// <summary>
        /// This fires on every slider value change, including changes made from code. The new value
        /// is not passed on.
        /// </summary>
        private void SeekToMediaPosition(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            _vm.SliderPositionChanged();
        }
    }
}
