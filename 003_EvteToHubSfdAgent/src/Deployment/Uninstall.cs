/*
 * Wraps an InstallAgent so that its install run, uninstall attempt and self-delete each give back
 * one simple result, turning boolean outcomes into integer codes.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Microsoft.Win32.TaskScheduler;

    using EvteTo.Hub.SfdAgent.Common;

    public class Uninstall
    {
        private readonly InstallAgent installAgent;

        public Uninstall(InstallAgent installAgent)
        {
            this.installAgent = installAgent;
        }

        public async Task<int> InstallationValidationAsync()
        {
            // A true result from the run maps to 0 and false maps to 1, with no cancellation
            // possible.
            return await this.installAgent.RunAsync(CancellationToken.None).SuppressContextFlow()? 0: 1;
        }

        public async Task<int> TryUninstallAsync()
        {
            var (uninstall, _, _) = await this.installAgent.TryUninstallAsync().SuppressContextFlow();
            // Only the first tuple element is read; here true gives 1 and false gives 0.
            return uninstall ? 1 : 0;
        }

        public bool DeleteSelf()
        {
            return this.installAgent.DeleteSelf();
        }
    }
}
