/*
 * Forwards Hub client settings requests to one ClientSetup built at type initialization. Its
 * logger, protected-data wrapper and IPC helper are also created once and shared by every call.
 */
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.HubApi;
using EvteTo.Hub.HubApi.Common;
using EvteTo.Hub.HubApi.Common.Logger;
using EvteTo.Hub.SfdAgent.Common;

namespace EvteTo.Hub.SfdAgent.Hub
{
    public static class HubSettings
    {
        static readonly ICommonLogger logger = new CommonTraceLogger();
        static readonly IProtectedDataWrapper protectedDataWrapper = new ProtectedDataWrapper();
        static readonly IClientSetup clientSetup = new ClientSetup(new IpcHelperLite(protectedDataWrapper, logger.ToILogger<IpcHelperLite>()),
                                                        logger.ToILogger<ClientSetup>())
        {   
            // Set in the object initializer, so it applies before any RequestSettings call can use
            // clientSetup.
            VerifyWin32AgentRunning = false 
        };

        public static Task<bool> RequestSettings(ClientSettingsRequest settingsRequest, CancellationToken cancellation)
        {
            return clientSetup.RequestSettingsAsync(settingsRequest, cancellation);
        }
    }
}
