/*
 * Reports apps that need a reboot, apps installed on reboot, and apps whose reboot is cancelled.
 * Each app is passed as an AppId, AppName and ActionCode tuple.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment.Reboots
{
    public interface ISystemReboot
    {
        bool AppsRequireReboot((Guid AppId, string AppName, uint ActionCode)[] apps, uint flags, uint timeout, ulong deadline);

        void AppsInstalledOnReboot((Guid AppId, string AppName, uint ActionCode)[] apps);

        bool CancelAppsReboot((Guid AppId, string AppName, uint ActionCode)[] apps, uint reasonCode);
    }
}
