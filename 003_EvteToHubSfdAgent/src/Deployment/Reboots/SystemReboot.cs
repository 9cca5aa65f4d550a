/*
 * Handles reboot notifications for apps by logging the first app in each call and returning a
 * fixed answer: AppsRequireReboot reports false and CancelAppsReboot reports true. CreateRebootApi
 * only reads and logs the DisableReboots flag, and it returns null on both its normal and failing
 * paths.
 */
using System;
using System.Buffers;
using System.Runtime.InteropServices;

using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;

namespace EvteTo.Hub.SfdAgent.Deployment.Reboots
{
    public class SystemReboot : ISystemReboot
    {
        private bool releaseComNeeded = false;

        private readonly ISfdFlags sfdFlags;

        private readonly Settings settings;

        public SystemReboot(ISfdFlags sfdFlags, Settings settings)
        {
            this.sfdFlags = sfdFlags;
            this.settings = settings;
        }

        private object CreateRebootApi()
        {
            try
            {
                // HasFlag may throw. The catch logs the error, and both paths end by returning
                // null.
                var disableReboots = this.sfdFlags.HasFlag("DisableReboots");
                Logger.TraceSource.Information($"DisableReboots flag = {disableReboots}");
                return null;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex, "Failed to create SFD API instance.");
            }

            return null;
        }

        public void AppsInstalledOnReboot((Guid AppId, string AppName, uint ActionCode)[] apps)
        {
            // Only the first entry is logged. An empty array throws IndexOutOfRangeException here,
            // and the same happens in the two methods below.
            Logger.TraceSource.Information($"App: {apps[0].AppId.AsString(false)}: App: {apps[0].AppName}");
            return;

        }

        public bool AppsRequireReboot((Guid AppId, string AppName, uint ActionCode)[] apps, uint flags, uint timeout, ulong deadline)
        {
            Logger.TraceSource.Information($"App: {apps[0].AppId.AsString(false)}: App: \"{apps[0].AppName}\", timeout: {timeout}, deadline: {deadline}");
            // Reports that no reboot is required whatever the flags, timeout or deadline are.
            return false;
        }

        public bool CancelAppsReboot((Guid AppId, string AppName, uint ActionCode)[] apps, uint reasonCode)
        {
            Logger.TraceSource.Information($"App: {apps[0].AppId.AsString(false)}: App: {apps[0].AppName}");
            // Reports the cancel as done without acting on the reason code.
            return true;
        }
    }
}
