using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.Api;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Hub;
using EvteTo.Hub.SfdAgent.WS1;
using Google.Protobuf;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    /// <summary>
    /// The plug-in start, the settings handshake and status reporting to the hub stand-in.
    /// </summary>
    public class HubTests : IDisposable
    {
        /// <summary>
        /// Each test builds its own Agent and disposes it, so no store, queue or folder state
        /// carries over between tests.
        /// </summary>
        private readonly Agent agent = new Agent();

        public HubTests()
        {
            // Hub notifications are turned on and the sample app is added before every test. The
            // reporting tests look up "Sample App", so they need this manifest.
            agent.EnableHubFeature("HubV1Notifications");
            Assert.True(agent.Get<IDeploymentStore>().AddDeploymentManifestFile(agent.Sample("SampleApp.xml")));
        }

        public void Dispose() => agent.Dispose();

        [Fact]
        public async Task StartsOnThePluginsClientAndStoresTheAnsweredSettings()
        {
            var hub = agent.Get<SfdHubClient>();
            // The hub client must reuse the plug-in's client object, not a second one.
            Assert.Same(agent.Get<ISfdHubClientPlugin>().Client, hub.Client);
            Assert.Equal(HostConnectionState.Connected, (await hub.StartAsync()).ConnectionState);

            // On connecting, the agent asked the host for settings; the request is pending.
            var settings = agent.Get<Settings>();
            Assert.True(settings.GetValue("HubSettingsRequestId", out string requestId));
            Assert.Contains(requestId, File.ReadAllText(Path.Combine(agent.HubFolder, "settings-requests.log")));

            var utils = agent.Get<IDeploymentUtils>();
            // The settings call takes a string, so the answer is a protobuf message encoded as
            // base64.
            string Response(string id) => Convert.ToBase64String(new ClientSettingsResponse { RequestId = id, Protocol = IpcProtocol.Http }.ToByteArray());
            // An answer whose request id is not the pending one is refused with -1.
            Assert.Equal(-1, await utils.SetHubClientSettingsAsync(Response("another request")));
            Assert.Equal(0, await utils.SetHubClientSettingsAsync(Response(requestId)));
            Assert.True(settings.GetValue("Hub.Client.Settings", out byte[] stored));
            Assert.Equal(IpcProtocol.Http, ClientSettings.Parser.ParseFrom(stored).Protocol);
            // After the first answer the request is no longer pending. Sending the same answer
            // again is refused.
            Assert.Equal(-1, await utils.SetHubClientSettingsAsync(Response(requestId)));
        }

        [Fact]
        public async Task ReportsAppsAndOperationsForInstallOnly()
        {
            var id = Guid.Parse(Agent.App);
            var states = agent.Get<IStateStore>();
            var center = agent.Get<WS1NotificationCenter>();
            var cache = agent.Get<DataCache>();
            using (var install = new OperationContext(id, OperationType.Install, states))
            using (var detect = new OperationContext(id, OperationType.Detect, states))
            {
                // Only Install operations are reported. A Detect context returns false, and so
                // does a DownloadFailed event on the install.
                Assert.True(await center.NotifyWs1EventAsync(install, ExecutionPlanEventId.ContextLoaded, id));
                Assert.False(await center.NotifyWs1EventAsync(detect, ExecutionPlanEventId.ContextLoaded, id));
                Assert.False(await center.NotifyWs1EventAsync(install, ExecutionPlanEventId.DownloadFailed, id));
                Assert.Contains("Sample App", await cache.GetCacheTableDataAsync("Apps", id.AsString()));
                Assert.Contains(Agent.App, await cache.GetCacheTableDataAsync("AppOperations", install.OperationId.AsString()));
                // The detect operation never reaches the AppOperations table.
                Assert.DoesNotContain(detect.OperationId.AsString(), await cache.GetCacheTableDataAsync("AppOperations", "*"));

                // Download progress goes out as an "AppDownload" event.
                var progress = new ItemStatusInfo { Download = new ItemStatusInfo.DownloadInfo { ContentId = Guid.Parse(Agent.Content), BytesTransferred = 64, BytesTotal = 150 } };
                // 64 of 150 bytes transferred. The event JSON carries the count as a string, "64".
                Assert.True(await center.NotifyWs1EventAsync(install, ExecutionPlanEventId.DeploymentDownloadProgress, id, progress));
                // Single fails on two matching lines, so one progress call must publish exactly
                // one AppDownload event.
                var published = File.ReadAllLines(Path.Combine(agent.HubFolder, "events.log")).Single(l => l.Contains(" AppDownload "));
                Assert.Contains("\"bytesTransferred\": \"64\"", published);
            }
        }

        [Fact]
        public async Task SyncsOperationsLeftPending()
        {
            var id = Guid.Parse(Agent.App);
            var queue = agent.Get<OperationQueue>();
            var states = agent.Get<IStateStore>();
            // The pending-sync flag marks this finished operation as not yet sent to the hub.
            using (var context = new OperationContext(id, OperationType.Install, states, OperationFlags.SyncAppOperationPending))
            {
                context.ExecutionState = ExecutionPlanState.Complete;
                context.Save();
                // LastOperationId links the app record to the operation, which lets the sync find
                // it.
                Assert.True(states.OpenRecord("S-1-5-18", Agent.App, false, out var app));
                Assert.True(app.SetValue("LastOperationId", context.OperationId));
            }

            Assert.True(await agent.Get<HubUtility>().SyncDirtyAppsAsync(queue));
            Assert.Contains(Agent.App, await agent.Get<DataCache>().GetCacheTableDataAsync("AppOperations", "*"));
            // After the sync the operation is in the hub cache and no longer in the queue.
            Assert.Empty(queue.GetOperationContexts(true));
        }
    }
}
