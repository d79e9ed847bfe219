/*
 * Fetches the latest version string from a URL, saves it on the stored user, and later compares it
 * with the running version; StartUpdate opens the setup URL. The check and the comparison share
 * state only through the user saved by the database manager. HasPendingUpdate can therefore only
 * return true after a check has stored a version.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace HyperSlide.Infrastructure
{
    public class Updater : IUpdateService
    {
        private Settings _settings;
        private ILogging _logger;
        private DatabaseManager _dbManager;
        private UserModel _user;

        public Updater(ISettingsService settings, ILogging logger, DatabaseManager dbManager)
        {
            _settings = settings.RetrieveSettings();
            _logger = logger;
            _dbManager = dbManager;
        }

        public async Task CheckForUpdate(string installedVersion)
        {
            HttpClient client = new HttpClient();
            try
            {
                // Awaiting the request throws when it fails, including on a non-success status.
                // Such failures end in the catch, which logs them and saves nothing.
                var response = client.GetStringAsync(new Uri(_settings.VersionUrl));
                string version = await response;                    
                if (!response.IsFaulted)
                {
                    // The user is loaded once and reused by later checks on this instance.
                    if (_user == null)
                    {
                        _user = _dbManager.RetrieveUser();
                    }
                    _user.LatestVersion = version;
                    _dbManager.UpdateUserModel(_user);
                }
                else
                {
                    _logger.Info($"GetStringAsync failed. {response.Exception.Flatten().Message}");
                    _logger.Info($"Source of exception: {response.Exception.Flatten().Source}");
                }
            }
            catch(Exception e)
            {
                _logger.Info($"Failed to check for updates. {e.Message}");
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Version compares part by part. Example: latest "1.4.0" against current "1.3.9" gives
        /// true, and equal strings give false. An unparsable string such as "abc" throws
        /// FormatException, which is logged, and the method returns false.
        /// </summary>
        public bool HasPendingUpdate(string currentVersion)
        {
            bool hasUpdate = false;
            var user = _dbManager.RetrieveUser();
            if(user != null && string.IsNullOrWhiteSpace(user.LatestVersion) == false)
            {
                try
                {
                    Version latest = new Version(user.LatestVersion);
                    Version current = new Version(currentVersion);

                    if (latest > current)
                    {
                        hasUpdate = true;
                    }
                }
                catch (Exception e)
                {
                    _logger.Info($"Failed to determine latest version for string {user.LatestVersion} and current version {currentVersion}");
                    _logger.Info($"Failed to determine version. {e.Message}");
                }
            }                                       
            return hasUpdate;
        }

        /// <summary>
        /// Passes the setup URL to Process.Start as the thing to open, without arguments and
        /// without waiting.
        /// </summary>
        public void StartUpdate()
        {
            Process.Start(_settings.SetupUrl);
        }
    }
}
