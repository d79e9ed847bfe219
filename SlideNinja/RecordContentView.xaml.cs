/*
 * Shows the recording screen. It builds a ContentViewModel from an audio recorder, database
 * manager and logger taken from the service locator, the presentation in App.Presentation, and a
 * footer view model. The back, record and stop buttons forward directly to that view model. When
 * the carousel loads, it scrolls to its first item.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using SlideNinja.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace SlideNinja
{
    /// <summary>
    /// Interaction logic for RecordContentView.xaml
    /// </summary>
    public partial class RecordContentView : UserControl
    {

        private ContentViewModel _vm;

        public RecordContentView(MainViewModel mainView)
        {
            InitializeComponent();

            ILogging logging = ServiceLocator.Current.GetInstance<ILogging>();
            // This single FooterViewModel goes both to the content view model and to the
            // FooterContent control, so both share one footer state.
            var footerViewModel = new FooterViewModel(logging, mainView);

            // Init view model
            _vm = new ContentViewModel(
                ServiceLocator.Current.GetInstance<HyperSlide.Core.PresentationAudioRecorder>(),
                App.Presentation,
                footerViewModel,
                ServiceLocator.Current.GetInstance<DatabaseManager>(),
                logging,
                mainView
            );

            DataContext = _vm;
            // FooterContent is a named element from the XAML, so this must come after
            // InitializeComponent.
            this.FooterContent.Content = new FooterContent(footerViewModel);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            _vm.BackButtonClicked();
        }

        private void Button_Click_Record(object sender, RoutedEventArgs e)
        {
            _vm.BeginRecording();
        }

        private void Button_Click_Stop(object sender, RoutedEventArgs e)
        {
            _vm.StopRecording();
        }

        private void slideCarousel_Loaded(object sender, RoutedEventArgs e)
        {
            // This expects the carousel to hold at least one item by the time Loaded fires.
            slideCarousel.BringDataItemIntoView(slideCarousel.Items[0]);
        }

        private void slideCarousel_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
        }
    }
}
