/*
 * Offers the available update: the update button starts it through IUpdateService, the later
 * button moves MainViewModel on to the folder screen, and building the view reports the screen to
 * the tracker.
 */
using HyperSlide.Core.Services;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SlideNinja
{
    /// <summary>
    /// Shown at start when a newer version is available: update now, or go on to the folders.
    /// </summary>
    public partial class UpdateView : UserControl
    {
        private MainViewModel _mainView;

        public UpdateView(MainViewModel mainView)
        {
            InitializeComponent();
            _mainView = mainView;

            App.Tracker.NewScreen(HyperSlide.Core.Views.UpdateView);
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ServiceLocator.Current.GetInstance<IUpdateService>().StartUpdate();
            }
            catch (Exception ex)
            {
                // A failed start is logged and MainViewModel shows its error screen, so the
                // exception does not leave the click handler.
                ServiceLocator.Current.GetInstance<ILogging>().Error("StartUpdate() failed.", ex);
                _mainView.ShowError();
            }
        }

        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            _mainView.GoToFolderView();
        }
    }
}
