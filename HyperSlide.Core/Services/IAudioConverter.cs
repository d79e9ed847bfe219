/*
 * Converts the audio file at one path into a new file at another.
 */
namespace HyperSlide.Core.Services
{
    public interface IAudioConverter
    {
        void Convert(string oldFileName, string newFileName);
    }
}
