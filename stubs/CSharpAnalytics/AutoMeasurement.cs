// Stand-in for the CSharpAnalytics library, an analytics service: it sends nothing. Every hit it
// is given is kept in Client.Hits, where a caller can read it; Client is usable before Start ends.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CSharpAnalytics
{
    public class MeasurementConfiguration
    {
        public MeasurementConfiguration(string accountId, string applicationName, string applicationVersion)
        {
            AccountId = accountId;
            ApplicationName = applicationName;
            ApplicationVersion = applicationVersion;
        }

        public string AccountId { get; }
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }
    }

    public class Hit
    {
        public string Type { get; set; }
        public string Action { get; set; }
        public string Category { get; set; }
        public string Label { get; set; }
        public int? Value { get; set; }
    }

    public class MeasurementClient
    {
        private readonly List<Hit> _hits = new List<Hit>();

        /// <summary>
        /// A copy of the hits kept so far, oldest first.
        /// </summary>
        public List<Hit> Hits
        {
            get { lock (_hits) { return new List<Hit>(_hits); } }
        }

        public void TrackAppView(string screenName)
        {
            add(new Hit { Type = "appview", Label = screenName });
        }

        public void TrackEvent(string action, string category, string label = null, int? value = null)
        {
            add(new Hit { Type = "event", Action = action, Category = category, Label = label, Value = value });
        }

        private void add(Hit hit)
        {
            lock (_hits)
            {
                _hits.Add(hit);
            }
        }
    }

    public static class AutoMeasurement
    {
        public static MeasurementClient Client { get; } = new MeasurementClient();

        public static Task Start(MeasurementConfiguration configuration)
        {
            return Task.FromResult(0);
        }

        public static Task End()
        {
            return Task.FromResult(0);
        }
    }
}
