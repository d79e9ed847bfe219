/*
 * Feedback window state: starting run count, app version, and submission flag.
 */
namespace HyperSlide.Core
{
    public class FeedbackModel
    {
        public int RunCount { get; set; }
        public string AppVersion { get; set; }
        public bool Submitted { get; set; }
    }
}
