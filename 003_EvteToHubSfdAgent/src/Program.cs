using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using EvteTo.Hub.ClientPlatform.Client;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Deployment.Reboots;
using EvteTo.Hub.SfdAgent.Deployment.Utils;
using EvteTo.Hub.SfdAgent.Downloader;
using EvteTo.Hub.SfdAgent.Downloader.Adaptiva;
using EvteTo.Hub.SfdAgent.Downloader.BITS;
using EvteTo.Hub.SfdAgent.Hub;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Tasks;
using EvteTo.Hub.SfdAgent.Utils;
using EvteTo.Hub.SfdAgent.WS1;

namespace EvteTo.Hub.SfdAgent
{
    /// <summary>
    /// The agent's start: builds the composition root and runs one command of IDeploymentUtils,
    /// IDeploymentStore or Uninstall; the command's int is the exit code.
    /// </summary>
    public static class Program
    {
        private const string Usage = @"Usage: EvteTo.Hub.SfdAgent.exe <command> [arguments]
  RunDeploymentManager | ProcessQueue | CheckRequiredApps | QueryAppStore | QueryContentStore
  Install | Uninstall | Detect <manifestId,...> [--user <sid>] [--flags <name,...>] [--account <id>] [--immediate] [--wait]
  GetApp <appId> [<sid>]            GetApps [<sid>] [--hidden]
  GetCache <table> <entryId>        NotifyHub <manifestId> [<sid>]
  Reset <name>                      SetTracingEnabled <true|false>
  SetSfxEnabled <true|false> [--registry-only]
  CheckFeatureSfXInstalled          GetUserSid [<sid>]
  UpdateAppReboot <add|cancel|complete> <appId> [--name <name>] [--user <sid>] [--timeout <s>] [--deadline <hours>] [--status <code>]
  SetHubClientSettings <base64 ClientSettingsResponse>
  AddDeploymentManifestFile <file> [<user>]   AddContentManifestFile <file>   AddPolicy <manifestId> <file>
  DeleteDeploymentManifest <id>     DeleteContentManifest <id>      DeletePolicy <manifestId>
  InstallationValidation | TryUninstall";

        /// <summary>
        /// Blocks on the async command because Main is synchronous. The exit code is the command's
        /// own int, or 2 for a usage error.
        /// </summary>
        public static int Main(string[] args)
        {
            using (var services = BuildServices())
            {
                var exitCode = RunAsync(services, args).GetAwaiter().GetResult();
                var hubClient = services.GetRequiredService<SfdHubClient>();
                // Only a command that started the hub client leaves it running. It is stopped
                // here, before the provider is disposed at the end of the using block.
                if (hubClient.Started)
                {
                    hubClient.StopAsync().GetAwaiter().GetResult();
                }

                return exitCode;
            }
        }

        /// <summary>
        /// The composition root: the host's client goes to the plug-in, and SfdHubClient is built on
        /// the plug-in's client.
        /// </summary>
        public static ServiceProvider BuildServices(IClient hubClient = null)
        {
            var plugin = new SfdHubClientPlugin();
            // The plug-in starts before the container is built, so plugin.Client is read only
            // after OnStartup has run.
            plugin.OnStartup(hubClient ?? new HubClient()).GetAwaiter().GetResult();

            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<ISfdHubClientPlugin>(plugin);
            // plugin.Client is read when SfdHubClient is first resolved, not when it is
            // registered.
            services.AddSingleton(sp => ActivatorUtilities.CreateInstance<SfdHubClient>(sp, plugin.Client));
            services.AddSingleton<IStateStore>(_ => new StateStore());
            services.AddSingleton<Settings>();
            // Settings and ISettings resolve to one instance. Registering ISettings with its own
            // implementation type would create a second singleton with separate state.
            services.AddSingleton<ISettings>(sp => sp.GetRequiredService<Settings>());
            services.AddSingleton<SfdFlags>();
            services.AddSingleton<ISfdFlags>(sp => sp.GetRequiredService<SfdFlags>());
            services.AddSingleton<FeatureFlags>();
            services.AddSingleton<SfdPolicies>();
            services.AddSingleton<Sids>();
            services.AddSingleton<IAccessControl, AccessControl>();
            services.AddSingleton<IWindowsIdentity, WindowsIdentity>();
            services.AddSingleton<IAppDataFolder, AppDataFolder>();
            services.AddSingleton<ISys, Sys>();
            services.AddSingleton<IDeploymentObjectCache, DeploymentObjectCache>();
            services.AddSingleton<ICacheUtility, CacheUtility>();
            services.AddSingleton<IAdaptivaClient, AdaptivaClient>();
            services.AddSingleton<BranchCache>();
            services.AddSingleton<ContentDownloader>();
            services.AddSingleton<IRuleEvaluator, RuleEvaluator>();
            services.AddSingleton<ExecutionFactory>();
            services.AddSingleton<IExecutionFactory>(sp => sp.GetRequiredService<ExecutionFactory>());
            services.AddSingleton<TaskSchedulerService>();
            services.AddSingleton<StateUtils>();
            services.AddSingleton<Reboot>();
            services.AddSingleton<SystemReboot>();
            services.AddSingleton<HubUtility>();
            services.AddSingleton<DataCache>();
            services.AddSingleton<WS1NotificationCenter>();
            services.AddSingleton(sp =>
            {
                // The plan's reference-count items reach the manager through the factory.
                var manager = ActivatorUtilities.CreateInstance<DeploymentManager>(sp);
                // The factory gets the manager only when DeploymentManager is first resolved.
                // Resolving ExecutionFactory alone leaves its DeploymentManager unset.
                sp.GetRequiredService<ExecutionFactory>().DeploymentManager = manager;
                return manager;
            });
            // OperationQueue and IDeploymentManager are the same DeploymentManager instance.
            services.AddSingleton<OperationQueue>(sp => sp.GetRequiredService<DeploymentManager>());
            services.AddSingleton<IDeploymentManager>(sp => sp.GetRequiredService<DeploymentManager>());
            services.AddSingleton<OperationQueueProcessor>();
            services.AddSingleton<IDetectionSlotHelper, DetectionSlotHelper>();
            services.AddSingleton<RequiredAppCheck>();
            services.AddSingleton<InstallAgent>();
            services.AddSingleton<Uninstall>();
            services.AddSingleton<ILanvaRenMDMApi, LanvaRenMDMApi>();
            services.AddSingleton<IDeploymentUtils, DeploymentUtils>();
            services.AddSingleton<IDeploymentStore, DeploymentStore>();

            var provider = services.BuildServiceProvider();
            // This is static, so every Reboot reaches the same handler. It is set after the build
            // because SystemReboot comes from the provider, and each BuildServices call replaces
            // it.
            Reboot.SystemRebootHandler = provider.GetRequiredService<SystemReboot>();
            return provider;
        }

        public static async Task<int> RunAsync(System.IServiceProvider services, string[] args)
        {
            var utils = services.GetRequiredService<IDeploymentUtils>();
            var store = services.GetRequiredService<IDeploymentStore>();
            var uninstall = services.GetRequiredService<Uninstall>();
            // Positional arguments are those after the command, up to the first "--" token.
            // Anything after an option is not positional. For example, "Detect {id} --user S-1 x"
            // gives [{id}], and "GetApps --hidden" gives none.
            var positional = args.Skip(1).TakeWhile(a => !a.StartsWith("--")).ToArray();
            string Arg(int index) => index < positional.Length ? positional[index] : null;
            // An option's value is the token after "--name". It is null when the option is absent
            // or is the last token.
            string Option(string name) => args.SkipWhile(a => a != "--" + name).Skip(1).FirstOrDefault();
            bool Switch(string name) => args.Contains("--" + name);
            int Code(bool success) => success ? 0 : 1;

            try
            {
                // Commands match case-insensitively. A missing or unknown command falls through to
                // the usage text.
                switch (args.FirstOrDefault()?.ToLowerInvariant())
                {
                    case "rundeploymentmanager": return await utils.RunDeploymentManagerAsync();
                    case "processqueue": return await utils.ProcessQueueAsync();
                    case "checkrequiredapps": return await utils.CheckRequiredAppsAsync();
                    case "queryappstore": return utils.QueryAppStore();
                    case "querycontentstore": return utils.QueryContentStore();
                    case "install": return await utils.InstallAsync(Option("user"), Flags(Option("flags")), Option("account"), Switch("immediate"), Switch("wait"), Ids(Arg(0)));
                    case "uninstall": return await utils.UninstallAsync(Option("user"), Flags(Option("flags")), Option("account"), Switch("immediate"), Switch("wait"), Ids(Arg(0)));
                    case "detect": return await utils.DetectAsync(Option("user"), Flags(Option("flags")), Option("account"), Switch("immediate"), Switch("wait"), Ids(Arg(0)));
                    case "getapp": return utils.GetApp(Arg(0) ?? throw new ArgumentException("appId"), Arg(1));
                    case "getapps": return utils.GetApps(Arg(0), Switch("hidden"));
                    case "getcache": return await utils.GetCacheAsync(Arg(0) ?? throw new ArgumentException("table"), Arg(1));
                    // A missing argument makes Guid.Parse, bool.Parse and int.Parse throw
                    // ArgumentNullException, which is an ArgumentException, so it ends in usage.
                    case "notifyhub": return await utils.NotifyHubAsync(Guid.Parse(Arg(0)), Arg(1));
                    case "reset": return utils.Reset(Arg(0));
                    case "settracingenabled": return utils.SetTracingEnabled(bool.Parse(Arg(0)));
                    case "setsfxenabled": return await utils.SetSfxEnabledAsync(bool.Parse(Arg(0)), Switch("registry-only"));
                    case "checkfeaturesfxinstalled": return utils.CheckFeatureSfXInstalled();
                    case "getusersid":
                        // Without a sid, GetUserSid looks up DeploymentUtils.NoUser.
                        var found = utils.GetUserSid(Arg(0) ?? DeploymentUtils.NoUser, out var sid);
                        Console.WriteLine(found ? sid.Value : "GetUserSid failed.");
                        return Code(found);
                    case "updateappreboot":
                        // Timeout and deadline default to 0, and status to uint.MaxValue. The
                        // action in Arg(0) is passed on unchecked and may be null.
                        return utils.UpdateAppReboot(Arg(0), Guid.Parse(Arg(1)), Option("name"), Option("user"), int.Parse(Option("timeout") ?? "0"),
                            int.Parse(Option("deadline") ?? "0"), uint.Parse(Option("status") ?? uint.MaxValue.ToString()));
                    case "sethubclientsettings": return await utils.SetHubClientSettingsAsync(Arg(0) ?? throw new ArgumentException("settings"));
                    case "adddeploymentmanifestfile": return Code(store.AddDeploymentManifestFile(Arg(0) ?? throw new ArgumentException("file"), Arg(1)));
                    case "addcontentmanifestfile": return Code(store.AddContentManifestFile(Arg(0) ?? throw new ArgumentException("file")));
                    case "addpolicy": return store.AddPolicy(Guid.Parse(Arg(0)), Arg(1) ?? throw new ArgumentException("file"));
                    case "deletedeploymentmanifest": return store.DeleteDeploymentManifest(Guid.Parse(Arg(0)));
                    case "deletecontentmanifest": return store.DeleteContentManifest(Guid.Parse(Arg(0)));
                    case "deletepolicy": return store.DeletePolicy(Guid.Parse(Arg(0)));
                    case "installationvalidation": return await uninstall.InstallationValidationAsync();
                    case "tryuninstall": return await uninstall.TryUninstallAsync();
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is Google.Protobuf.InvalidProtocolBufferException)
            {
                Console.Error.WriteLine(e.Message);
            }

            // Reached on an unknown command or a caught parse error.
            Console.Error.WriteLine(Usage);
            return 2;
        }

        /// <summary>
        /// Enum.Parse ignores case and accepts comma-separated names, so "a,b" combines both flags.
        /// An unknown name throws ArgumentException and ends in usage.
        /// </summary>
        private static OperationFlags Flags(string names) =>
            names == null ? OperationFlags.None : (OperationFlags)Enum.Parse(typeof(OperationFlags), names, true);

        /// <summary>
        /// ToList parses every id here, inside RunAsync's try, rather than lazily inside the
        /// command. An empty segment such as "a,,b" throws FormatException.
        /// </summary>
        private static IEnumerable<Guid> Ids(string ids) =>
            (ids ?? throw new ArgumentException("manifestId")).Split(',').Select(Guid.Parse).ToList();
    }
}
