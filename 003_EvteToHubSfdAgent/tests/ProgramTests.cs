/*
 * Drives the agent end to end through its command line. Each test gets a fresh Agent and runs
 * commands through Expect, which asserts the exit code and returns the output. The test then
 * checks that output, the files installs write, the hub cache tables and the agent log. These
 * tests expect exit code 0 for success, 1 for a command that fails its work, and 2 with usage text
 * for bad arguments. Most tests start with AddSamples, which loads the sample app, runtime and
 * content manifests, optionally rewritten to provoke a failure. Install, Detect and Uninstall are
 * followed by ProcessQueue, which runs the queued work. Some tests reach the agent's services
 * through Get<T> to set flags, settings or state records directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Resources;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    /// <summary>
    /// The agent's commands, run as the executable under Mono from its start.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// Agent, and Dispose tears down only that test's agent afterwards.
        /// </summary>
        private readonly Agent agent = new Agent();

        public void Dispose() => agent.Dispose();

        /// <summary>
        /// The log is read again on every use, so a check sees every line written by the commands
        /// run so far rather than a snapshot.
        /// </summary>
        private string Log => File.ReadAllText(Path.Combine(agent.Root, "data", "Support", "SfdAgent.log"));

        /// <summary>
        /// Walks manifests and a policy through add, query and delete, then checks the failure exit
        /// codes: 1 when a command can't do its work, and 2 with usage text for a bad argument or
        /// an unknown command.
        /// </summary>
        [Fact]
        public void AddsQueriesAndDeletesManifestsAndPolicies()
        {
            AddSamples();
            Assert.Equal(0, agent.Run("AddPolicy", Agent.App, agent.Sample("SamplePolicy.json")).ExitCode);
            Assert.Contains("{" + Agent.Runtime + "} - Sample Runtime", Expect(0, "QueryAppStore"));
            Assert.Contains("{" + Agent.Content + "}", Expect(0, "QueryContentStore"));
            // The two outputs are joined, so the check passes if either Install or GetApps names
            // the app; Install still runs first because C# evaluates operands left to right.
            Assert.Contains("Sample App", Expect(0, "Install", Agent.App) + Expect(0, "GetApps"));

            Assert.Equal(0, agent.Run("DeletePolicy", Agent.App).ExitCode);
            Assert.Equal(0, agent.Run("DeleteContentManifest", Agent.Content).ExitCode);
            Assert.Equal(0, agent.Run("DeleteDeploymentManifest", Agent.Runtime).ExitCode);
            // The line before already deleted this manifest, so the same delete now exits 1.
            Assert.Equal(1, agent.Run("DeleteDeploymentManifest", Agent.Runtime).ExitCode);
            Assert.DoesNotContain("Sample Runtime", Expect(0, "QueryAppStore"));
            // With its only content manifest deleted, the content store query reports None.
            Assert.Contains("None", Expect(0, "QueryContentStore"));
            // The app manifest cut to its first 60 characters is rejected with exit 1.
            Expect(1, "AddDeploymentManifestFile", agent.Sample("SampleApp.xml", text => text.Substring(0, 60)));
            Assert.Contains("Usage:", Expect(2, "DeletePolicy", "not-an-id"));
            Assert.Contains("Usage:", Expect(2, "Unknown"));
        }

        /// <summary>
        /// Runs a full life cycle of install, repeated install, detect and uninstall, each queued
        /// and then run by ProcessQueue. It checks the files the app and its runtime dependency
        /// write, the GetApp output and the hub cache tables.
        /// </summary>
        [Fact]
        public void InstallsDetectsAndUninstallsThroughTheQueueAndReportsToTheHub()
        {
            // HubV1Notifications is switched on before any command runs; the events.log and cache
            // checks below read what the hub side records.
            agent.EnableHubFeature("HubV1Notifications");
            AddSamples();
            Expect(0, "Install", Agent.App);
            Expect(0, "ProcessQueue");
            // app.txt comes from the app and runtime.txt from its runtime dependency, so together
            // they show that installing the app also installed the dependency.
            Assert.Equal("Sample App 1.0\n", File.ReadAllText(Path.Combine(agent.AppFolder, "app.txt")));
            Assert.Equal("runtime\n", File.ReadAllText(Path.Combine(agent.AppFolder, "runtime.txt")));
            Assert.Contains("\"IsInstalled\": true", Expect(0, "GetApp", Agent.App));
            // GetApp prints JSON with a space after each colon, while a hub cache entry is compact
            // JSON, hence the two spellings of IsInstalled.
            Assert.Contains("\"IsInstalled\":true", Expect(0, "GetCache", "Apps", "{" + Agent.App + "}"));
            // The "*" filter lists every entry of the AppOperations table.
            var operations = Expect(0, "GetCache", "AppOperations", "*");
            Assert.Contains("\"ProductCode\":\"{" + Agent.Runtime + "}\"", operations);
            Assert.Contains("\"Action\":1,\"State\":3", operations);
            Assert.DoesNotContain("\"State\":2", operations);
            Assert.Contains(" AppDownload ", File.ReadAllText(Path.Combine(agent.HubFolder, "events.log")));
            Assert.True(Directory.Exists(Path.Combine(agent.Root, "data", "c")));

            // A second install of the installed app leaves one reference to its dependency.
            Expect(0, "Install", Agent.App);
            Expect(0, "ProcessQueue");
            // Read on the runtime's own record, not the app's.
            Assert.Contains("\"InstallCount\": 1,", Expect(0, "GetApp", Agent.Runtime));

            Expect(0, "Detect", Agent.App);
            Expect(0, "ProcessQueue");
            // The log shows the manifest's AppFile condition evaluated during the queued
            // detection.
            Assert.Contains("Evaluate(AppFile <> FALSE) SUCCESS", Log);

            Expect(0, "Uninstall", Agent.App);
            Expect(0, "ProcessQueue");
            // Uninstalling the app removes the dependency's file as well as its own.
            Assert.False(File.Exists(Path.Combine(agent.AppFolder, "app.txt")));
            Assert.False(File.Exists(Path.Combine(agent.AppFolder, "runtime.txt")));
            Assert.Contains("\"IsInstalled\": false", Expect(0, "GetApp", Agent.App));
            // The finished install's operations are dropped from the hub once the uninstall ends.
            operations = Expect(0, "GetCache", "AppOperations", "*");
            Assert.Contains("\"Action\":2,\"State\":3", operations);
            Assert.DoesNotContain("\"Action\":1", operations);
        }

        /// <summary>
        /// Each case rewrites the sample app manifest, replacing command with failingCommand, so
        /// the install fails at one stage; it then expects that stage's status code and message in
        /// both GetApp and the hub cache.
        /// </summary>
        [Theory]
        [InlineData("mkdir -p \"%SAMPLE_APP_DIR%\" &amp;&amp; cp app.txt \"%SAMPLE_APP_DIR%/app.txt\"", "exit 5", 0x702, "Deployment execution failed.")]
        [InlineData("AutoInstall=\"true\" Fatal=\"true\"", "AutoInstall=\"false\" Fatal=\"false\"", 0x402, "Downloaded content differs from Content Manifest.")]
        public void ReportsAFailedInstallAtTheStageThatFailed(string command, string failingCommand, uint status, string error)
        {
            // The second case installs the app without its dependency, from content with a wrong hash.
            agent.EnableHubFeature("HubV1Notifications");
            // Both Replace calls change nothing when their text is absent, so command must appear
            // verbatim in SampleApp.xml, including the &amp; escapes of the raw XML. For the 0x402
            // case, the content's SHA256 attribute must also begin with c4. Which case alters the
            // hash is chosen from the expected status.
            AddSamples(app => app.Replace(command, failingCommand), content => status == 0x402 ? content.Replace("SHA256=\"c4", "SHA256=\"d4") : content);
            Expect(0, "Install", Agent.App);
            Expect(0, "ProcessQueue");
            var app = Expect(0, "GetApp", Agent.App);
            Assert.Contains("\"IsInstalled\": false", app);
            // The uint is interpolated in decimal, so 0x702 is matched as 1794 and 0x402 as 1026.
            Assert.Contains($"\"Status\": {status},", app);
            Assert.Contains(error, app);
            var hub = Expect(0, "GetCache", "Apps", "{" + Agent.App + "}");
            // Doubled braces give literal braces, so the hub entry must hold LastStatus as an
            // object whose Code is the same decimal status, followed by Status 3.
            Assert.Contains($"\"LastStatus\":{{\"Code\":{status},\"Status\":3,", hub);
            // LastError is E_FAIL in both cases; only the status code and the description tell the
            // failing stages apart.
            Assert.Contains($"\"LastError\":{ErrorCodes.E_FAIL},\"LastErrorDescription\":\"{error}\"", hub);
        }

        /// <summary>
        /// A download whose file is missing suspends the plan; once the file appears and the retry
        /// delay has passed, a second ProcessQueue resumes and finishes the install.
        /// </summary>
        [Fact]
        public async Task ResumesAPlanSuspendedByAFailedDownload()
        {
            // With ShortDownloadRetry set, the log line checked below reports a 5-second
            // suspension between attempts, and the test's delays depend on that figure.
            Assert.True(agent.Get<SfdFlags>().SetFlag("ShortDownloadRetry", true));
            // The content manifest now points at /late/readme.txt, which doesn't exist yet under
            // the agent's content folder, so the first download fails.
            AddSamples(content: text => text.Replace("/readme.txt", "/late/readme.txt"));
            Expect(0, "Install", Agent.App);
            // The failed download makes ProcessQueue exit 1 and leaves a single operation whose
            // plan is Suspended.
            Expect(1, "ProcessQueue");
            Assert.Equal(ExecutionPlanState.Suspended, agent.Get<OperationQueue>().GetOperationContexts(true).Single().ExecutionState);

            Directory.CreateDirectory(Path.Combine(agent.Root, "content", "late"));
            // The file is copied from the shared test data into the path the manifest now names.
            File.Copy(Path.Combine(Agent.DataFolder, "content", "readme.txt"), Path.Combine(agent.Root, "content", "late", "readme.txt"));
            // 5.5 seconds exceeds the 5-second suspension, so the next ProcessQueue finds the plan
            // due; a shorter wait risks running it before the suspension ends.
            await Task.Delay(5500);
            Expect(0, "ProcessQueue");
            Assert.True(File.Exists(Path.Combine(agent.AppFolder, "app.txt")));
            Assert.Contains("Download attempt 1 of 2 failed. Suspending for 5 seconds.", Log);
        }

        /// <summary>
        /// The file never appears, so the first attempt fails and suspends, and the second, after
        /// the delay, fails too. With 2 attempts as the maximum, the operation is then aborted and
        /// removed.
        /// </summary>
        [Fact]
        public async Task GivesUpADownloadAfterItsRetries()
        {
            Assert.True(agent.Get<SfdFlags>().SetFlag("ShortDownloadRetry", true));
            AddSamples(content: text => text.Replace("/readme.txt", "/missing.txt"));
            Expect(0, "Install", Agent.App);
            Expect(1, "ProcessQueue");
            await Task.Delay(5500);
            // ProcessQueue exits 0 although the install is abandoned; the abort shows only in the
            // log, the missing app folder and the empty queue.
            Expect(0, "ProcessQueue");
            Assert.Contains("Download attempt 2 of 2 failed. Maximum attempts reached. Aborting.", Log);
            Assert.False(Directory.Exists(agent.AppFolder));
            Assert.Empty(agent.Get<OperationQueue>().GetOperationContexts(true));
        }

        /// <summary>
        /// Runs the remaining commands for their exit codes and output; those that need the Task
        /// Scheduler are expected to exit 1.
        /// </summary>
        [Fact]
        public void RunsTheAgentsOtherCommands()
        {
            AddSamples();
            Expect(0, "GetUserSid");
            // GetUserSid with no argument succeeds; given this explicit SID it exits 1.
            Expect(1, "GetUserSid", "S-1-5-21-1-2-3-1001");
            Expect(0, "Reset", "acls");
            // Reset accepts acls but exits 1 for registry.
            Expect(1, "Reset", "registry");
            Assert.Contains("SfdAgentEnabled: True", Expect(0, "SetSfxEnabled", "true", "--registry-only"));
            Assert.Contains("IsSfdAgentEnabled: True", Expect(0, "CheckFeatureSfXInstalled"));
            Assert.Contains("Console Tracing turned on", Expect(0, "SetTracingEnabled", "true"));
            Assert.Contains("Notified Hub.", Expect(0, "NotifyHub", Agent.App));

            Expect(0, "UpdateAppReboot", "add", Agent.App, "--timeout", "60", "--deadline", "24");
            // The log records the reboot request with the app's name from its manifest and the
            // 60-second timeout.
            Assert.Contains("App: " + Agent.App + ": App: \"Sample App\", timeout: 60", Log);
            Expect(0, "UpdateAppReboot", "cancel", Agent.App);
            // add and cancel are accepted; later exits 1.
            Expect(1, "UpdateAppReboot", "later", Agent.App);

            // The Task Scheduler isn't here: the commands that need it take their error path.
            Assert.Contains("Failed creating operation", Expect(1, "Install", Agent.App, "--immediate", "--wait"));
            Expect(1, "InstallationValidation");
            // Each InstallationValidation run logs the UninstallFlag it read; the flag is set
            // directly in the state store between the two runs so the logged value changes.
            Assert.Contains("UninstallFlag: False", Log);
            Assert.True(agent.Get<IStateStore>().SetFlag("UninstallFlag", true));
            Expect(1, "InstallationValidation");
            Assert.Contains("UninstallFlag: True", Log);
            Expect(1, "TryUninstall");
        }

        /// <summary>
        /// Reads each embedded task definition and checks that its Exec action starts the agent's
        /// executable with exactly the matching command as its argument string.
        /// </summary>
        [Fact]
        public void EmbedsTheScheduledTasks()
        {
            XNamespace task = "http://schemas.microsoft.com/windows/2004/02/mit/task";
            foreach (var (name, command) in new[] { (Files.UninstallTask, "InstallationValidation"), (Files.ProcessQueueTask, "ProcessQueue"), (Files.RequiredAppsCheckTask, "CheckRequiredApps") })
            {
                Assert.True(Files.ReadFileResource(name, out var xml), name);
                // Element returns null for a missing name, so a resource lacking Actions or Exec
                // fails here with a NullReferenceException rather than an assertion message.
                var exec = XDocument.Parse(xml).Root.Element(task + "Actions").Element(task + "Exec");
                // Only the end of the path is fixed, with a Windows backslash, leaving the install
                // folder open.
                Assert.EndsWith(@"\EvteTo.Hub.SfdAgent.exe", exec.Element(task + "Command").Value);
                Assert.Equal(command, exec.Element(task + "Arguments").Value);
            }
        }

        /// <summary>
        /// Marks the app and runtime installed for the well-known LocalSystem SID S-1-5-18, then
        /// checks when CheckRequiredAppsAsync queues installs for them.
        /// </summary>
        [Fact]
        public async Task QueuesInstallsForInstalledRequiredApps()
        {
            AddSamples();
            var states = agent.Get<IStateStore>();
            Assert.True(agent.Get<Settings>().SetValue("AccountID", "account"));
            foreach (var id in new[] { Agent.App, Agent.Runtime })
            {
                Assert.True(states.OpenRecord("S-1-5-18", id, false, true, out var record));
                Assert.True(record.SetValue("InstallCount", 0x10001u) && record.SetValue("IsInstalled", true));
            }

            // The first run only records itself.
            var utils = agent.Get<IDeploymentUtils>();
            var queue = agent.Get<OperationQueue>();
            Assert.Equal(0, await utils.CheckRequiredAppsAsync());
            Assert.Empty(queue.GetOperationContexts(true));

            // A run after a restart queues an install for each installed required app; the last
            // one is started at once, which needs the Task Scheduler: its error path fails the run.
            Assert.True(states.OpenRecord("Common", "Flags", false, out var flags));
            Assert.True(flags.SetValue("RequiredAppsLastRun.Time", new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
            // The run returns 1 because starting the install fails, yet the queued operation
            // stays: exactly one install context remains, flagged to run as SYSTEM.
            Assert.Equal(1, await utils.CheckRequiredAppsAsync());
            var install = Assert.Single(queue.GetOperationContexts(true));
            Assert.Equal(OperationType.Install, install.OperationType);
            Assert.True(install.OperationFlags.HasFlag(OperationFlags.RunAsSystem));
        }

        /// <summary>
        /// Adds the sample app and runtime deployment manifests and the content manifest, each
        /// expected to exit 0; app and content are passed to agent.Sample to rewrite that sample's
        /// text, while the runtime manifest takes no rewrite.
        /// </summary>
        private void AddSamples(Func<string, string> app = null, Func<string, string> content = null)
        {
            Expect(0, "AddDeploymentManifestFile", agent.Sample("SampleApp.xml", app));
            Expect(0, "AddDeploymentManifestFile", agent.Sample("SampleRuntime.xml"));
            Expect(0, "AddContentManifestFile", agent.Sample("SampleContent.xml", content));
        }

        /// <summary>
        /// Runs one command and fails the test unless it exits with exitCode, naming the arguments,
        /// the actual code and the output. For example, if "Reset registry" exited with 0 where 1
        /// was expected, the message reads "Reset registry exited with 0: " followed by the output.
        /// Returns the output for further checks.
        /// </summary>
        private string Expect(int exitCode, params string[] args)
        {
            var (code, output) = agent.Run(args);
            Assert.True(exitCode == code, $"{string.Join(" ", args)} exited with {code}: {output}");
            return output;
        }
    }
}
