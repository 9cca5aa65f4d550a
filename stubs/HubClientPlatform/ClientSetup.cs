// Stand-in for the hub API's client setup (the hub service can't be had here): a settings request
// is recorded in the hub client's folder (settings-requests.log) for the hub to answer.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Microsoft.Extensions.Logging;
using EvteTo.Hub.ClientPlatform.Client;

namespace EvteTo.Hub.HubApi.Common
{
    public interface IProtectedDataWrapper
    {
    }

    public class ProtectedDataWrapper : IProtectedDataWrapper
    {
    }

    public class IpcHelperLite
    {
        public IpcHelperLite(IProtectedDataWrapper protectedDataWrapper, ILogger<IpcHelperLite> logger)
        {
        }
    }

    public interface IClientSetup
    {
        Task<bool> RequestSettingsAsync(ClientSettingsRequest request, CancellationToken cancellationToken);
    }

    public class ClientSetup : IClientSetup
    {
        private readonly ILogger<ClientSetup> logger;

        public ClientSetup(IpcHelperLite ipcHelper, ILogger<ClientSetup> logger)
        {
            this.logger = logger;
        }

        public bool VerifyWin32AgentRunning { get; set; } = true;

        public Task<bool> RequestSettingsAsync(ClientSettingsRequest request, CancellationToken cancellationToken)
        {
            File.AppendAllText(Path.Combine(HubClient.GetDataFolder(), "settings-requests.log"), $"{DateTime.UtcNow:O} {JsonFormatter.Default.Format(request)}{Environment.NewLine}");
            logger.LogInformation("Settings request {RequestId} recorded.", request.RequestId);
            return Task.FromResult(true);
        }
    }
}

namespace EvteTo.Hub.HubApi.Common.Logger
{
    public interface ICommonLogger
    {
    }

    /// <summary>
    /// Logs to System.Diagnostics.Trace.
    /// </summary>
    public class CommonTraceLogger : ICommonLogger
    {
    }

    public static class CommonLoggerExtensions
    {
        public static ILogger<T> ToILogger<T>(this ICommonLogger logger) => new TraceLogger<T>();

        private sealed class TraceLogger<T> : ILogger<T>
        {
            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                Trace.WriteLine($"{typeof(T).Name} {logLevel}: {formatter(state, exception)}");
            }
        }
    }
}
