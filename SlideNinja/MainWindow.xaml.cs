using HyperSlide.Core.Services;
using System.Windows;

namespace SlideNinja
{
    /// <summary>
    /// The start window: shows the current screen of a new MainViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel(ServiceLocator.Current.GetInstance<ILogging>(), ServiceLocator.Current.GetInstance<IUpdateService>());
        }
    }
}
