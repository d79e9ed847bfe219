namespace SlideNinja.Views.Interfaces
{
    /// <summary>
    /// A screen that reloads its data when MainViewModel.GoBack shows it again.
    /// </summary>
    public interface IViewModel
    {
        void Refresh();
    }
}
