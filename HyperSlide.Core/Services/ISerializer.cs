/*
 * Converts objects to and from strings.
 */
namespace HyperSlide.Core.Services
{
    public interface ISerializer
    {
        string Serialize<T>(object value);
        T Deserialize<T>(string value);
    }
}
