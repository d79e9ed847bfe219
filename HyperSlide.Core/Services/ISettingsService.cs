/*
 * Supplies application settings, which importers read once at construction.
 */
namespace HyperSlide.Core.Services
{
    public interface ISettingsService
    {
        Settings RetrieveSettings();
    }
}
