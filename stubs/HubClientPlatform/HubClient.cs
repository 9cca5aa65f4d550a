// Stand-in for the hub client platform's client (the hub service can't be had here). The client
// runs in process: it reports Connected once started, and keeps the hub's data-cache tables and the
// events it publishes in files under its data folder, so a later run reads what an earlier one
// wrote.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using EvteTo.Hub.ClientPlatform.Api;
using EvteTo.Hub.ClientPlatform.Client.Core;

namespace EvteTo.Hub.ClientPlatform.Api
{
    public enum HostConnectionState
    {
        Closed,
        Connected,
    }

    public partial class ClientSettingsResponse
    {
        public bool HasClientCert() => !Certs.IsEmpty;
    }
}

namespace EvteTo.Hub.ClientPlatform.Client.Core
{
    public interface IStoppable
    {
        bool Started { get; }

        Task StopAsync();
    }
}

namespace EvteTo.Hub.ClientPlatform.Client
{
    /// <summary>
    /// A plug-in the hub client loads; it receives the client at startup.
    /// </summary>
    public interface IClientPlugin
    {
        string Name { get; }

        Task OnStartup(IClient client);
    }

    public interface IClient
    {
        string Location { get; set; }

        HostConnectionState ConnectionState { get; }

        bool Started { get; }

        CancellationTokenSource Cancellation { get; }

        /// <summary>
        /// Set while the client is connected.
        /// </summary>
        WaitHandle ConnectedEvent { get; }

        event Func<bool, Task> ConnectionChanged;

        /// <summary>
        /// A data-cache entry (T a message), or the whole table (T a dictionary of messages by
        /// key) when the key is empty or "*".
        /// </summary>
        Task<T> GetDataAsync<T>(string table, string key);

        Task<bool> PublishEventAsync<T>(string name, T payload);
    }

    /// <summary>
    /// The in-process client. Its folder is the HUB_CLIENT_DATA environment variable, or
    /// %ProgramData%\EvteTo\HubClient.
    /// </summary>
    public class HubClient : IClient, IStoppable
    {
        public const string DataFolderVariable = "HUB_CLIENT_DATA";

        private readonly ManualResetEvent connectedEvent = new ManualResetEvent(false);

        public HubClient()
        {
            DataFolder = GetDataFolder();
        }

        public static string GetDataFolder()
        {
            var configured = Environment.GetEnvironmentVariable(DataFolderVariable);
            var folder = string.IsNullOrEmpty(configured)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EvteTo", "HubClient")
                : configured;
            Directory.CreateDirectory(folder);
            return folder;
        }

        public string DataFolder { get; }

        public string Location { get; set; }

        public HostConnectionState ConnectionState { get; private set; }

        public bool Started { get; private set; }

        public CancellationTokenSource Cancellation { get; } = new CancellationTokenSource();

        public WaitHandle ConnectedEvent => connectedEvent;

        public event Func<bool, Task> ConnectionChanged;

        /// <summary>
        /// Connects with the given settings (the in-process hub accepts any) and raises
        /// ConnectionChanged.
        /// </summary>
        public async Task ConnectAsync(ClientSettings settings)
        {
            Started = true;
            ConnectionState = HostConnectionState.Connected;
            connectedEvent.Set();
            if (ConnectionChanged != null)
            {
                await ConnectionChanged(true).ConfigureAwait(false);
            }
        }

        public async Task StopAsync()
        {
            Started = false;
            ConnectionState = HostConnectionState.Closed;
            connectedEvent.Reset();
            if (ConnectionChanged != null)
            {
                await ConnectionChanged(false).ConfigureAwait(false);
            }
        }

        public Task<T> GetDataAsync<T>(string table, string key)
        {
            return Task.FromResult((T)DataCacheTables.Read(DataFolder, table, key, typeof(T)));
        }

        /// <summary>
        /// Appends "{time} {name} {payload as JSON}" to events.log.
        /// </summary>
        public Task<bool> PublishEventAsync<T>(string name, T payload)
        {
            var json = payload is IMessage message ? JsonFormatter.Default.Format(message) : payload?.ToString();
            lock (connectedEvent)
            {
                File.AppendAllText(Path.Combine(DataFolder, "events.log"), $"{DateTime.UtcNow:O} {name} {json}{Environment.NewLine}");
            }

            return Task.FromResult(ConnectionState == HostConnectionState.Connected);
        }
    }
}
