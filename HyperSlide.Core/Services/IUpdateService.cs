/*
 * Checks for and starts application updates against an installed version string.
 */
using System.Threading.Tasks;

namespace HyperSlide.Core.Services
{
    public interface IUpdateService
    {
        bool HasPendingUpdate(string currentVersion);

        void StartUpdate();

        Task CheckForUpdate(string installedVersion);
    }
}
