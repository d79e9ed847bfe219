/*
 * Builds the application settings on first use and caches them on this instance. They hold the
 * store file name, a store folder under the user's local application data, and the version and
 * setup URLs from the app config.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Configuration;
using System.IO;

namespace HyperSlide.Infrastructure
{
    public class SettingsService : ISettingsService
    {
        private const string ConfigVersionUrl = "VersionUrl";
        private const string ConfigDebugVersionUrl = "DebugVersionUrl";
        private const string ConfigSetupUrl = "SetupUrl";
        private const string StoreFolderName = "Eldafen\\SlideNinja";

        private Settings _settings;

        /// <summary>
        /// Later calls return the same Settings object, so changes made to it by one consumer are
        /// seen by all others.
        /// </summary>
        public Settings RetrieveSettings()
        {
            if (_settings != null)
            {
                return _settings;
            }
            _settings = new Settings();
            _settings.StoreFilename = "LocalStoreFilename.json";
            var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _settings.StoreFolder = Path.Combine(path, StoreFolderName);
            // A key missing from appSettings leaves its URL null.
            _settings.VersionUrl = ConfigurationManager.AppSettings[ConfigVersionUrl];
            _settings.SetupUrl = ConfigurationManager.AppSettings[ConfigSetupUrl];
            return _settings;
        }
    }
}
