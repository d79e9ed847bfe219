/*
 * Locations and paths; imported presentations go under StoreFolder, one folder per Id.
 */
namespace HyperSlide.Core
{
    public class Settings
    {
        public string StoreFolder { get; set; }

        public string StoreFilename { get; set; }

        public string VersionUrl { get; set; }

        public string SetupUrl { get; set; }
    }
}
