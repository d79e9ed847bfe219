/*
 * Sends a feedback record with run count and version, and reads the last one back.
 */
namespace HyperSlide.Core.Services
{
    public interface IFeedback
    {
        void SendFeedback(FeedbackModel model, int runCount, string appVersion);

        FeedbackModel RetrieveFeedback();
    }
}
