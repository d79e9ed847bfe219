/*
 * Checks that IAnalytics reports a screen by its Views name and an event by the names of its
 * action and category, with the count as its value.
 */
using CSharpAnalytics;
using HyperSlide.Core;
using HyperSlide.Core.Services;
using System.Linq;
using Xunit;

namespace HyperSlide.Tests
{
    public class AnalyticsTests : LocatorTest
    {
        [Fact]
        public void ScreensAndCountsAreReportedByTheirNames()
        {
            var analytics = Get<IAnalytics>();
            analytics.StartTrack();
            analytics.NewScreen(Views.SelectionContentView);
            analytics.TrackEvent(EventAction.Count, EventCategory.Folder, 3);

            // AutoMeasurement.Client is static and keeps hits across tests, so only the last two,
            // from this test, are read.
            var hits = AutoMeasurement.Client.Hits.Skip(AutoMeasurement.Client.Hits.Count - 2).ToList();
            Assert.Equal("SelectionContentView", hits[0].Label);
            Assert.Equal(("Count", "Folder", null, 3), (hits[1].Action, hits[1].Category, hits[1].Label, hits[1].Value));
        }
    }
}
