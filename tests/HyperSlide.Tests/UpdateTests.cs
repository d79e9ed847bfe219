/*
 * Runs update checks against a local HTTP server on a free port, pointing the settings' VersionUrl
 * at it before each check. A parsable reply is stored as the user's latest version and compared
 * with the installed one. An unparsable reply yields no pending update, and an unreachable server
 * keeps the last stored version.
 */
using HyperSlide.Core;
using HyperSlide.Core.Services;
using Xunit;

namespace HyperSlide.Tests
{
    public class UpdateTests : LocatorTest
    {
        /// <summary>
        /// Read by the server callback on each request, so reassigning it changes the next reply.
        /// </summary>
        private string _served = "2.0.0.0";

        private void checkAt(int port)
        {
            Get<ISettingsService>().RetrieveSettings().VersionUrl = $"http://127.0.0.1:{port}/version.txt";
            Get<IUpdateService>().CheckForUpdate(Version).Wait();
        }

        [Fact]
        public void ServedVersionIsStoredAndComparedWithTheInstalledOne()
        {
            var port = FreePort();
            using (Serve(port, () => _served))
            {
                var updater = Get<IUpdateService>();
                checkAt(port);

                Assert.Equal("2.0.0.0", Get<IStoreRepository>().RetrieveUser().LatestVersion);
                Assert.True(updater.HasPendingUpdate("1.9.9.9"));
                Assert.False(updater.HasPendingUpdate("2.0.0.0"));

                _served = "no version here";
                checkAt(port);
                Assert.False(updater.HasPendingUpdate("1.0.0.0"));
            }
        }

        [Fact]
        public void UnreachableServerKeepsTheLastKnownVersion()
        {
            var user = Get<DatabaseManager>().RetrieveUser();
            user.LatestVersion = "2.0.0.0";
            Get<DatabaseManager>().UpdateUserModel(user);

            // Nothing listens on this port, so the check cannot reach a server.
            checkAt(FreePort());

            Assert.Equal("2.0.0.0", Get<IStoreRepository>().RetrieveUser().LatestVersion);
            Assert.True(Get<IUpdateService>().HasPendingUpdate(Version));
        }
    }
}
