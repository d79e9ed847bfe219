/*
 * Hosts the folder screen and passes its UI events to a FolderContentViewModel. That view model is
 * built from the main view model plus a database manager and logger from the service locator.
 * Clicks for adding a folder, choosing a folder and sending feedback, and outside Refresh calls,
 * each go straight to the view model.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using SlideNinja.ViewModels;
using SlideNinja.Views.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace SlideNinja
{
    /// <summary>
    /// Interaction logic for FolderContentView.xaml
    /// </summary>
    public partial class FolderContentView : UserControl, IViewModel
    {
        private FolderContentViewModel _vm;

        public FolderContentView(MainViewModel mainView)
        {
            InitializeComponent();
            this._vm = new FolderContentViewModel(mainView, ServiceLocator.Current.GetInstance<DatabaseManager>(), ServiceLocator.Current.GetInstance<ILogging>());
            DataContext = _vm;

            // App.Tracker must already exist; the App constructor resolves it before any view is
            // built.
            App.Tracker.NewScreen(HyperSlide.Core.Views.FolderContentView);
        }

        private async void Add_ButtonClicked(object sender, RoutedEventArgs e)
        {
            await _vm.AddFolderAsync();
        }

        private void FolderButton_AddButtonClick(object sender, RoutedEventArgs e)
        {
            // Plays the CloseAll storyboard first, then hands the chosen container to the view
            // model.
            var closeall = (Storyboard)FindResource("CloseAll");
            this.BeginStoryboard(closeall);

            // The clicked FolderButton carries its ContainerModel in its Tag.
            var container = (sender as FolderButton).Tag as ContainerModel;
            _vm.ContainerSelected(container);
        }

        /// <summary>
        /// Because this is async void, callers cannot await the refresh or catch its exceptions.
        /// </summary>
        public async void Refresh()
        {
            await _vm.Refresh();
        }

        private async void btnSendFeedback_Click(object sender, RoutedEventArgs e)
        {
            await _vm.SubmitFeedback();
        }
    }
}
