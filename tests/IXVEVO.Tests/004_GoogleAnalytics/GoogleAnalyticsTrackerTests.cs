using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GoogleAnalytics;
using GoogleAnalytics.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IXVEVO.Tests.GoogleAnalyticsTracker
{
    public class GoogleAnalyticsTrackerTests
    {
        /// <summary>
        /// Collects the requests a tracker enqueues, built the way the service manager builds them.
        /// </summary>
        private sealed class CollectingServiceManager : IServiceManager
        {
            public readonly List<IGA4Request> Requests = new List<IGA4Request>();

            public void EnqueueHit(IEvent hitEvent, IDictionary<string, string> @params) => Requests.Add(new GA4Request(this, hitEvent, @params));

            public void EnqueueHit(IGA4Request hit) => Requests.Add(hit);

            public void QueueEvent(IGA4Request hit) => Requests.Add(hit);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public async Task TrackerBuildsAHitAndTheClientPostsItToTheEndpoint()
        {
            var manager = new CollectingServiceManager();
            var tracker = new SimpleTracker("G-TEST", manager) { ClientId = "cid-1", AppName = "app", AppVersion = "1.0" };
            tracker.Send(EventBuilder.CreateCustomEvent("Launch", "Start", "label-1", 5).Build("evt-1"), null);
            var request = Assert.Single(manager.Requests);

            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/mp/");
            listener.Start();
            var contextTask = listener.GetContextAsync();

            using var client = new BasicHttpClient(new HttpClientSettings { MeasurementId = "G-TEST", AppSecret = "secret", UserAgent = "test-agent/1.0" });
            var postTask = client.PostAsync("http://127.0.0.1:" + port + "/mp/collect", request);

            var context = await contextTask;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = await reader.ReadToEndAsync();
            }
            context.Response.StatusCode = 204;
            context.Response.Close();
            using var response = await postTask;

            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("G-TEST", context.Request.QueryString["measurement_id"]);
            Assert.Equal("secret", context.Request.QueryString["api_secret"]);
            Assert.Contains("test-agent/1.0", context.Request.UserAgent);

            var json = JObject.Parse(body);
            Assert.Equal("cid-1", (string)json["client_id"]);
            var hit = (JObject)Assert.Single((JArray)json["events"]);
            Assert.Equal("event_Launch", (string)hit["name"]);
            Assert.Equal("Start", (string)hit["params"]["action"]);
            Assert.Equal("label-1", (string)hit["params"]["label"]);
            Assert.Equal("evt-1", (string)hit["params"]["event_id"]);
        }

        [Fact]
        public void TrackerSendsNothingWhenSampledOutOrWithoutPropertyId()
        {
            var manager = new CollectingServiceManager();
            new SimpleTracker("G-TEST", manager) { ClientId = "c", SampleRate = 0 }.Send(EventBuilder.CreateScreenView("Home").Build("e1"), null);
            new SimpleTracker("", manager) { ClientId = "c" }.Send(EventBuilder.CreateScreenView("Home").Build("e2"), null);
            Assert.Empty(manager.Requests);
        }

        [Fact]
        public void RequestRefusesTheTwentyFirstEvent()
        {
            var request = new GA4Request(new CollectingServiceManager(), EventBuilder.CreateScreenView("Home").Build("e0"), new Dictionary<string, string> { { "cid", "c" } });
            for (var i = 1; i < 20; i++)
            {
                Assert.True(request.AddEvent(EventBuilder.CreateScreenView("Home").Build("e" + i), new Dictionary<string, string>()));
            }

            Assert.False(request.AddEvent(EventBuilder.CreateScreenView("Home").Build("e20"), new Dictionary<string, string>()));
            Assert.Equal(20, request.Events.Count);
            Assert.Equal("c", request.ClientId);
        }
    }
}
