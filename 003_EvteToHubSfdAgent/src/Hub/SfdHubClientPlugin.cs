/*
 * Logs the client handed over at startup and keeps it in Client for later use.
 */
using EvteTo.Hub.ClientPlatform.Client;
using EvteTo.Hub.SfdAgent.Diagnostics;
using System.Threading.Tasks;

namespace EvteTo.Hub.SfdAgent.Hub
{
    internal class SfdHubClientPlugin : ISfdHubClientPlugin, IClientPlugin
    {
        #region ISfdHubClientPlugin
        public string Name => "SfdClientPlugin";
        #endregion

        #region ISfdHubClientPlugin
        /// <summary>
        /// Stays null until OnStartup has run.
        /// </summary>
        public IClient Client { get; private set; }

        public Task OnStartup(IClient client)
        {
            Logger.TraceSource.Information($"{nameof(client)}: {client}");
            Client = client;
            // Startup does no asynchronous work, so an already completed task is returned.
            return Task.CompletedTask;
        }
        #endregion
    }
}
