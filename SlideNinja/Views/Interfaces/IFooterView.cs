using System.Windows.Controls;

namespace SlideNinja.Views.Interfaces
{
    /// <summary>
    /// The footer's player and slider, which FooterViewModel drives directly.
    /// </summary>
    public interface IFooterView
    {
        MediaElement Player { get; set; }
        Slider PlaybackSlider { get; set; }
    }
}
