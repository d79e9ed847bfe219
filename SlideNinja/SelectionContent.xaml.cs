/*
 * Shows the presentation picker. It creates a SelectionViewModel from a store repository, database
 * manager, logger and file system service taken from the service locator, plus the main view
 * model. Import opens a file dialog whose extension and filter come from the view model, then
 * passes the chosen path to it. A presentation button passes its Tag to the view model.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using Microsoft.Win32;
using SlideNinja.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using SlideNinja.Views.Interfaces;

namespace SlideNinja
{
    /// <summary>
    /// Interaction logic for SelectionContent.xaml
    /// </summary>
    public partial class SelectionContent : UserControl, IViewModel
    {
        SelectionViewModel _vm;

        public SelectionContent(MainViewModel mainView)
        {
            _vm = new SelectionViewModel(
                ServiceLocator.Current.GetInstance<IStoreRepository>(),
                ServiceLocator.Current.GetInstance<DatabaseManager>(),
                ServiceLocator.Current.GetInstance<ILogging>(),
                mainView,
                ServiceLocator.Current.GetInstance<IFileSystemService>()
            );
            // DataContext is set before InitializeComponent, so the XAML bindings find the view
            // model as soon as the controls are created.
            DataContext = _vm;
            InitializeComponent();

            App.Tracker.NewScreen(HyperSlide.Core.Views.SelectionContentView);
        }

        private async void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            // The database is initialized before the dialog opens, so this happens even if the
            // user then cancels.
            _vm.InitializeDatabase();

            // Show demo file dialog box
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = _vm.DefaultExtension;
            dlg.Filter = _vm.FileFilter;
            var result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true, meaning a file was chosen
            // and confirmed, leads to an import; false or null does nothing.
            if (result == true)
            {
                await _vm.ImportPresentation(dlg.FileName);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button carries its Presentation in its Tag.
            var presentation = (sender as Button).Tag as Presentation;
            _vm.PresentationSelected(presentation);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            _vm.BackButtonClicked();
        }

        public void Refresh()
        {

        }
    }
}
