using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    /// <summary>
    /// Manifests, policies, app queries and the operation queue, through the composition root.
    /// </summary>
    public class ManifestStoreTests : IDisposable
    {
        /// <summary>
        /// A fresh Agent per test. Unlike HubTests, no manifest is added up front.
        /// </summary>
        private readonly Agent agent = new Agent();

        public void Dispose() => agent.Dispose();

        [Fact]
        public void StoresAndDeletesAppPolicies()
        {
            var store = agent.Get<IDeploymentStore>();
            var id = Guid.Parse(Agent.App);
            Assert.Equal(0, store.AddPolicy(id, agent.Sample("SamplePolicy.json")));
            var bad = Path.Combine(agent.Root, "bad.json");
            File.WriteAllText(bad, "{ not json");
            // A file that isn't JSON is reported with 1 rather than an exception.
            Assert.Equal(1, store.AddPolicy(id, bad));

            var policy = new PolicyContext(id, agent.Get<IStateStore>(), true);
            Assert.Equal(PolicyOperations.Install, policy.Operations);
            Assert.Equal(300u, policy.SystemPromptTimeout);
            Assert.Equal("[1602]", policy.Policies.AppDeferrals.ExitCodes);

            // Every day from midnight to 23:59:59: the next window is today's.
            Assert.True(new PolicySchedule(policy).ComputeNearestExecutionTimeWindow(out var start, out var end));
            Assert.Equal(DateTime.Today, start);
            Assert.Equal(DateTime.Today.Add(new TimeSpan(23, 59, 59)), end);

            Assert.Equal(0, store.DeletePolicy(id));
            // The schedule is rebuilt from the store, so this checks that the deleted policy is
            // gone and no window can be computed.
            Assert.False(new PolicySchedule(id, agent.Get<IStateStore>()).ComputeNearestExecutionTimeWindow(out _, out _));
        }

        [Fact]
        public async Task QueuesOperationsAndListsQueuedApps()
        {
            var store = agent.Get<IDeploymentStore>();
            Assert.True(store.AddDeploymentManifestFile(agent.Sample("SampleApp.xml")));
            var queue = agent.Get<OperationQueue>();
            var states = agent.Get<IStateStore>();
            var id = Guid.Parse(Agent.App);
            // A named manual-reset event stays signalled until reset. It is reset first so
            // WaitOne(0) only sees the signal raised by this CreateOperationAsync.
            using (var sync = new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\DMSYNCEVENT"))
            {
                sync.Reset();
                var install = await queue.CreateOperationAsync(id, null, null, OperationType.Install, states, OperationFlags.None, false, false);
                Assert.NotEqual(Guid.Empty, install);
                Assert.True(sync.WaitOne(0));
            }

            // OperationType.INSTALL is refused with Guid.Empty.
            Assert.Equal(Guid.Empty, await queue.CreateOperationAsync(id, null, null, OperationType.INSTALL, states, OperationFlags.None, false, false));
            // An empty app id is refused.
            Assert.Equal(Guid.Empty, await queue.CreateOperationAsync(Guid.Empty, null, null, OperationType.Uninstall, states, OperationFlags.None, false, false));
            // Setting the last argument to true makes the same uninstall request refused.
            Assert.Equal(Guid.Empty, await queue.CreateOperationAsync(id, null, null, OperationType.Uninstall, states, OperationFlags.None, false, true));
            Assert.NotEqual(Guid.Empty, await queue.CreateOperationAsync(id, null, null, OperationType.Uninstall, states, OperationFlags.None, false, false));
            Assert.NotEqual(Guid.Empty, await queue.CreateOperationAsync(id, null, null, OperationType.DetectApp, states, OperationFlags.None, false, false));
            // The contexts are ordered by creation time before comparing, since
            // GetOperationContexts promises no order. The DetectApp request shows up as Detect.
            Assert.Equal(
                new[] { OperationType.Install, OperationType.Uninstall, OperationType.Detect },
                queue.GetOperationContexts(true).OrderBy(c => c.CreationTime).Select(c => c.OperationType).ToArray());

            // A queued app is listed; one that hides its notifications only when asked for.
            var api = agent.Get<ILanvaRenMDMApi>();
            Assert.True(api.GetApps(null, false, out var apps));
            Assert.Equal("Sample App", Assert.Single(apps).Name);
            Assert.True(api.GetApp(Agent.App, null, out var app));
            Assert.Equal(Agent.App, app.Id.Trim('{', '}'));
            // Writing InstallCount 0x80000 leaves the app out of a plain listing. Only passing
            // true as the second argument lists it.
            Assert.True(states.OpenRecord("S-1-5-18", Agent.App, false, true, out var record));
            Assert.True(record.SetValue("InstallCount", 0x80000u));
            Assert.True(api.GetApps(null, false, out apps));
            Assert.Empty(apps);
            Assert.True(api.GetApps(null, true, out apps));
            Assert.Single(apps);
            // A SID that can't be parsed makes GetApps fail.
            Assert.False(api.GetApps("not a sid", true, out _));
        }
    }
}
