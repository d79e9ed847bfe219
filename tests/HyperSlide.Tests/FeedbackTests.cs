/*
 * Tests when Feedback asks for feedback, by run count, version and submission. Each test points
 * the process-wide default proxy at a free local port, so the connection check succeeds only
 * inside Serve.
 */
using CSharpAnalytics;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System;
using System.Linq;
using System.Net;
using Xunit;

namespace HyperSlide.Tests
{
    /// <summary>
    /// The connection check goes through WebRequest.DefaultWebProxy, pointed here at this machine.
    /// </summary>
    public class FeedbackTests : LocatorTest
    {
        /// <summary>
        /// Kept so that Dispose can restore the process-wide default.
        /// </summary>
        private readonly IWebProxy _proxy = WebRequest.DefaultWebProxy;
        private readonly int _port = FreePort();

        public FeedbackTests()
        {
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _port);
        }

        /// <summary>
        /// Sets run count and version on the user that RetrieveUser returns; no save call follows
        /// here.
        /// </summary>
        private UserModel runs(int count, string version = Version)
        {
            var user = Get<DatabaseManager>().RetrieveUser();
            user.RunCount = count;
            user.AppVersion = version;
            return user;
        }

        [Fact]
        public void FeedbackIsAskedAfterMoreThanFiveRunsOfAVersionAndNotOnceSubmitted()
        {
            using (Serve(_port, () => "online"))
            {
                var feedback = Get<Feedback>();
                runs(10);
                Assert.False(feedback.shouldAskForFeedback());
                // The first check records 10 as the run count to measure from: 15 is five more and
                // not asked, 16 is six more and asked.
                Assert.Equal(10, Get<IStoreRepository>().RetrieveUser().LastFeedback.RunCount);
                runs(15);
                Assert.False(feedback.shouldAskForFeedback());
                runs(16);
                Assert.True(feedback.shouldAskForFeedback());

                feedback.SaveFeedback("Great tool");

                var hit = AutoMeasurement.Client.Hits.Last();
                // The event's action is the version, its category is Feedback, and its label is
                // today's short date joined to the text.
                Assert.Equal((Version, "Feedback", DateTime.Now.ToShortDateString() + ":Great tool"), (hit.Action, hit.Category, hit.Label));
                Assert.True(Get<IStoreRepository>().RetrieveUser().LastFeedback.Submitted);
                runs(30);
                Assert.False(feedback.shouldAskForFeedback());

                // A new version clears Submitted and measures from 30 again, so 36, six more, is
                // asked.
                runs(30, "1.1.0.0");
                Assert.False(feedback.shouldAskForFeedback());
                Assert.False(Get<IStoreRepository>().RetrieveUser().LastFeedback.Submitted);
                runs(36, "1.1.0.0");
                Assert.True(feedback.shouldAskForFeedback());
            }
        }

        [Fact]
        public void FeedbackIsNotAskedOffline()
        {
            // Nothing listens on the proxy port, so the connection check fails and 16 runs still
            // are not asked.
            runs(16);
            Assert.False(Get<Feedback>().shouldAskForFeedback());
        }

        public override void Dispose()
        {
            WebRequest.DefaultWebProxy = _proxy;
            base.Dispose();
        }
    }
}
