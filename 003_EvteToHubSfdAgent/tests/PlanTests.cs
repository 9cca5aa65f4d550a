using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;
using Microsoft.Win32.SafeHandles;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    /// <summary>
    /// Rules, plans run by the deployment manager, reference counts and process execution.
    /// </summary>
    public class PlanTests : IDisposable
    {
        /// <summary>
        /// A fresh Agent per test. Each plan test adds its own manifests.
        /// </summary>
        private readonly Agent agent = new Agent();

        public void Dispose() => agent.Dispose();

        [Fact]
        public void EvaluatesManifestRules()
        {
            var rules = agent.Get<IRuleEvaluator>();
            Assert.True(agent.Get<ISys>().GetSystemProperties(out var properties));
            // The properties are delegates, read when a rule is evaluated. Overriding them keeps
            // the results independent of the machine.
            properties["Channel"] = () => "beta";
            properties["Build"] = () => 12;
            properties["AppVersion"] = () => "9.5.1";
            properties["Channels"] = () => new[] { "stable", "beta" };
            bool Evaluate(string rule)
            {
                Assert.True(rules.EvaluateRule(rule, properties, out var result), rule);
                return result;
            }

            Assert.True(Evaluate("Channel = \"beta\" AND Build > 9"));
            Assert.False(Evaluate("Channel = \"beta\" AND Build > 9 AND Build = 3"));
            Assert.True(Evaluate("Build = 3 OR Build = 4 OR Build = 12"));
            // This is true, so versions compare part by part: 9 < 10. An ordinal string comparison
            // would put "9.5.1" after "10.0".
            Assert.True(Evaluate("AppVersion < \"10.0\""));
            // Plain strings compare ordinally here: "beta" lies between "alpha" and "gamma".
            Assert.True(Evaluate("Channel > \"alpha\" AND Channel < \"gamma\""));
            // With Build 12 and Channel "beta": (false OR true) AND NOT false gives true.
            Assert.True(Evaluate("(Build < 5 OR Channel <> \"stable\") AND NOT Build = 3"));
            Assert.True(Evaluate("Channels CONTAINS LIST(\"beta\", \"stable\")"));
            // CONTAINS needs every listed item. "alpha" is missing from Channels, so the result is
            // false.
            Assert.False(Evaluate("Channels CONTAINS LIST(\"beta\", \"alpha\")"));
            // %SAMPLE_APP_DIR% is expanded from the environment. Is64BitOS comes from the system
            // properties, not the overrides above.
            Assert.True(Evaluate("%SAMPLE_APP_DIR% = \"" + agent.AppFolder + "\" AND Is64BitOS = TRUE"));
            // Unbalanced parentheses, an unknown property and a LIST compared with = all return
            // false without throwing. Only an empty rule throws.
            Assert.False(rules.EvaluateRule("(Build > 1", properties, out _));
            Assert.False(rules.EvaluateRule("Build > 1)", properties, out _));
            Assert.False(rules.EvaluateRule("Missing = 1", properties, out _));
            Assert.False(rules.EvaluateRule("Build = LIST(1, 2)", properties, out _));
            Assert.Throws<ArgumentException>(() => rules.EvaluateRule("", properties, out _));
        }

        [Fact]
        public async Task StopsAtAFailedRequirement()
        {
            // With the requirement flipped, the plan stops before anything is written: no app
            // folder, not installed, and an Error status.
            AddSamples(app => app.Replace("Is64BitOS = TRUE", "Is64BitOS = FALSE"));
            // Install only queues, so it returns 0. The failure appears in the record after
            // ProcessQueueAsync.
            Assert.Equal(0, await Install());
            Assert.Equal(0, await agent.Get<IDeploymentUtils>().ProcessQueueAsync());
            Assert.False(Directory.Exists(agent.AppFolder));
            var app = Record(Agent.App);
            Assert.False(app.GetValue<bool>("IsInstalled"));
            Assert.Equal(OperationStatus.Error, app.GetValue<OperationStatus>("LastStatusCode"));
        }

        [Fact]
        public async Task CountsAnAppInstalledBeforeAsPermanentAndRequired()
        {
            AddSamples();
            // The app's file exists before the install, so the plan finds the app already present.
            Directory.CreateDirectory(agent.AppFolder);
            File.WriteAllText(Path.Combine(agent.AppFolder, "app.txt"), "installed before");
            Assert.Equal(0, await Install(OperationFlags.Required));
            Assert.Equal(0, await agent.Get<IDeploymentUtils>().ProcessQueueAsync());
            var count = Record(Agent.App).GetValue<uint>("InstallCount");
            Assert.True(InstallCountFlags.IsPermanent(count));
            Assert.True(InstallCountFlags.IsRequired(count));
        }

        [Fact]
        public async Task MapsACommandsExitCodeToItsStatus()
        {
            using (var context = new OperationContext(Guid.Parse(Agent.App), OperationType.Install, agent.Get<IStateStore>()))
            {
                SafeAccessTokenHandle token = null;
                // A process token is needed by CreateDeploymentServices before any command can
                // run.
                Assert.True(Security.WindowsIdentity.GetProcessToken(TokenAccessLevels.AllAccess, ref token));
                context.CreateDeploymentServices(token);
                var handler = new ExecutionHandler(agent.Get<ISys>(), agent.Get<IWindowsIdentity>());
                async Task<uint> Run(string command)
                {
                    var properties = new Dictionary<string, object>
                    {
                        ["CommandLine"] = command,
                        ["WorkingDirectory"] = agent.Root,
                        ["CheckExitCode"] = "true",
                        ["SuccessExitCodeList"] = "0",
                        ["RebootExitCodeList"] = "10",
                    };
                    var (result, status) = await handler.RunAsync(PluginFlags.Default, properties, context, CancellationToken.None);
                    // A result of 0 means the handler itself ran. The command's outcome is carried
                    // in status.
                    Assert.Equal(0u, result);
                    return status;
                }

                Assert.Equal((uint)ExecutionStatus.CS_SUCCEEDED, await Run("echo %SAMPLE_APP_DIR% > ran.txt"));
                Assert.Equal(agent.AppFolder, File.ReadAllText(Path.Combine(agent.Root, "ran.txt")).Trim());
                // Exit code 10 is in RebootExitCodeList, so both the success and the
                // reboot-scheduled bits are set.
                Assert.Equal((uint)(ExecutionStatus.CS_SUCCEEDED | ExecutionStatus.CS_REBOOT_SCHED), await Run("exit 10"));
            }
        }

        private void AddSamples(Func<string, string> changeApp = null)
        {
            var store = agent.Get<IDeploymentStore>();
            Assert.True(store.AddDeploymentManifestFile(agent.Sample("SampleApp.xml", changeApp)));
            Assert.True(store.AddDeploymentManifestFile(agent.Sample("SampleRuntime.xml")));
            Assert.True(store.AddContentManifestFile(agent.Sample("SampleContent.xml")));
        }

        private Task<int> Install(OperationFlags flags = OperationFlags.None)
            => agent.Get<IDeploymentUtils>().InstallAsync(null, flags, null, false, false, new[] { Guid.Parse(Agent.App) });

        private IStateRecord Record(string id)
        {
            // Opened read-only under S-1-5-18, the LocalSystem SID. A read-only open fails when
            // the record is missing.
            Assert.True(agent.Get<IStateStore>().OpenRecord("S-1-5-18", id, true, out var record));
            return record;
        }
    }
}
