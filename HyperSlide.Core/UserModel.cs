/*
 * The app user: run count, installed and latest versions, and the last feedback window.
 */
namespace HyperSlide.Core
{
    public class UserModel
    {
        public string Id { get; set; }
        public int RunCount { get; set; }
        public string AppVersion { get; set; }
        public FeedbackModel LastFeedback { get; set; }
        public string LatestVersion { get; set; }
    }
}
