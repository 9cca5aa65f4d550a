// Stand-in for the hub client platform's connection helper (the hub service can't be had here):
// it loads stored client settings, or asks for new ones through the owner's callbacks, then
// connects the in-process client and keeps it connected until cancelled.
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.Api;

namespace EvteTo.Hub.ClientPlatform.Client.Core
{
    public class ClientConnectionHelper
    {
        private readonly IClient client;
        private readonly IpcProtocol protocol;

        public ClientConnectionHelper(IClient client, IpcProtocol protocol)
        {
            this.client = client;
            this.protocol = protocol;
        }

        public Func<ClientSettingsRequest, Task<bool>> OnClientSettingsRequestNeeded { get; set; }

        public Func<ClientSettingsRequest, Task<ClientSettingsResponse>> OnGetClientSettingsResponse { get; set; }

        public Func<ClientSettings, Task> OnClientSettingsAvailable { get; set; }

        public Func<Task<ClientSettings>> OnLoadStoredClientSettingsEvent { get; set; }

        public Func<Task> OnClearStoredSettingsEvent { get; set; }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            var settings = OnLoadStoredClientSettingsEvent == null ? null : await OnLoadStoredClientSettingsEvent().ConfigureAwait(false);
            if (settings == null && OnClientSettingsRequestNeeded != null)
            {
                var request = new ClientSettingsRequest { RequestId = Guid.NewGuid().ToString() };
                if (await OnClientSettingsRequestNeeded(request).ConfigureAwait(false) && OnGetClientSettingsResponse != null)
                {
                    var response = await OnGetClientSettingsResponse(request).ConfigureAwait(false);
                    if (response != null)
                    {
                        settings = new ClientSettings { Location = client.Location, Protocol = response.Protocol };
                        if (OnClientSettingsAvailable != null)
                        {
                            await OnClientSettingsAvailable(settings).ConfigureAwait(false);
                        }
                    }
                }
            }

            await ((HubClient)client).ConnectAsync(settings ?? new ClientSettings { Location = client.Location, Protocol = protocol }).ConfigureAwait(false);
            try
            {
                await Task.Delay(Timeout.Infinite, cancellationToken).ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }
}

namespace EvteTo.Hub.ClientPlatform.CommonUtilities
{
    /// <summary>
    /// A 12-byte id: the time in seconds followed by random bytes, as 24 hex digits.
    /// </summary>
    public struct ObjectId
    {
        private static readonly Random Random = new Random();
        private readonly byte[] bytes;

        private ObjectId(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static ObjectId GenerateNewId()
        {
            var bytes = new byte[12];
            lock (Random)
            {
                Random.NextBytes(bytes);
            }

            var seconds = BitConverter.GetBytes((uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Array.Reverse(seconds);
            Array.Copy(seconds, bytes, 4);
            return new ObjectId(bytes);
        }

        public override string ToString() => BitConverter.ToString(bytes ?? new byte[12]).Replace("-", string.Empty).ToLowerInvariant();
    }
}
